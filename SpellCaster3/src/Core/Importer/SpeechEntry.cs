using System;
using System.Drawing;

namespace SpellCaster
{
    /// <summary>
    /// One button of a set of the program's earlier version; Icon numbers its own icons.
    /// </summary>
    [Serializable]
    public class SpeechEntry
    {
        public string Name { get; set; }

        public string Alias { get; set; }

        public string Speech { get; set; }

        public string Speech2 { get; set; }

        public Point Location { get; set; }

        public int Hue { get; set; }

        public int Icon { get; set; }
    }
}
