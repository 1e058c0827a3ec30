// Stand-in for the game's hue file (see the README): there is no data file, each hue's 32
// colours are computed from its index.
using System;
using System.Drawing;

namespace Ultima
{
    public static class Hues
    {
        public static readonly Hue[] List = CreateList(3000);

        private static Hue[] CreateList(int count)
        {
            var list = new Hue[count];
            for (int i = 0; i < count; i++)
            {
                list[i] = new Hue(i);
            }
            return list;
        }

        /// <summary>
        /// The hue at the index; the first one for an index out of the list.
        /// </summary>
        public static Hue GetHue(int index)
        {
            return index >= 0 && index < List.Length ? List[index] : List[0];
        }
    }

    public class Hue
    {
        private readonly Color[] _Colors = new Color[32];

        public Hue(int index)
        {
            // A tint per index, gray for the first; each step of the 32 a brighter shade of it.
            double angle = index * 137.508 % 360.0 * Math.PI / 180.0;
            double red = index == 0 ? 1.0 : 0.5 + 0.5 * Math.Cos(angle);
            double green = index == 0 ? 1.0 : 0.5 + 0.5 * Math.Cos(angle - 2.0 * Math.PI / 3.0);
            double blue = index == 0 ? 1.0 : 0.5 + 0.5 * Math.Cos(angle + 2.0 * Math.PI / 3.0);

            for (int i = 0; i < _Colors.Length; i++)
            {
                double level = 255.0 * i / (_Colors.Length - 1);
                _Colors[i] = Color.FromArgb((int)(level * red), (int)(level * green), (int)(level * blue));
            }
        }

        /// <summary>
        /// Recolours each pixel by its gray level through the hue's colours, keeping its alpha;
        /// with onlyHueGrayPixels, pixels that are not gray are left as they are.
        /// </summary>
        public void ApplyTo(Bitmap bitmap, bool onlyHueGrayPixels)
        {
            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    Color pixel = bitmap.GetPixel(x, y);

                    if (onlyHueGrayPixels && (pixel.R != pixel.G || pixel.G != pixel.B))
                    {
                        continue;
                    }

                    int gray = (pixel.R + pixel.G + pixel.B) / 3;
                    bitmap.SetPixel(x, y, Color.FromArgb(pixel.A, _Colors[gray * _Colors.Length / 256]));
                }
            }
        }
    }
}
