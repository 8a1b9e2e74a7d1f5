using System.Resources;

[assembly: NeutralResourcesLanguage ("en")]

namespace PelvoVo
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
