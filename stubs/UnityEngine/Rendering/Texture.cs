// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, Sprite (Unity engine): Color32 pixels in memory, decoded with SkiaSharp.
using System;
using SkiaSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        // Row 0 is the bottom row, as in Unity.
        internal Color32[] m_Pixels;
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
        protected void Allocate(int w, int h) { width = w; height = h; m_Pixels = new Color32[w * h]; }
    }

    public class Texture2D : Texture
    {
        TextureFormat m_Format;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Format = textureFormat;
            Allocate(width, height);
            if (m_Format == TextureFormat.RGB24) Array.Fill(m_Pixels, new Color32(0, 0, 0, 255));
        }

        Color32 Store(Color32 c) { if (m_Format == TextureFormat.RGB24) c.a = 255; return c; }
        int Wrap(int v, int n) => wrapMode == TextureWrapMode.Repeat ? (v % n + n) % n : Mathf.Clamp(v, 0, n - 1);
        public Color GetPixel(int x, int y) => m_Pixels[Wrap(y, height) * width + Wrap(x, width)];
        public Color32[] GetPixels32() => (Color32[])m_Pixels.Clone();
        public void SetPixels32(Color32[] colors) { for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Store(colors[i]); }
        // Nothing to upload: the pixel array is the texture.
        public void Apply() { }

        // Copies the source rectangle of RenderTexture.active (bottom-left origin) to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            if (rt == null) return;
            rt.Fill();
            int sx = (int)source.x, sy = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (sx + x < rt.width && sy + y < rt.height && destX + x < width && destY + y < height)
                        m_Pixels[(destY + y) * width + destX + x] = Store(rt.m_Pixels[(sy + y) * rt.width + sx + x]);
        }

        // Decodes PNG or JPEG data; the texture takes the image's size. False when it is no image.
        public bool LoadImage(byte[] data)
        {
            using var bmp = data == null ? null : SKBitmap.Decode(data);
            if (bmp == null) return false;
            Allocate(bmp.Width, bmp.Height);
            m_Format = TextureFormat.RGBA32;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    SKColor c = bmp.GetPixel(x, height - 1 - y);
                    m_Pixels[y * width + x] = new Color32(c.Red, c.Green, c.Blue, c.Alpha);
                }
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        // Pixels are made on first use: a camera's Render or a read.
        internal void Fill() => m_Pixels ??= new Color32[width * height];

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.onReset += () => active = null;
    }

    public class Sprite : Object
    {
        Vector2 m_Pivot;
        float m_PixelsPerUnit;
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        // Local bounds in world units around the pivot.
        public Bounds bounds => new Bounds((rect.size * 0.5f - m_Pivot) / m_PixelsPerUnit, rect.size / m_PixelsPerUnit);

        // pivot is given relative to the rect (0..1) and kept in pixels, as Unity does.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect, m_Pivot = Vector2.Scale(pivot, rect.size), m_PixelsPerUnit = pixelsPerUnit };
    }
}
