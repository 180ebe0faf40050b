/*
 * Converts colors between RGB and HSB. RGB2HSB takes integer channels in 0–255 and returns {hue in
 * degrees, saturation, brightness}, with the last two in 0–1. HSB2RGB takes that form back and
 * returns channels as floats in 0–1, not 0–255. Both methods return null when an argument is
 * outside its range.
 */
using System;
using UnityEngine;

namespace QFrame
{

    /// <summary>
    /// 颜色工具
    /// </summary>
    public static class ColorUtils
    {
        /// <summary>
        /// RGB 格式 颜色 转 hsb 格式颜色
        /// </summary>
        /// <param name="rgbR">red分量</param>
        /// <param name="rgbG">green分量</param>
        /// <param name="rgbB">blue分量</param>
        /// <returns></returns>
        public static float[] RGB2HSB(int rgbR, int rgbG, int rgbB)
        {
            if (0 > rgbR || rgbR > 255 || 0 > rgbG || rgbG > 255 || 0 > rgbB || rgbB > 255)
            {
                return null;
            }
            int[] arrRBG = new int[] { rgbR, rgbG, rgbB };
            // Sorting a separate array gives min and max without touching rgbR/G/B, which the hue
            // branches still need in their original roles.
            Array.Sort(arrRBG); //arr 升序排序
            int rgb_max = arrRBG[2];
            int rgb_min = arrRBG[0];

            float hsbB = ((float)rgb_max) / 255; //B分量
            // Guards black: with a max of 0 the saturation is 0 rather than a division by zero.
            float hsbS = rgb_max == 0 ? 0 : ((float)(rgb_max - rgb_min)) / rgb_max; //S分量

            float hue = 0; //色调H
            if (rgb_max == rgb_min)
            {
                hue = 0;
            }
            else if (rgb_max == rgbR && rgbG >= rgbB)
            {
                // Red is the largest. When red ties with green as the max this branch still wins,
                // e.g. (255,255,0) gives (255-0)*60/255 = 60.
                hue = (rgbG - rgbB) * 60f / (rgb_max - rgb_min);
            }
            else if (rgb_max == rgbR && rgbG < rgbB)
            {
                // Adding 360 keeps the hue non-negative, e.g. (255,0,128) gives -128*60/255 + 360
                // ≈ 329.9.
                hue = ((rgbG - rgbB) * 60f / (rgb_max - rgb_min)) + 360f;
            }
            else if (rgb_max == rgbG)
            {
                // Green is the largest and the hue is centred on 120, e.g. (0,255,0) gives
                // 0*60/255 + 120 = 120.
                hue = (rgbB - rgbR) * 60f / (rgb_max - rgb_min) + 120f;
            }
            else if (rgb_max == rgbB)
            {
                hue = (rgbR - rgbG) * 60f / (rgb_max - rgb_min) + 240f;
            }
            return new float[] { hue, hsbS, hsbB };
        }

        /// <summary>
        /// hsb 格式颜色 转 rgb 格式颜色
        /// </summary>
        /// <param name="h"></param>
        /// <param name="s"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        public static float[] HSB2RGB(float h, float s, float v)
        {
            if (h.CompareTo(0f) < 0 || h.CompareTo(360f) > 0
                || s.CompareTo(0f) < 0 || s.CompareTo(1f) > 0
                || v.CompareTo(0f) < 0 || v.CompareTo(1f) > 0)
            {
                return null;
            }
            float r = 0, g = 0, b = 0;
            // i is the 60-degree sector and f the fraction within it. Example h=90, s=1, v=1: i=1,
            // f=0.5, vp=0, vq=0.5, so case 1 gives r=0.5, g=1, b=0.
            int i = ((int)(h / 60)) % 6;
            float f = (h / 60) - i;
            float vp = v * (1 - s);
            float vq = v * (1 - f * s);
            float vt = v * (1 - (1 - f) * s);
            switch (i)
            {
                case 0:
                    r = v;
                    g = vt;
                    b = vp;
                    break;
                case 1:
                    r = vq;
                    g = v;
                    b = vp;
                    break;
                case 2:
                    r = vp;
                    g = v;
                    b = vt;
                    break;
                case 3:
                    r = vp;
                    g = vq;
                    b = v;
                    break;
                case 4:
                    r = vt;
                    g = vp;
                    b = v;
                    break;
                case 5:
                    r = v;
                    g = vp;
                    b = vq;
                    break;
                default:
                    break;
            }
            return new float[] { r, g, b };
        }

    }

}
