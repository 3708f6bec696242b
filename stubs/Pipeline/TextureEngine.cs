// Replacement for the maker's texture pipeline engine (Sims3.Pipeline: INativeTextureEngine, INativeTextureBuffer,
// TextureUtils, TextureFormat, ResamplingFilter): loads bmp/png/jpg/tga/dds images as 32-bit pixels, resamples
// them and writes uncompressed A8R8G8B8 DDS data.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Sims3.Pipeline
{
    public enum TextureFormat { Format_A8R8G8B8 }

    public enum ResamplingFilter { FILTER_TRIANGLE }

    public interface INativeTextureBuffer
    {
        uint GetWidth();
        uint GetHeight();
        bool Init(uint width, uint height, int mipCount, int faceCount, bool renderTarget, TextureFormat format);
        void Shutdown();
    }

    public interface INativeTextureEngine
    {
        void Init();
        void Shutdown();
        void CreateTexture(ref INativeTextureBuffer buffer);
        void LoadTexture(string path, ref INativeTextureBuffer buffer);
        void SerializeTexture(INativeTextureBuffer buffer, ref byte[] data);
        void StretchSubImage(INativeTextureBuffer dst, int dstFace, int dstMip, int dstX, int dstY, int dstZ, int dstWidth, int dstHeight,
            INativeTextureBuffer src, int srcFace, int srcMip, int srcX, int srcY, int srcZ, int srcWidth, int srcHeight,
            ResamplingFilter filter, float filterWidth);
    }

    public static class TextureUtils
    {
        /// <summary>The image file extensions LoadTexture reads.</summary>
        public static readonly string[] Extensions = { ".bmp", ".dds", ".jpeg", ".jpg", ".png", ".tga" };

        public static INativeTextureEngine CreateNativeTextureEngine()
        {
            return new TextureEngine();
        }

        /// <summary>Buffers always hold A8R8G8B8 pixels, the one format there is, so nothing changes.</summary>
        public static void CoerceTextureFormat(INativeTextureEngine engine, ref INativeTextureBuffer buffer, TextureFormat format, bool keepMips)
        {
        }
    }

    /// <summary>Pixels as B, G, R, A bytes, rows from the top.</summary>
    internal class TextureBuffer : INativeTextureBuffer
    {
        internal int mWidth;
        internal int mHeight;
        internal byte[] mPixels = new byte[0];

        public uint GetWidth() { return (uint)mWidth; }
        public uint GetHeight() { return (uint)mHeight; }

        public bool Init(uint width, uint height, int mipCount, int faceCount, bool renderTarget, TextureFormat format)
        {
            if (width == 0 || height == 0)
            {
                return false;
            }
            mWidth = (int)width;
            mHeight = (int)height;
            mPixels = new byte[mWidth * mHeight * 4];
            return true;
        }

        public void Shutdown()
        {
            mWidth = mHeight = 0;
            mPixels = new byte[0];
        }
    }

    internal class TextureEngine : INativeTextureEngine
    {
        private const uint kDDS = 0x20534444, kDXT1 = 0x31545844, kDXT3 = 0x33545844, kDXT5 = 0x35545844;

        public void Init() { }
        public void Shutdown() { }

        public void CreateTexture(ref INativeTextureBuffer buffer)
        {
            buffer = new TextureBuffer();
        }

        public void LoadTexture(string path, ref INativeTextureBuffer buffer)
        {
            TextureBuffer texture = buffer as TextureBuffer ?? new TextureBuffer();
            string ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext == ".dds")
            {
                ReadDds(File.ReadAllBytes(path), texture);
            }
            else if (ext == ".tga")
            {
                ReadTga(File.ReadAllBytes(path), texture);
            }
            else
            {
                using (Bitmap bitmap = new Bitmap(path))
                {
                    texture.Init((uint)bitmap.Width, (uint)bitmap.Height, 1, 1, false, TextureFormat.Format_A8R8G8B8);
                    BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        Marshal.Copy(new IntPtr(bits.Scan0.ToInt64() + (long)y * bits.Stride), texture.mPixels, y * bitmap.Width * 4, bitmap.Width * 4);
                    }
                    bitmap.UnlockBits(bits);
                }
            }
            buffer = texture;
        }

        /// <summary>A 128-byte DDS header for 32-bit A8R8G8B8 pixels, then the pixels.</summary>
        public void SerializeTexture(INativeTextureBuffer buffer, ref byte[] data)
        {
            TextureBuffer texture = (TextureBuffer)buffer;
            uint[] header = new uint[32];
            header[0] = kDDS;
            header[1] = 124;
            header[2] = 0x100F; // caps, height, width, pitch, pixel format
            header[3] = (uint)texture.mHeight;
            header[4] = (uint)texture.mWidth;
            header[5] = (uint)texture.mWidth * 4;
            header[19] = 32;
            header[20] = 0x41; // RGB with alpha
            header[22] = 32;
            header[23] = 0x00FF0000;
            header[24] = 0x0000FF00;
            header[25] = 0x000000FF;
            header[26] = 0xFF000000;
            header[27] = 0x1000; // texture
            data = new byte[128 + texture.mPixels.Length];
            Buffer.BlockCopy(header, 0, data, 0, 128);
            Buffer.BlockCopy(texture.mPixels, 0, data, 128, texture.mPixels.Length);
        }

        /// <summary>Each destination pixel gets the average of the source pixels it covers.</summary>
        public void StretchSubImage(INativeTextureBuffer dst, int dstFace, int dstMip, int dstX, int dstY, int dstZ, int dstWidth, int dstHeight,
            INativeTextureBuffer src, int srcFace, int srcMip, int srcX, int srcY, int srcZ, int srcWidth, int srcHeight,
            ResamplingFilter filter, float filterWidth)
        {
            TextureBuffer d = (TextureBuffer)dst;
            TextureBuffer s = (TextureBuffer)src;
            for (int y = 0; y < dstHeight; y++)
            {
                int y0 = srcY + y * srcHeight / dstHeight;
                int y1 = System.Math.Min(System.Math.Max(y0 + 1, srcY + (y + 1) * srcHeight / dstHeight), s.mHeight);
                for (int x = 0; x < dstWidth; x++)
                {
                    int x0 = srcX + x * srcWidth / dstWidth;
                    int x1 = System.Math.Min(System.Math.Max(x0 + 1, srcX + (x + 1) * srcWidth / dstWidth), s.mWidth);
                    int[] sum = new int[4];
                    for (int sy = y0; sy < y1; sy++)
                    {
                        for (int sx = x0; sx < x1; sx++)
                        {
                            for (int c = 0; c < 4; c++)
                            {
                                sum[c] += s.mPixels[(sy * s.mWidth + sx) * 4 + c];
                            }
                        }
                    }
                    int count = System.Math.Max(1, (y1 - y0) * (x1 - x0));
                    for (int c = 0; c < 4; c++)
                    {
                        d.mPixels[((dstY + y) * d.mWidth + dstX + x) * 4 + c] = (byte)(sum[c] / count);
                    }
                }
            }
        }

        /// <summary>Uncompressed (by channel masks, or luminance) and DXT1/3/5 DDS images; the top mip level.</summary>
        private static void ReadDds(byte[] file, TextureBuffer texture)
        {
            if (file.Length < 128 || BitConverter.ToUInt32(file, 0) != kDDS)
            {
                throw new InvalidDataException("Not a DDS file");
            }
            int height = BitConverter.ToInt32(file, 12);
            int width = BitConverter.ToInt32(file, 16);
            uint flags = BitConverter.ToUInt32(file, 80);
            uint fourCC = BitConverter.ToUInt32(file, 84);
            texture.Init((uint)width, (uint)height, 1, 1, false, TextureFormat.Format_A8R8G8B8);
            int offset = 128;
            if ((flags & 4) != 0)
            {
                if (fourCC != kDXT1 && fourCC != kDXT3 && fourCC != kDXT5)
                {
                    throw new NotSupportedException("DDS compression not supported");
                }
                for (int by = 0; by < height; by += 4)
                {
                    for (int bx = 0; bx < width; bx += 4)
                    {
                        DecodeDxtBlock(file, offset, fourCC, texture, bx, by);
                        offset += fourCC == kDXT1 ? 8 : 16;
                    }
                }
                return;
            }
            int bytes = BitConverter.ToInt32(file, 88) / 8;
            uint rMask = BitConverter.ToUInt32(file, 92);
            uint gMask = BitConverter.ToUInt32(file, 96);
            uint bMask = BitConverter.ToUInt32(file, 100);
            uint aMask = (flags & 1) != 0 ? BitConverter.ToUInt32(file, 104) : 0;
            if ((flags & 0x20000) != 0)
            {
                gMask = bMask = rMask; // luminance
            }
            for (int i = 0; i < width * height; i++, offset += bytes)
            {
                uint v = 0;
                for (int b = 0; b < bytes; b++)
                {
                    v |= (uint)file[offset + b] << (8 * b);
                }
                SetPixel(texture, i, Channel(v, bMask), Channel(v, gMask), Channel(v, rMask), aMask == 0 ? (byte)255 : Channel(v, aMask));
            }
        }

        private static byte Channel(uint v, uint mask)
        {
            if (mask == 0)
            {
                return 0;
            }
            int shift = 0;
            while (((mask >> shift) & 1) == 0)
            {
                shift++;
            }
            return (byte)(((v & mask) >> shift) * 255 / (mask >> shift));
        }

        private static void DecodeDxtBlock(byte[] file, int offset, uint fourCC, TextureBuffer texture, int px, int py)
        {
            int colorOffset = fourCC == kDXT1 ? offset : offset + 8;
            int c0 = BitConverter.ToUInt16(file, colorOffset);
            int c1 = BitConverter.ToUInt16(file, colorOffset + 2);
            int[,] colors = new int[4, 4];
            for (int k = 0; k < 2; k++)
            {
                int c = k == 0 ? c0 : c1;
                colors[k, 0] = (c & 31) * 255 / 31;
                colors[k, 1] = ((c >> 5) & 63) * 255 / 63;
                colors[k, 2] = (c >> 11) * 255 / 31;
                colors[k, 3] = 255;
            }
            bool fourColors = c0 > c1 || fourCC != kDXT1;
            for (int ch = 0; ch < 3; ch++)
            {
                colors[2, ch] = fourColors ? (2 * colors[0, ch] + colors[1, ch]) / 3 : (colors[0, ch] + colors[1, ch]) / 2;
                colors[3, ch] = fourColors ? (colors[0, ch] + 2 * colors[1, ch]) / 3 : 0;
            }
            colors[2, 3] = 255;
            colors[3, 3] = fourColors ? 255 : 0;

            uint indices = BitConverter.ToUInt32(file, colorOffset + 4);
            ulong alphaBits = fourCC == kDXT1 ? 0 : BitConverter.ToUInt64(file, offset);
            int a0 = (int)(alphaBits & 0xFF);
            int a1 = (int)((alphaBits >> 8) & 0xFF);
            for (int i = 0; i < 16; i++)
            {
                int x = px + i % 4;
                int y = py + i / 4;
                if (x >= texture.mWidth || y >= texture.mHeight)
                {
                    continue;
                }
                int idx = (int)(indices >> (2 * i)) & 3;
                int alpha = colors[idx, 3];
                if (fourCC == kDXT3)
                {
                    alpha = (int)((alphaBits >> (4 * i)) & 0xF) * 17;
                }
                else if (fourCC == kDXT5)
                {
                    int code = (int)((alphaBits >> (16 + 3 * i)) & 7);
                    alpha = code == 0 ? a0 : code == 1 ? a1
                        : a0 > a1 ? ((8 - code) * a0 + (code - 1) * a1) / 7
                        : code == 6 ? 0 : code == 7 ? 255 : ((6 - code) * a0 + (code - 1) * a1) / 5;
                }
                SetPixel(texture, y * texture.mWidth + x, (byte)colors[idx, 0], (byte)colors[idx, 1], (byte)colors[idx, 2], (byte)alpha);
            }
        }

        /// <summary>True-colour and grey-scale TGA images, plain or run-length encoded, 8/24/32 bits.</summary>
        private static void ReadTga(byte[] file, TextureBuffer texture)
        {
            int type = file[2];
            int width = BitConverter.ToUInt16(file, 12);
            int height = BitConverter.ToUInt16(file, 14);
            int bytes = file[16] / 8;
            bool topDown = (file[17] & 0x20) != 0;
            if ((type & 7) != 2 && (type & 7) != 3 || (bytes != 1 && bytes != 3 && bytes != 4))
            {
                throw new NotSupportedException("TGA image type not supported");
            }
            int offset = 18 + file[0] + BitConverter.ToUInt16(file, 5) * ((file[7] + 7) / 8);
            texture.Init((uint)width, (uint)height, 1, 1, false, TextureFormat.Format_A8R8G8B8);
            int packetLeft = 0;
            bool repeat = false;
            for (int i = 0; i < width * height; i++)
            {
                if ((type & 8) != 0 && packetLeft == 0)
                {
                    repeat = (file[offset] & 0x80) != 0;
                    packetLeft = (file[offset] & 0x7F) + 1;
                    offset++;
                }
                int row = topDown ? i / width : height - 1 - i / width;
                int pixel = row * width + i % width;
                if (bytes == 1)
                {
                    SetPixel(texture, pixel, file[offset], file[offset], file[offset], 255);
                }
                else
                {
                    SetPixel(texture, pixel, file[offset], file[offset + 1], file[offset + 2], bytes == 4 ? file[offset + 3] : (byte)255);
                }
                packetLeft--;
                if ((type & 8) == 0 || !repeat || packetLeft == 0)
                {
                    offset += bytes;
                }
            }
        }

        private static void SetPixel(TextureBuffer texture, int pixel, byte b, byte g, byte r, byte a)
        {
            texture.mPixels[pixel * 4] = b;
            texture.mPixels[pixel * 4 + 1] = g;
            texture.mPixels[pixel * 4 + 2] = r;
            texture.mPixels[pixel * 4 + 3] = a;
        }
    }
}
