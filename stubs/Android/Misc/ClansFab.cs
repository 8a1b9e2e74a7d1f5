// Stand-in di Clans.Fab (FloatingActionButton di com.github.clans.fab) per l'host Android.
using Android.Content;

namespace Clans.Fab
{
    public class FloatingActionButton : Android.Widget.ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }

        // come setColorNormalResId di Clans: il colore si legge dalle risorse (NotFoundException se manca)
        public void SetColorNormalResId(int colorResId) => Context.Resources.GetColor(colorResId);
    }
}
