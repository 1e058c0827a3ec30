// Stand-in for the game's art file (see the README): each gump is a gray placeholder image with
// its index written on it.
using System.Drawing;

namespace Ultima
{
    public static class Gumps
    {
        private const int Size = 44;

        /// <summary>
        /// The gump's image, or null for an index below 0 or above 0xFFFF.
        /// </summary>
        public static Bitmap GetGump(int index)
        {
            if (index < 0 || index > 0xFFFF)
            {
                return null;
            }

            var image = new Bitmap(Size, Size);
            int level = 64 + index % 128;

            using (var g = Graphics.FromImage(image))
            using (var font = new Font(FontFamily.GenericSansSerif, 7f))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.Clear(Color.FromArgb(level, level, level));
                g.DrawRectangle(Pens.Gray, 0, 0, Size - 1, Size - 1);
                g.DrawString(index.ToString(), font, level < 128 ? Brushes.White : Brushes.Black, new RectangleF(0, 0, Size, Size), format);
            }

            return image;
        }

        /// <summary>
        /// The gump's image, hued; null as GetGump(int).
        /// </summary>
        public static Bitmap GetGump(int index, Hue hue, bool onlyHueGrayPixels)
        {
            Bitmap image = GetGump(index);

            if (image != null)
            {
                hue.ApplyTo(image, onlyHueGrayPixels);
            }

            return image;
        }
    }
}
