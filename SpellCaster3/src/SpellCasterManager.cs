using System.IO;
using System.Xml.Serialization;
using SpellCaster3.Core;

namespace SpellCaster3
{
    /// <summary>
    /// Holds the current profile and the '*.cha.sw.xml' file it was read from or saved to.
    /// </summary>
    static class SpellCasterManager
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Profile));

        public static Profile Profile { get; set; } = new Profile();

        /// <summary>
        /// The current profile's file; null for a profile never saved.
        /// </summary>
        public static string FileName { get; set; }

        /// <summary>
        /// Whether the main window starts minimized.
        /// </summary>
        public static bool LoadMinimized { get; set; }

        /// <summary>
        /// Makes the profile of the file the current one; any failure is left to the caller.
        /// </summary>
        public static void Load(string path, bool minimized)
        {
            LoadMinimized = minimized;

            if (!File.Exists(path))
            {
                throw new FileNotFoundException("File non trovato", path);
            }

            using (var stream = File.OpenRead(path))
            {
                Profile = (Profile)Serializer.Deserialize(stream);
            }

            FileName = path;
        }

        /// <summary>
        /// Writes the current profile to the file, which becomes the current one.
        /// </summary>
        public static void Save(string path)
        {
            using (var stream = File.Create(path))
            {
                Serializer.Serialize(stream, Profile);
            }

            FileName = path;
        }
    }
}
