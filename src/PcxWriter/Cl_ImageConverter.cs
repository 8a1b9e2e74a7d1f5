/*
 * Reads an image file, dithers it to a System.Drawing 1bpp bitmap with Floyd–Steinberg error
 * diffusion, and writes the result as a run-length-encoded monochrome PCX file. bLoadBmpAsync
 * drives the whole path. It probes the file with Android's BitmapFactory to pick a subsample size
 * and decode a smaller copy. It then rewinds the same stream to build the System.Drawing bitmap
 * that ConvertTo1Bit dithers, saves as converted.bmp and encodes. The header and run helpers write
 * through the _bw field, which bLoadBmpAsync opens and closes around them.
 */
using System;
using System.Text;
using System.Drawing;
using PcxWriter;
using System.IO;

namespace PcxWriter
{
    public class Cl_ImageConverter
    {
        private BinaryWriter _bw;

        /// <summary>
        /// Uses the same 128-byte layout as the Android converter: one one-bit plane, window 0,0 to
        /// w-1,h-1, resolution set to the pixel size, palette colour 1 white (bytes 3 to 5 at 0xff)
        /// and colour 0 black.
        /// </summary>
        private void WritePcxHeader(UInt16 w, UInt16 h)
        {
            _bw.Write((byte)10);// Header
            _bw.Write((byte)5);  // Version
            _bw.Write((byte)1);   // Encoding
            _bw.Write((byte)1);  // BitsPerPixel

            _bw.Write((UInt16)0); // PaletteInfo
            _bw.Write((UInt16)0);

            _bw.Write((UInt16)(w - 1));// Xmax 
            _bw.Write((UInt16)(h - 1));// Ymax

            _bw.Write(w);
            _bw.Write(h);

            for (Int32 i = 0; i < 48; i++)
            {
                switch (i)
                {
                    case 3:
                    case 4:
                    case 5:
                        _bw.Write((byte)0xff);
                        break;
                    default:
                        _bw.Write((byte)0);
                        break;
                }
            }

            _bw.Write((byte)1);// Reserved 
            _bw.Write((byte)1);  // Planes

            decimal d = (decimal)w / 8;
            UInt16 BPL = (UInt16)System.Math.Ceiling(d);
            _bw.Write(BPL);

            // PaletteInfo 
            _bw.Write((UInt32)1);

            for (Int32 i = 0; i < 56; i++)
            {
                _bw.Write((byte)0);
            }
        }

        /// <summary>
        /// Holds the last dithered image across calls, so it can be disposed before being replaced
        /// and again once its PCX has been written.
        /// </summary>
        private Bitmap mono;

