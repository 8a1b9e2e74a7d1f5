/*
 * A TextView that paints a filled bar behind its text, with the bar's length and colour taken from
 * the public valore field.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace IxteNia.DefinizioneTipi
{
    public class Cl_TextView : TextView
    {
        /// <summary>
        /// Read only in OnDraw. Assigning this plain field does not redraw the view on its own.
        /// </summary>
        public double valore;

        public Cl_TextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        public Cl_TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Cl_TextView(Context context) : base(context)
        {
        }

        protected override void OnDraw(Canvas canvas)
        {
            int MARGINE = 2;
            // The bar length is the absolute value of valore, as a percent of the width less the
            // margin. For example, width 202 and valore -50 give 100, drawn red from x 2 to 100.
            float larg = (canvas.Width - MARGINE) * Math.Abs((float)(valore)) / 100f;
            RectF rect = new RectF(MARGINE, MARGINE, larg, canvas.Height - MARGINE);
            Paint paint = new Paint();

            if (valore > 0)
            {
                paint.Color = Color.LightGreen;
            }
            else if (valore < 0)
            {
                paint.Color = Color.Red;

            }
            else
            {
                paint.Color = Color.White;

            }
            paint.SetStyle(Paint.Style.Fill);

            canvas.DrawRect(rect, paint);

            // The text is drawn last so it stays on top of the bar.
            base.OnDraw(canvas);
        }
    }
}
