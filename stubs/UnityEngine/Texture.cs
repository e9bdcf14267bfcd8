// Stand-in for UnityEngine's Texture, Texture2D and ImageConversion (Unity engine, not available here): a texture
// is only its size. LoadImage reads the width and height from a PNG or JPEG header; no pixels are decoded.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class ImageConversion
    {
        // Resizes the texture to the image's size; false (texture unchanged) when the data is neither PNG nor JPEG.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            int w, h;
            if (data == null || !(PngSize(data, out w, out h) || JpegSize(data, out w, out h))) return false;
            tex.width = w;
            tex.height = h;
            return true;
        }

        static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        // PNG: the signature, then the IHDR chunk whose data starts with big-endian width and height.
        static bool PngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length < 24) return false;
            for (int i = 0; i < 8; i++) if (d[i] != PngSignature[i]) return false;
            if (d[12] != 'I' || d[13] != 'H' || d[14] != 'D' || d[15] != 'R') return false;
            w = BigEndian32(d, 16);
            h = BigEndian32(d, 20);
            return w > 0 && h > 0;
        }

        // JPEG: walk the marker segments to the first start-of-frame (SOF0..SOF15 but DHT, JPG, DAC),
        // which holds the precision byte, then big-endian height and width.
        static bool JpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            int p = 2;
            while (p + 4 <= d.Length)
            {
                if (d[p] != 0xFF) return false;
                byte marker = d[p + 1];
                if (marker == 0xFF) { p++; continue; }
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { p += 2; continue; }
                int len = (d[p + 2] << 8) | d[p + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    if (p + 9 > d.Length) return false;
                    h = (d[p + 5] << 8) | d[p + 6];
                    w = (d[p + 7] << 8) | d[p + 8];
                    return w > 0 && h > 0;
                }
                if (marker == 0xD9 || marker == 0xDA) return false;
                p += 2 + len;
            }
            return false;
        }

        static int BigEndian32(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }
    }
}
