using System.Resources;

[assembly: NeutralResourcesLanguage ("en")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("IxteNia.Tests")]

namespace IxteNia
{
	public partial class Resource
	{
		public partial class Color
		{
			static Color ()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
			}

			private Color ()
			{
			}
		}
	}
}

