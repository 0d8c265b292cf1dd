// Part of the engine stand-in for Unity, written from the game's callers: textures keep their size and settings;
// their pixels are blank, as nothing is drawn or decoded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public TextureFormat format { get; private set; }

        Color[] m_pixels;

        // The pixels that the code sets are kept; Apply uploads nothing.
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            if (m_pixels == null || m_pixels.Length != width * height) m_pixels = new Color[width * height];
            m_pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            if (m_pixels == null || x < 0 || y < 0 || x >= width || y >= height || m_pixels.Length != width * height) return new Color(0f, 0f, 0f, 0f);
            return m_pixels[y * width + x];
        }

        public void Apply() { }

        // Reads the size from a PNG or JPEG header; the pixels stay blank (the stand-in decodes no images).
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageSize(data ?? new byte[0], out w, out h)) return false;
            width = w;
            height = h;
            return true;
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int length = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }
    }

    public class Cubemap : Texture
    {
        public Cubemap(int size, TextureFormat format, bool mipmap)
        {
            width = height = size;
            this.format = format;
        }

        public TextureFormat format { get; private set; }

        // A face is blank: nothing renders into the cubemap.
        public Color[] GetPixels(CubemapFace face) { return new Color[width * height]; }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> s_temporaryPool = new List<RenderTexture>();
        bool m_created;
        bool m_temporaryInUse;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public RenderBuffer colorBuffer { get { return new RenderBuffer(this); } }
        public RenderBuffer depthBuffer { get { return new RenderBuffer(this); } }

        public bool Create()
        {
            m_created = true;
            return true;
        }

        public void Release() { m_created = false; }

        public bool IsCreated() { return m_created; }

        public void DiscardContents(bool discardColor, bool discardDepth) { }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            foreach (RenderTexture rt in s_temporaryPool)
            {
                if (!rt || rt.m_temporaryInUse || rt.width != width || rt.height != height || rt.depth != depthBuffer || rt.format != format) continue;
                rt.m_temporaryInUse = true;
                return rt;
            }
            RenderTexture created = new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer " + width + "x" + height };
            created.m_temporaryInUse = true;
            created.Create();
            s_temporaryPool.Add(created);
            return created;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null) temp.m_temporaryInUse = false;
        }
    }

    public struct RenderBuffer
    {
        internal RenderBuffer(RenderTexture texture) { this.texture = texture; }

        internal RenderTexture texture { get; }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureWrapMode { Repeat, Clamp }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ATC_RGB4 = 35, ATC_RGBA8 = 36 }

    public enum RenderTextureFormat { ARGB32, Depth, ARGBHalf, RGB565 = 4, ARGB4444, ARGB1555, Default, DefaultHDR = 9, R8 = 16 }

    public enum CubemapFace { PositiveX, NegativeX, PositiveY, NegativeY, PositiveZ, NegativeZ }
}
