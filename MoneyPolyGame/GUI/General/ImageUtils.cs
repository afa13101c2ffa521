/*
 * Loads bitmaps from paths under the program's base directory on first request and keeps them,
 * along with grey copies, in one shared instance. GetBitmap fills its cache on a miss.
 * GetBitmapAsGrey builds on GetBitmap and caches the grey result separately. One lock guards both
 * caches; because a lock can be taken again by the thread that holds it, GetBitmapAsGrey can call
 * GetBitmap while locked. Every caller of the same key receives the same cached Bitmap object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace MonopolXP.GUI.General
{
    /// <summary>
    /// Loads the images that MetaData names (paths relative to the program folder) once, and keeps them.
    /// </summary>
    internal class ImageUtils
    {
        private static readonly ImageUtils m_Instance = new ImageUtils();

        private readonly Dictionary<string, Bitmap> m_Bitmaps;
        private readonly Dictionary<string, Bitmap> m_GreyBitmaps;
        /// <summary>
        /// Guards both dictionaries.
        /// </summary>
        private readonly object m_Lock;

        private ImageUtils()
        {
            m_Bitmaps = new Dictionary<string, Bitmap>();
            m_GreyBitmaps = new Dictionary<string, Bitmap>();
            m_Lock = new object();
        }

        internal static ImageUtils Instance
        {
            get
            {
                return m_Instance;
            }
        }

        /// <summary>
        /// The bitmap of the given image path (relative to the program folder); null for a null key.
        /// </summary>
        internal Bitmap GetBitmap(string a_Key)
        {
            if (a_Key == null)
            {
                return null;
            }

            lock (m_Lock)
            {
                Bitmap bitmap;
                // Keys use the default string comparison, which is case-sensitive, so paths that
                // differ only in case load separately.
                if (!m_Bitmaps.TryGetValue(a_Key, out bitmap))
                {
                    // If LoadBitmap throws, nothing is added, and the next call tries the file
                    // again.
                    bitmap = LoadBitmap(a_Key);
                    m_Bitmaps.Add(a_Key, bitmap);
                }
                return bitmap;
            }
        }

        /// <summary>
        /// A grey copy of the bitmap of the given image path; null for a null key.
        /// </summary>
        internal Bitmap GetBitmapAsGrey(string a_Key)
        {
            if (a_Key == null)
            {
                return null;
            }

            lock (m_Lock)
            {
                Bitmap greyBitmap;
                if (!m_GreyBitmaps.TryGetValue(a_Key, out greyBitmap))
                {
                    greyBitmap = MakeGrey(GetBitmap(a_Key));
                    m_GreyBitmaps.Add(a_Key, greyBitmap);
                }
                return greyBitmap;
            }
        }

        private static Bitmap LoadBitmap(string a_Key)
        {
            // Path.Combine returns the key itself when it is a rooted path.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, a_Key);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Image file not found: " + path, path);
            }

            // Copy the image so that the file is not kept locked.
            using (Image image = Image.FromFile(path))
            {
                return new Bitmap(image);
            }
        }

        private static Bitmap MakeGrey(Bitmap a_Source)
        {
            // Redraws the source into a new 32bpp ARGB bitmap, so the loop below can rely on four
            // bytes per pixel whatever the source format.
            Bitmap grey = new Bitmap(a_Source.Width, a_Source.Height, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(grey))
            {
                graphics.DrawImage(a_Source, new Rectangle(0, 0, a_Source.Width, a_Source.Height));
            }

            Rectangle rect = new Rectangle(0, 0, grey.Width, grey.Height);
            BitmapData data = grey.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            try
            {
                // Stride is negative for bottom-up bitmaps, so its absolute value times the height
                // gives the byte count of all rows.
                int length = Math.Abs(data.Stride) * data.Height;
                byte[] pixels = new byte[length];
                Marshal.Copy(data.Scan0, pixels, 0, length);
                // Weights per thousand are 114 for blue, 587 for green and 299 for red, and alpha
                // is left untouched. Example: pure red gives 255 × 299 / 1000 = 76. The weights
                // sum to 1000, so the result never exceeds 255.
                for (int i = 0; i + 3 < length; i += 4)
                {
                    // Bytes are B, G, R, A.
                    byte luminance = (byte)((pixels[i] * 114 + pixels[i + 1] * 587 + pixels[i + 2] * 299) / 1000);
                    pixels[i] = luminance;
                    pixels[i + 1] = luminance;
                    pixels[i + 2] = luminance;
                }
                // Written back before the finally block calls UnlockBits.
                Marshal.Copy(pixels, 0, data.Scan0, length);
            }
            finally
            {
                grey.UnlockBits(data);
            }
            return grey;
        }
    }
}
