// Stand-in di Clans.Fab (FloatingActionButton di com.github.clans.fab) per l'host Android.
using Android.Content;

namespace Clans.Fab
{
    public class FloatingActionButton : Android.Widget.ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }

        public int ColorNormalResId { get; private set; }
        public Android.Graphics.Color ColorNormal { get; private set; }
        // come setColorNormalResId di Clans: il colore si legge dalle risorse
        public void SetColorNormalResId(int colorResId) { ColorNormal = Context.Resources.GetColor(colorResId); ColorNormalResId = colorResId; }
    }
}
