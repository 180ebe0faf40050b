// Stand-in for Unity's RenderTexture: a Color32 pixel buffer (rows from the bottom) that cameras render
// into; RenderTexture.active is what Texture2D.ReadPixels reads.
using System;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        Color32[] pixels;

        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("RenderTexture size must be positive");
            w = width; h = height;
        }

        public void Release() { pixels = null; }

        internal Color32[] Pixels { get { return pixels ?? (pixels = new Color32[w * h]); } }
    }
}
