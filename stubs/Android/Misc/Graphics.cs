// Stand-in di Android.Graphics (+ Drawables) per l'host Android: Color, Bitmap su System.Drawing (libgdiplus), BitmapFactory, Canvas, Paint, RectF.
using System;
using System.Globalization;
using System.IO;
using SD = System.Drawing;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int _argb;

        public Color(int argb) { _argb = argb; }
        public Color(int r, int g, int b, int a) : this((a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255)) { }

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);
        public static int GetRedComponent(int color) => (color >> 16) & 255;
        public static int GetGreenComponent(int color) => (color >> 8) & 255;
        public static int GetBlueComponent(int color) => color & 255;

        // "#RRGGBB", "#AARRGGBB" o un nome di colore; altrimenti ArgumentException ("Unknown color", come Android)
        public static Color ParseColor(string colorString)
        {
            string s = (colorString ?? "").Trim();
            if (s.StartsWith("#") && (s.Length == 7 || s.Length == 9)
                && uint.TryParse(s.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
                return new Color(s.Length == 7 ? unchecked((int)(v | 0xFF000000)) : unchecked((int)v));
            // Names go through System.Drawing, which accepts many more names than Android, such as
            // cadetblue or system colors. It also differs on some shared names: green gives
            // #FF008000 here but #FF00FF00 on Android.
            var known = SD.Color.FromName(s);
            if (s.Length > 0 && !s.StartsWith("#") && known.IsKnownColor) return new Color(known.ToArgb());
            throw new ArgumentException("Unknown color");
        }

        static Color Known(uint argb) => new Color(unchecked((int)argb));
        public static Color Beige => Known(0xFFF5F5DC);
        public static Color Black => Known(0xFF000000);
        public static Color CadetBlue => Known(0xFF5F9EA0);
        public static Color DarkGreen => Known(0xFF006400);
        public static Color Gray => Known(0xFF808080);
        public static Color LightCoral => Known(0xFFF08080);
        public static Color LightGray => Known(0xFFD3D3D3);
        public static Color LightGreen => Known(0xFF90EE90);
        public static Color Red => Known(0xFFFF0000);
        public static Color Transparent => Known(0x00000000);
        public static Color White => Known(0xFFFFFFFF);
        public static Color WhiteSmoke => Known(0xFFF5F5F5);
        public static Color Yellow => Known(0xFFFFFF00);

        public override bool Equals(object obj) => obj is Color c && c._argb == _argb;
        public override int GetHashCode() => _argb;
        public override string ToString() => "#" + ((uint)_argb).ToString("X8");
    }

    public class Bitmap : Java.Lang.Object
    {
        internal SD.Bitmap Image;

        internal Bitmap(SD.Bitmap image) { Image = image; }

        public int Width => Image.Width;
        public int Height => Image.Height;
        public int GetPixel(int x, int y) => Image.GetPixel(x, y).ToArgb();

        public static Bitmap CreateBitmap(int width, int height, Config config)
            => new Bitmap(new SD.Bitmap(width, height, SD.Imaging.PixelFormat.Format32bppArgb));

        /// <summary>
        /// The filter argument is ignored.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
            => new Bitmap(new SD.Bitmap(src.Image, dstWidth, dstHeight));

        protected override void Dispose(bool disposing) { Image?.Dispose(); Image = null; }

        public sealed class Config : Java.Lang.Object
        {
            readonly string _name;
            Config(string name) { _name = name; }
            public static Config Argb8888 { get; } = new Config("ARGB_8888");
            public override string ToString() => _name;
        }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        // Come Android: null se il file manca o non è un'immagine
        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            try { using (var fs = File.OpenRead(pathName)) return DecodeStream(fs, null, opts); }
            catch (IOException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
        }

        public static Bitmap DecodeStream(Stream stream) => DecodeStream(stream, null, null);
        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            var ms = new MemoryStream();
            try
            {
                stream.CopyTo(ms);
                ms.Position = 0;
                using (var img = new SD.Bitmap(ms))
                {
                    if (opts != null) { opts.OutWidth = img.Width; opts.OutHeight = img.Height; }
                    if (opts != null && opts.InJustDecodeBounds) return null;
                    // A sample size above 1 divides the size exactly as given, whereas Android
                    // rounds it down to a power of two: 3 gives a third of the width here and half
                    // of it on Android.
                    int n = opts != null && opts.InSampleSize > 1 ? opts.InSampleSize : 1;
                    return new Bitmap(new SD.Bitmap(img, Math.Max(1, img.Width / n), Math.Max(1, img.Height / n)));
                }
            }
            catch (ArgumentException) { return null; }
            catch (IOException) { return null; }
        }
    }

    public class Rect : Java.Lang.Object { }

    public class RectF : Java.Lang.Object
    {
        /// <summary>
        /// The edges are discarded, unlike Android's RectF, which stores them.
        /// </summary>
        public RectF(float left, float top, float right, float bottom) { }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; } = Color.Black;
        /// <summary>
        /// The style is discarded, whereas Android's Paint keeps it.
        /// </summary>
        public void SetStyle(Style style) { }

        public sealed class Style : Java.Lang.Object
        {
            Style() { }
            public static Style Fill { get; } = new Style();
        }
    }

    // Lo stand-in non disegna: nessuno crea un Canvas con una bitmap; senza, misura 0x0 come su Android.
    public class Canvas : Java.Lang.Object
    {
        public int Width => 0;
        public int Height => 0;
        public void DrawRect(RectF rect, Paint paint) { }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Drawable() { }
        // Per l'host: il drawable di una risorsa (Resources.GetDrawable), col suo nome
        internal Drawable(string name) { Name = name; }
        internal string Name { get; }
        public override string ToString() => Name ?? base.ToString();
    }

    // Bersaglio di `using static`: nessun membro pubblico annidato né statico
    public class GradientDrawable : Drawable { }
}
