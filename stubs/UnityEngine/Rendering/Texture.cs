// Stand-in for Unity's Texture, Texture2D, TextureFormat and FilterMode: textures are pixel buffers
// (Color32, rows from the bottom as in Unity); LoadImage decodes PNG/JPG with StbImageSharp, EncodeToPNG
// encodes with StbImageWriteSharp.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, RGB565 = 7 }

    public enum FilterMode { Bilinear = 1, Trilinear = 2 }

    public class Texture : Object
    {
        internal int w, h;

        public virtual int width { get { return w; } set { throw new NotSupportedException("Texture.width cannot be set"); } }
        public virtual int height { get { return h; } set { throw new NotSupportedException("Texture.height cannot be set"); } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        internal Color32[] pixels;
        internal TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored and no mip levels are kept, unlike Unity, which builds a full mip
        /// chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("Texture2D size must be positive");
            format = textureFormat;
            Allocate(width, height);
        }

        void Allocate(int width, int height)
        {
            w = width; h = height;
            pixels = new Color32[w * h];
            Color32 blank = Quantize(new Color32(0, 0, 0, 0));
            for (int i = 0; i < pixels.Length; i++) pixels[i] = blank;
        }

        // What a pixel keeps once stored in this texture's format.
        internal Color32 Quantize(Color32 c)
        {
            switch (format)
            {
                case TextureFormat.RGB24: return new Color32(c.r, c.g, c.b, 255);
                case TextureFormat.RGB565:
                    return new Color32(Expand(c.r >> 3, 5), Expand(c.g >> 2, 6), Expand(c.b >> 3, 5), 255);
                default: return c;
            }
        }

        static byte Expand(int v, int bits) { int max = (1 << bits) - 1; return (byte)((v * 255 + max / 2) / max); }

        bool HasAlpha { get { return format != TextureFormat.RGB24 && format != TextureFormat.RGB565; } }

        public Color GetPixel(int x, int y)
        {
            x = ((x % w) + w) % w; y = ((y % h) + h) % h;
            return pixels[y * w + x];
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != pixels.Length) throw new ArgumentException("SetPixels32 called with invalid number of pixels in the array");
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Quantize(colors[i]);
        }

        // Copies a rectangle (pixels, origin bottom-left) of the active RenderTexture, or of the screen when
        // none is active, to (destX, destY); only the part inside both buffers is copied.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture rt = RenderTexture.active;
            int sw, sh;
            Color32[] src;
            if (rt != null) { src = rt.Pixels; sw = rt.width; sh = rt.height; }
            else { src = Camera.RenderScreen(out sw, out sh); }
            int sx = (int)source.x, sy = (int)source.y, cw = (int)source.width, ch = (int)source.height;
            if (sx < 0 || sy < 0 || sx + cw > sw || sy + ch > sh)
                Debug.LogError("Trying to read pixel out of bounds");
            for (int j = 0; j < ch; j++)
            {
                int ry = sy + j, dy = destY + j;
                if (ry < 0 || ry >= sh || dy < 0 || dy >= h) continue;
                for (int i = 0; i < cw; i++)
                {
                    int rx = sx + i, dx = destX + i;
                    if (rx < 0 || rx >= sw || dx < 0 || dx >= w) continue;
                    pixels[dy * w + dx] = Quantize(src[ry * sw + rx]);
                }
            }
        }

        // Uploads to the GPU in Unity; the buffer here is already what is drawn.
        public void Apply() { }

        // GPU block compression in Unity; the stand-in keeps the pixels as they are.
        public void Compress(bool highQuality) { }

        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null || img.Data == null) return false;
            bool alpha = img.SourceComp == StbImageSharp.ColorComponents.RedGreenBlueAlpha || img.SourceComp == StbImageSharp.ColorComponents.GreyAlpha;
            format = alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            Allocate(img.Width, img.Height);
            byte[] d = img.Data;
            for (int y = 0; y < h; y++)
            {
                int row = (h - 1 - y) * w * 4; // stb rows run from the top, Unity's from the bottom
                for (int x = 0; x < w; x++)
                {
                    int o = row + x * 4;
                    pixels[y * w + x] = Quantize(new Color32(d[o], d[o + 1], d[o + 2], d[o + 3]));
                }
            }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            int comps = HasAlpha ? 4 : 3;
            byte[] d = new byte[w * h * comps];
            for (int y = 0; y < h; y++)
            {
                int row = (h - 1 - y) * w * comps;
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[y * w + x];
                    int o = row + x * comps;
                    d[o] = c.r; d[o + 1] = c.g; d[o + 2] = c.b;
                    if (comps == 4) d[o + 3] = c.a;
                }
            }
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(d, w, h,
                    comps == 4 ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, ms);
                return ms.ToArray();
            }
        }
    }
}
