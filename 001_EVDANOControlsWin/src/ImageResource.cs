/*
 * Loads bitmaps embedded as manifest resources in this assembly, keyed by EnumImageResource
 * values, and caches each bitmap and an icon made from it for the life of the process. GetImage
 * maps an enum value to a resource name through the ImageResourceLocationAttribute on its enum
 * field, loads it with LoadImage and stores it; GetIcon builds on GetImage. Both caches are static
 * and shared by every caller, so the returned objects are shared too, and disposing one would
 * affect every later caller.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.IO;

namespace EVDANO.Controls.Win
{
    public class ImageResource
    {
        /// <summary>
        /// Sits between the assembly name and the attribute's file name; e.g. FileName "Add.png"
        /// gives the resource name "&lt;assembly name&gt;.Resources.Image.Add.png".
        /// </summary>
        static string ImageBasePath = "Resources.Image.";

        /// <summary>
        /// Entries are only added, never removed or replaced, so a cached bitmap lives until the
        /// process ends.
        /// </summary>
        static ConcurrentDictionary<EnumImageResource, Bitmap> imageCache = new ConcurrentDictionary<EnumImageResource, Bitmap>();
        static ConcurrentDictionary<EnumImageResource, Icon> iconCache = new ConcurrentDictionary<EnumImageResource, Icon>();

        public static Bitmap GetImage(EnumImageResource img)
        {
            Bitmap img2;
            // Double-checked cache lookup; the second check under the lock keeps a racing thread
            // from loading the same image twice. The unlocked reads are safe on a ConcurrentDictionary.
            if (!imageCache.ContainsKey(img))
            {
                lock (imageCache)
                {
                    if (!imageCache.ContainsKey(img))
                    {
                        img2 = LoadImage(GetImageResourceLocation(img));
                        imageCache.TryAdd(img, img2);
                    }
                    else
                    {
                        img2 = imageCache[img];
                    }
                }
            }
            else
            {
                img2 = imageCache[img];
            }
            return img2;
        }

        public static Icon GetIcon(EnumImageResource img)
        {
            Icon icon;
            if (!iconCache.ContainsKey(img))
            {
                // Holds the iconCache lock and then, inside GetImage, the imageCache lock;
                // GetImage never takes iconCache, so the two locks are always acquired in the same
                // order.
                lock (iconCache)
                {
                    if (!iconCache.ContainsKey(img))
                    {
                        Bitmap imgIcon = GetImage(img);
                        // The bitmap is re-encoded as GIF and read back into a fresh Bitmap, so
                        // the icon is made from a separate copy and the cached bitmap is left
                        // untouched.
                        MemoryStream ms = new MemoryStream();
                        imgIcon.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                        Bitmap bmp = new Bitmap(ms);

                        // GetHicon creates its own native icon handle, separate from bmp, which is
                        // why bmp can be disposed right after.
                        icon = System.Drawing.Icon.FromHandle(bmp.GetHicon());
                        bmp.Dispose();
                        ms.Close();
                        iconCache.TryAdd(img, icon);
                    }
                    else
                    {
                        icon = iconCache[img];
                    }
                }
            }
            else
            {
                icon = iconCache[img];
            }
            return icon;
        }

        private static Bitmap LoadImage(string path)
        {
            var assembly = Assembly.GetExecutingAssembly();
            // The resource name is the assembly name, a dot, then the path from
            // GetImageResourceLocation; a name with no matching resource gives a null stream and a
            // null result.
            var stream = assembly.GetManifestResourceStream(assembly.GetName().Name + "." + path);
            if (stream == null)
                return null;
            Bitmap img = new Bitmap(stream, true);
            // The decoded image is drawn pixel for pixel into a new bitmap of the same size, so
            // the result no longer depends on the resource stream that GDI+ needs kept open for a
            // bitmap read from it; that is why the stream and the first bitmap can be closed
            // below.
            Bitmap tmp = new Bitmap(img.Width, img.Height);
            Graphics g = Graphics.FromImage(tmp);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            g.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
            g.Dispose();
            img.Dispose();
            stream.Close();
            return tmp;
        }

        private static string GetImageResourceLocation(EnumImageResource img)
        {
            string path = null;
            // The value's name is looked up as a field of the enum; a value with no named member
            // turns into a numeric string, finds no field, and yields a null path.
            System.Reflection.FieldInfo field = typeof(EnumImageResource).GetField(img.ToString());
            if (field != null)
            {
                ImageResourceLocationAttribute att = field.GetCustomAttributes(typeof(ImageResourceLocationAttribute), true)[0] as ImageResourceLocationAttribute;
                if (att != null)
                {
                    path = ImageBasePath + att.FileName;
                }
            }
            return path;
        }
    }

    /// <summary>
    /// Marks an EnumImageResource field with its file name under the Resources.Image. prefix; read
    /// by GetImageResourceLocation.
    /// </summary>
    class ImageResourceLocationAttribute : Attribute
    {
        public ImageResourceLocationAttribute(string fileName)
        {
            this.FileName = fileName;
        }

        public string FileName { get; set; }
    }
}
