// Stand-in for UnityEngine (engine not available here): asset types TextAsset, Texture, Texture2D, Sprite (no pixels are drawn).
using System;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
    }

    public class Texture : Object
    {
        public virtual int width { get; internal set; }
        public virtual int height { get; internal set; }
    }

    // Holds the image file it was made from; width and height are read from a PNG or JPEG header.
    public class Texture2D : Texture
    {
        internal byte[] m_Data = new byte[0];
        internal static Texture2D FromBytes(byte[] data)
        {
            var t = new Texture2D { m_Data = data ?? new byte[0] };
            var d = t.m_Data;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == (byte)'P')
            {
                t.width = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
                t.height = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
            }
            else if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                for (int i = 2; i + 9 < d.Length;)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    int marker = d[i + 1], len = d[i + 2] << 8 | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        t.height = d[i + 5] << 8 | d[i + 6];
                        t.width = d[i + 7] << 8 | d[i + 8];
                        break;
                    }
                    i += 2 + len;
                }
            }
            return t;
        }
        /// <summary>
        /// Returns an unchanged copy of the source file's bytes in this stub, so a JPEG source
        /// gives JPEG data, while Unity encodes the texture's pixels as PNG.
        /// </summary>
        public byte[] EncodeToPNG() { return (byte[])m_Data.Clone(); }
    }

    public class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, name = texture != null ? texture.name : "" };
        }
    }
}
