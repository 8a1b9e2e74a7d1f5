/*
 * Loads an image file, stretches it to a fixed size and dithers it with Floyd–Steinberg error
 * diffusion into the per-pixel boolean array mDataArray. Each Convert overload loads first and
 * then turns that array into one of two outputs: a packed one-bit-per-pixel byte buffer, or a
 * run-length-encoded one-bit PCX file. The PCX header and run helpers write through the _bw writer
 * that convertToPcx opens and closes around them.
 */
using System;
using Android.Graphics;
using System.IO;

namespace ConvertFirma
{
    public class ConvertToPcx
    {
        /// <summary>
        /// LoadBitmap scales every image to this size whatever its aspect ratio, and the
        /// constructor sets 600 by 225, so every output size follows from these two values.
        /// </summary>
        public int scaledWidth { get; set; }

        public int scaledHeight { get; set; }

        /// <summary>
        /// One entry per pixel of the scaled bitmap in row-major order (index y * width + x), true
        /// where the dithered pixel is on the light side of the midpoint; each load rebuilds it,
        /// and both output methods read it.
        /// </summary>
        private bool[] mDataArray;
        /// <summary>
        /// Only convertToPcx assigns this, so the header and run helpers work only while that
        /// method has the file open.
        /// </summary>
        private BinaryWriter _bw;

        public ConvertToPcx()
        {
            scaledWidth = 600;
            scaledHeight = 225;
        }

        public bool Convert(string srcName, string destName)
        {
            Bitmap bitMap = LoadBitmap(srcName);
            if (bitMap == null)
                return false;
            return convertToPcx(destName, bitMap.Width, bitMap.Height);
        }

        public byte[] Convert(string srcName, out int w, out int h)
        {
            Bitmap bitMap = LoadBitmap(srcName);
            w = 0; h = 0;
            if (bitMap == null)
                return null;
            w = bitMap.Width; h = bitMap.Height;
            return convertToBinary(bitMap.Width, bitMap.Height);
        }

        public Bitmap LoadBitmap(string srcName)
        {
            Bitmap bitMap = null, outBmp;
            try
            {
                bitMap = Android.Graphics.BitmapFactory.DecodeFile(srcName);
            }
            catch (Exception)
            {
                return null;
            }

            if (bitMap == null)
                return null;

            // The decoded original is disposed straight after scaling; the scaled bitmap goes back
            // to the caller, and its pixels are reduced into mDataArray as a side effect.
            outBmp = Bitmap.CreateScaledBitmap(bitMap, scaledWidth, scaledHeight, true);
            bitMap.Dispose();

            convertTo1Bit(outBmp);

            return outBmp;
        }

        private void convertTo1Bit(Bitmap input)
        {
            mDataArray = new bool[input.Width * input.Height];
            convertArgbToGrayscale(input);
        }