        private Bitmap ConvertTo1Bit(Bitmap input)
        {
            /*
             *  Sample of 8 bits sequence: 128 64 32 16 8 4 2 1 
             *  Threshold value is 32, but we use float values to increase
             *  precision in error-diffusion process
             */
            byte[] bitArray = new byte[8] { 128, 64, 32, 16, 8, 4, 2, 1 };

            // The output keeps the input size. The input is locked as 24bpp, so each pixel is
            // three bytes in blue, green, red order, which is why red is read at i * 3 + 2.
            Bitmap output = new Bitmap(input.Width, input.Height, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);

            sbyte[,] imageData = new sbyte[input.Width, input.Height];

            System.Drawing.Imaging.BitmapData srcData = input.LockBits(
                new Rectangle(0, 0, input.Width, input.Height),
                System.Drawing.Imaging.ImageLockMode.ReadOnly,
                System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            try
            {
                IntPtr scan0 = srcData.Scan0;
                // One stride-sized buffer is reused for every row, and scan0 moves down one stride
                // at a time, so row padding is copied but never read.
                byte[] output_data = new byte[srcData.Stride];

                for (int j = 0; j < srcData.Height; j++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(scan0, output_data, 0, output_data.Length);

                    // A white pixel has grey level 1.0 and stores 64 * 0.5 = 32; a black pixel
                    // stores -32.
                    for (int i = 0; i < input.Width; i++)
                    {
                        // Convert image to monochrom GreyScale INTENSITY, -- 255 * (0.299*R + 0.587*G + 0.114*B)
                        imageData[i, j] = (sbyte)(64.0 * (GetGreyLevel(output_data[i * 3 + 2], output_data[i * 3 + 1], output_data[i * 3]) - 0.5));
                    }
                    scan0 += srcData.Stride;
                }
            }
            finally
            {
                input.UnlockBits(srcData);
            }

            System.Drawing.Imaging.BitmapData destData = output.LockBits(
                new Rectangle(0, 0, output.Width, output.Height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly,
                System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
            try
            {
                IntPtr scan0 = destData.Scan0;

                /*
                *  Floyd-Steinberg algorithm:
                *              [*][7]
                *      [3][5][1]/16
                */
                for (Int32 y = 0; y < destData.Height; y++)
                {
                    // Each output row starts as all zero bits. A light pixel sets its bit most
                    // significant first, so pixel 10 sets 0x20 in byte 1.
                    byte[] desc_data = new byte[destData.Stride];
                    for (Int32 x = 0; x < input.Width; x++)
                    {
                        bool b = imageData[x, y] > 0;
                        if (b)
                            desc_data[x / 8] |= bitArray[x % 8];

                        // A value of -5 becomes dark with error -5 + 32 = 27, so the right
                        // neighbour gains 7 * 27 / 16 = 11.
                        sbyte error = (sbyte)(imageData[x, y] - (b ? 32 : -32));
                        if (x < input.Width - 1) imageData[x + 1, y] += (sbyte)(7 * error / 16);
                        if (y < input.Height - 1)
                        {
                            if (x > 0) imageData[x - 1, y + 1] += (sbyte)(3 * error / 16);
                            imageData[x, y + 1] += (sbyte)(5 * error / 16);
                            if (x < input.Width - 1) imageData[x + 1, y + 1] += (sbyte)(1 * error / 16);
                        }
                    }
                    System.Runtime.InteropServices.Marshal.Copy(desc_data, 0, scan0, destData.Stride);
                    scan0 += destData.Stride;
                }
            }
            finally
            {
                output.UnlockBits(destData);
            }

            return output;
        }

        private Double GetGreyLevel(Byte r, Byte g, Byte b)
        {
            return (r * 0.299 + g * 0.587 + b * 0.114) / 255;
        }

        /// <summary>
        /// In PCX data a byte of 192 or more would read as a run count, so it is written behind
        /// 193, a run of one.
        /// </summary>
        private void WriteSingleValue(Int32 v)
        {
            if (v < 192)
            {
                _bw.Write((byte)v);
            }
            else
            {
                _bw.Write((byte)193);
                _bw.Write((byte)v);
            }
        }

        /// <summary>
        /// Writes a count byte of 192 + r followed by the value. The count has six bits, and the
        /// caller flushes runs at 63.
        /// </summary>
        private void WriteLoopValue(Int32 v, Int32 r)
        {
            _bw.Write((byte)(192 + r));
            _bw.Write((byte)v);
        }
        
        // Function to handle reSampling Bitmap
        public static int calculateInSampleSize(Android.Graphics.BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            // For a 1600 by 1200 image and a 384 by 255 request, the halves are 800 and 600. With
            // a divisor of 1 both pass, so it becomes 2. At 2 they are 400 and 300, which pass, so
            // it becomes 4. At 4, 200 falls below 384 and 4 is returned. An image no larger than
            // the request keeps 1.
            if (height > reqHeight || width > reqWidth)
            {

                int halfHeight = height / 2;
                int halfWidth = width / 2;

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) >= reqHeight
                        && (halfWidth / inSampleSize) >= reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }

        public string bLoadBmpAsync(string _filename)
        {
            // The PCX is written beside the source with a .pcx extension, and that path is
            // returned. A failed first rewind returns null, and any other failure while reading
            // returns an empty string.
            string ret = System.IO.Path.ChangeExtension(_filename, ".pcx");

            Android.Graphics.Bitmap tBitmap = null;

            Bitmap origBmp;
            int scaledW = 384;
            int scaledH = 255;

            try
            {
                // Decode png
                System.IO.FileStream fileStream = System.IO.File.Open(_filename, System.IO.FileMode.Open);
                Android.Graphics.BitmapFactory.Options options = new Android.Graphics.BitmapFactory.Options();

                // This first pass reads only the bounds into options, which calculateInSampleSize
                // needs, so the stream has to be rewound before the real decode.
                options.InJustDecodeBounds = true;
                Android.Graphics.BitmapFactory.DecodeStream(fileStream, null, options);

                // Calculate inSampleSize
                try
                {
                    fileStream.Seek(0, SeekOrigin.Begin);
                }
                catch(IOException)
                {
                    return null;
                }
                options.InSampleSize = calculateInSampleSize(options, scaledW, scaledH);

                // Decode bitmap with inSampleSize set
                options.InJustDecodeBounds = false;
                // The decode is subsampled by a power of two toward 384 by 255. The stream is
                // rewound again so that System.Drawing reads from the start of the file.
                tBitmap = Android.Graphics.BitmapFactory.DecodeStream(fileStream, null, options);

                fileStream.Seek(0, SeekOrigin.Begin);
                origBmp = new Bitmap(fileStream);
            }
            catch (Exception)
            {
                return "";
            }


            // Unneccessary work
            if (mono != null)
                mono.Dispose();
            // ConvertTo1Bit works at the full source size, so the PCX takes the source's
            // dimensions.
            mono = ConvertTo1Bit(origBmp);
            origBmp.Dispose();

            // Save conv image as bmp
            mono.Save("converted.bmp");

            int j = 0, y = 0;
            _bw = new BinaryWriter(File.Create(ret));

            WritePcxHeader((UInt16)mono.Width, (UInt16)mono.Height);

            for (y = 0; y < mono.Height; y++)
            {
                int x = 0, n = 0, v = 0, last = -1;
                while (x < mono.Width)
                {
                    // A pixel encodes as 1 when GetPixel reports a nonzero red channel.
                    bool b = mono.GetPixel(x, y).R != 0;
                    v <<= 1;
                    if (b)
                        v |= 1;
                    x++;

                    // For A, A, B, the third byte makes n=3, so A is written as a run of 2 and B
                    // starts a new run. For A, B, n is 2, so A goes out as a single value. An
                    // equal run that reaches 63 is written immediately, and n restarts at 0.
                    if ((x & 0x07) == 0)
                    {
                        n++;
                        if (last < 0)

                            last = v;
                        else if (last == v)
                        {
                            if (n >= 0x3f)
                            {
                                WriteLoopValue(v, n);
                                n = 0;
                            }
                        }
                        else
                        {
                            if (n == 2) WriteSingleValue(last);
                            else if (n > 2) WriteLoopValue(last, n - 1);
                            n = 1;
                            last = v;
                        }
                        v = 0;
                    }
                }
                // When the width is not divisible by 8, any pending run is written, and then the
                // last byte is padded with zero bits and written alone.
                if ((x & 0x07) != 0)
                {
                    if (n != 0) WriteLoopValue(last, n);

                    while ((x & 0x07) != 0)
                    {
                        v <<= 1;
                        x++;
                    }
                    WriteSingleValue(v);

                }
                else if (n != 0)
                {
                    // On a byte-aligned row the final run is written, as a single value for one
                    // byte or as a counted run for more.
                    if (n == 1)
                    {
                        WriteSingleValue(last);
                    }
                    else
                    {
                        WriteLoopValue(last, n);
                    }
                }
            }
            _bw.Close();
            if (mono != null)
                mono.Dispose();

            return ret;
        }
    }
}
