/*
 * Sets the width, the height or both on a LinearLayout's or ListView's layout params, chosen by a
 * code: 50 sets both, 52 sets width only, 51 sets height only, and any other code changes no size.
 */
using Android.App;
using Android.Widget;

namespace IxteNia.GestioneApplicazione
{
    class Cl_ScreenSizing
    {
        public static void setWidthHeight_LinearLayout(LinearLayout v, int width, int height, int type_sizing)
        {
           var layoutParams = v.LayoutParameters;
            if ((type_sizing == 50) || (type_sizing == 52))
            {
               
                layoutParams.Width = width;
            }
            if ((type_sizing == 50) || (type_sizing == 51))
            {
             
                layoutParams.Height = height;
            }
            // Assigning the params back through LayoutParameters makes the view request a new
            // layout with the new sizes.
            v.LayoutParameters = layoutParams;
        }
        public static void setWidthHeight_ListView(ListView v, int width, int height, int type_sizing)
        {
            var layoutParams = v.LayoutParameters;
            if ((type_sizing == 50) || (type_sizing == 52))
            {

                layoutParams.Width = width;
            }
            if ((type_sizing == 50) || (type_sizing == 51))
            {

                layoutParams.Height = height;
            }
            v.LayoutParameters = layoutParams;
        }
    }
}
