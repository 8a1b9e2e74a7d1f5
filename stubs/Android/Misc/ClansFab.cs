// Stand-in di Clans.Fab (FloatingActionButton di com.github.clans.fab) per l'host Android.
using Android.Content;

namespace Clans.Fab
{
    public class FloatingActionButton : Android.Widget.ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }

        public int ColorNormalResId { get; private set; }
        public void SetColorNormalResId(int colorResId) { ColorNormalResId = colorResId; }
    }
}