        private void convertArgbToGrayscale(Bitmap bmpOriginal)
        {
            /*
             *  Sample of 8 bits sequence: 128 64 32 16 8 4 2 1 
             *  Thershold value is 32, but we use float values to increase
             *  precision in error-diffusion process
             */
            int width = bmpOriginal.Width;
            int height = bmpOriginal.Height;
            // Intensities are mapped to -32..32: white (255,255,255) gives 64 * (1.0 - 0.5) = 32,
            // black gives -32 and mid grey about 0, leaving signed room for the diffused error.
            sbyte[,] imageData = new sbyte[width, height];

            try
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        int c = bmpOriginal.GetPixel(x, y);

                        // Convert image to monochrom GreyScale INTENSITY, -- 255 * (0.299*R + 0.587*G + 0.114*B)
                        imageData[x, y] = (sbyte)(64.0 * (
                            (0.299 * Android.Graphics.Color.GetRedComponent(c) +
                                0.587 * Android.Graphics.Color.GetGreenComponent(c) +
                                0.114 * Android.Graphics.Color.GetBlueComponent(c)) / 255.0 - 0.5));
                    }
                }
            }
            catch (Exception)
            {
            }
            /*
             *  Floyd-Steinberg algorithm:
             *              [*][7]
             *      [3][5][1]/16
             */
            int pos = 0;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    mDataArray[pos] = imageData[x, y] > 0;

                    // The error is the gap to the chosen level of +32 or -32; a value of 10
                    // becomes light with error 10 - 32 = -22, and the right neighbour gains 7 *
                    // -22 / 16 = -9 under integer division.
                    sbyte error = (sbyte)(imageData[x, y] - (mDataArray[pos] ? 32 : -32));
                    if (error != 0)
                    {
                        // Spread color error to neighbour pixels :
                        if (x < width - 1) imageData[x + 1, y] += (sbyte)(7 * error / 16);
                        if (y < height - 1)
                        {
                            if (x > 0) imageData[x - 1, y + 1] += (sbyte)(3 * error / 16);
                            imageData[x, y + 1] += (sbyte)(5 * error / 16);
                            if (x < width - 1) imageData[x + 1, y + 1] += (sbyte)(1 * error / 16);
                        }
                    }
                    pos++;
                }
            }
        }

        private byte[] convertToBinary(int w, int h)
        {
            // Rows are padded to whole bytes: a width of 600 gives 75 bytes per row, and 601 would
            // give 76.
            int binaryW = (int)System.Math.Ceiling((decimal)w / 8);
            byte[] tClbuf = new byte[binaryW * h];

            int sourcePos = 0, x = 0, y = 0,
                currentByte = 0x00, currentByteBitPosition = 8,
                resultPos = 0;
            for (y = 0; (y < h) && (sourcePos < mDataArray.Length); ++y)
            {
                currentByte = 0x00;
                for (x = 0, currentByteBitPosition = 8; (x < w) && (sourcePos < mDataArray.Length);
                    ++x)
                {
                    --currentByteBitPosition;

                    // Bits are packed most significant first, and a dark (false) pixel sets its
                    // bit, so in this buffer 1 marks dark.
                    if (mDataArray[sourcePos++] == false) //if black bit found
                        currentByte |= (1 << currentByteBitPosition);//then set the 1 at the postion of the byte array

                    if (currentByteBitPosition == 0)
                    {
                        if (resultPos < tClbuf.Length)
                        {
                            tClbuf[resultPos] = (byte)currentByte; //save currentByte, if the bits are over
                            resultPos++;
                        }
                        currentByte = 0x00;
                        currentByteBitPosition = 8;
                    }
                }
                // A row that ends mid-byte has its remaining low bits set to 1 before the byte is
                // stored.
                if (currentByteBitPosition < 8)
                {
                    while (currentByteBitPosition != 0)
                    {
                        --currentByteBitPosition;
                        currentByte |= (1 << currentByteBitPosition);
                    }
                    if (resultPos < tClbuf.Length)
                    {
                        tClbuf[resultPos] = (byte)currentByte;
                        resultPos++;
                    }
                }
            }

            return tClbuf;
        }

        private void WriteSingleValue(int v)
        {
            // In PCX run-length data a byte of 192 or more is read as a run count, so such a value
            // is written as a run of one (193) followed by the value.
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

        private void WriteLoopValue(int v, int r)
        {
            // The count occupies the six bits after the 192 marker, so r has to stay within 1..63,
            // the limit at which convertToPcx flushes a run.
            _bw.Write((byte)(192 + r));
            _bw.Write((byte)v);
        }

        private void WritePcxHeader(ushort w, ushort h)
        {
            // Lays out a 128-byte header for one plane of one bit: 4 identifying bytes, the window
            // 0,0 to w-1,h-1, resolution fields set to the pixel size, a 48-byte palette, two
            // single bytes, bytes per line, 4 more bytes and 56 zero bytes.
            _bw.Write((byte)10);// header
            _bw.Write((byte)5);  // version
            _bw.Write((byte)1);   // encoding
            _bw.Write((byte)1);  // bits per pixel

            _bw.Write((ushort)0); // paletteInfo
            _bw.Write((ushort)0);

            _bw.Write((ushort)(w - 1));// Xmax 
            _bw.Write((ushort)(h - 1));// Ymax

            _bw.Write(w);
            _bw.Write(h);

            // Palette bytes 3 to 5 at 255 make colour 1 white and leave colour 0 black.
            for (int i = 0; i < 48; i++)
            {
                switch (i)
                {
                    case 3:
                    case 4:
                    case 5:
                        _bw.Write((byte)255);
                        break;
                    default:
                        _bw.Write((byte)0);
                        break;
                }
            }

            _bw.Write((byte)1);// reserved 
            _bw.Write((byte)1);  // planes

            decimal d = (decimal)w / 8;
            ushort bpl = (ushort)System.Math.Ceiling(d);
            _bw.Write(bpl);

            // paletteInfo 
            _bw.Write((uint)1);

            for (int i = 0; i < 56; i++)
            {
                _bw.Write((byte)0);
            }
        }

        private bool convertToPcx(string fName, int w, int h)
        { 
            try
            {
                _bw = new BinaryWriter(File.Create(fName));
            }
            catch (Exception)
            {
                return false;
            }

            WritePcxHeader((ushort)w, (ushort)h);

            int j = 0, y = 0;
            for (y = 0; y < h; y++)
            {
                int x = 0, n = 0, v = 0, last = -1;
                while (x < w)
                {
                    // Bits enter most significant first, with 1 for a light pixel, so after eight
                    // pixels v holds one encoded byte.
                    v <<= 0x01;
                    if (mDataArray[j++] == true) v++;
                    x += 0x01;

                    // Each finished byte extends or ends a run, where n counts the equal bytes
                    // held in last. For A, A, B: the first A sets last=A, n=1, and the second
                    // makes n=2. B makes n=3, which is decremented to 2, so A is written as a run
                    // of 2 and then last=B, n=1. A run that reaches 63 is written at once.
                    if ((x & 0x07) == 0)
                    {
                        n++;
                        if (last < 0) last = v;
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
                            n--;
                            if (n != 0) WriteLoopValue(last, n);
                            n = 1;
                            last = v;
                        }
                        v = 0;
                    }
                }
                // When the width is not a multiple of 8, any pending run is written first, and
                // then the partial byte, padded on the right with zero bits, is written on its
                // own.
                if ((x & 0x07) != 0)
                {
                    if (n != 0) WriteLoopValue(last, n);

                    while ((x & 0x07) != 0)
                    {
                        v <<= 0x01;
                        x++;
                    }
                    WriteSingleValue(v);

                }
                else if ((n > 0x01) || (last >= 0))
                {
                    // On a byte-aligned row the pending run is flushed, as a counted run when more
                    // than one byte is held.
                    if (n > 0x01)
                    {
                        WriteLoopValue(last < 0 ? v : last, n);
                    }
                    else
                    {
                        WriteSingleValue(last < 0 ? v : last);
                    }
                }
            }
            _bw.Close();
            return true;
        }
    }
}
