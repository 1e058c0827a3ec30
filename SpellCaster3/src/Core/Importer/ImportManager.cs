/*
 * Converts a binary .sav set file into a Profile of button macros. Import checks the extension and
 * deserializes the file through SetEntryBinder, which admits only the set types. It then maps each
 * entry onto a new ButtonMacro, translating the entry's icon number through IconsReference.
 * Entries whose icon maps to InvalidIcon are still imported, using the lowest gump of
 * GumpPicker.BaseRange. Their names are returned next to the profile as a comma-separated string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using SpellCaster;
using SpellCaster3.Core;
using SpellCaster3.Forms;

namespace SpellCaster3.Core.Importer
{
    public static class ImportManager
    {
        /// <summary>
        /// Marker in IconsReference for an icon number with no gump counterpart; it is never
        /// written into a macro as a gump index.
        /// </summary>
        public const int InvalidIcon = -1;

        /// <summary>
        /// Returns the profile plus the comma-separated names of entries with unmapped icons, or an
        /// empty string when every icon mapped. Throws FormatException for a wrong extension and
        /// rethrows any open or deserialization error.
        /// </summary>
        public static Tuple<Profile, string> Import(string path)
        {
            var profile = new Profile();

            // The path is lowered first, so the test is case-insensitive and "SET.SAV" passes; a
            // null path throws here.
            if (!path.ToLower().EndsWith(".sav"))
            {
                throw new FormatException("Il file che si sta tentando di importare non è valido");
            }

            FileStream stream = null;
            SetEntry set;

            try
            {
                stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                // Without the binder, BinaryFormatter would create whatever types the stream
                // names; the binder restricts it to the set types.
                IFormatter formatter = new BinaryFormatter { Binder = new SetEntryBinder() };

                set = (SetEntry)formatter.Deserialize(stream);

                stream.Close();
            }
            catch
            {
                // The stream stays null if opening failed, so it is closed only when it was
                // actually opened; the original exception is then rethrown unchanged.
                if (stream != null)
                    stream.Close();

                throw;
            }

            StringBuilder builder = new StringBuilder();

            foreach (var page in set.List)
            {
                var entry = page as SpeechEntry;

                // An icon number outside the table's keys 0 to 175 makes the indexer throw
                // KeyNotFoundException, which aborts the whole import.
                if (IconsReference[entry.Icon] == InvalidIcon)
                {
                    builder.Append(entry.Name + ", ");
                }

                // Hue is shifted by one, so a stored hue 0 becomes HueIndex 1. An unmapped icon
                // falls back to GumpPicker.BaseRange.Minimum rather than InvalidIcon.
                profile.ButtonsMacro.Add(new ButtonMacro
                {
                    Name = entry.Name,
                    Alias = entry.Alias,
                    Command1 = entry.Speech,
                    Command2 = entry.Speech2,
                    Position = entry.Location,
                    HueIndex = entry.Hue + 1,
                    GumpIndex = IconsReference[entry.Icon] == InvalidIcon ? GumpPicker.BaseRange.Minimum : IconsReference[entry.Icon],
                });
            }

            var iconsError = builder.ToString();

            // Every unmapped name adds a trailing ", "; cutting the last two characters turns "A,
            // B, " into "A, B".
            if (!string.IsNullOrWhiteSpace(iconsError))
            {
                return new Tuple<Profile, string>(profile, iconsError.Substring(0, iconsError.Length - 2));
            }
            else
            {
                return new Tuple<Profile, string>(profile, string.Empty);
            }
        }

        /// <summary>
        /// A set file comes from someone else: only the types that a set holds are read, and any
        /// other type stops the import.
        /// </summary>
        private class SetEntryBinder : SerializationBinder
        {
            /// <summary>
            /// Only these four types may be created while a set file is read.
            /// </summary>
            private static readonly Type[] SetTypes = { typeof(SetEntry), typeof(SpeechEntry), typeof(ArrayList), typeof(Point) };

            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (var type in SetTypes)
                {
                    // Compares the full type name and only the simple assembly name, so version,
                    // culture and public key token in the stored name are ignored.
                    if (type.FullName == typeName && type.Assembly.GetName().Name == new AssemblyName(assemblyName).Name)
                        return type;
                }

                // Any unlisted type aborts deserialization; Import's catch then closes the stream
                // and rethrows this exception.
                throw new SerializationException("Il file che si sta tentando di importare non è valido");
            }
        }

        /// <summary>
        /// Maps icon numbers 0 to 175 to gump indexes, with InvalidIcon where there is no
        /// counterpart. Some gump indexes sit under more than one key, such as 2414 for both 108
        /// and 131.
        /// </summary>
        public static Dictionary<int, int> IconsReference = new Dictionary<int, int>()
        {
            {  0, InvalidIcon }, {  1, InvalidIcon }, {  2, InvalidIcon }, {  3, InvalidIcon }, {  4, InvalidIcon }, {  5, InvalidIcon }, {  6, InvalidIcon }, {  7, InvalidIcon }, {  8, InvalidIcon }, {  9, 2265 },
            { 10, 20488 }, { 11, InvalidIcon }, { 12, 2419 }, { 13, 2298 }, { 14, 20740 }, { 15, InvalidIcon }, { 16, InvalidIcon }, { 17, 1264 }, { 18, 2271 }, { 19, 2284 },
            { 20, InvalidIcon }, { 21, 2256 }, { 22, 20737 }, { 23, 1402 }, { 24, 2245 }, { 25, 2274 }, { 26, 20743 }, { 27, 20745 }, { 28, 20487 }, { 29, 20999 },
            { 30, 1406 }, { 31, 2410 }, { 32, 20742 }, { 33, 2243 }, { 34, 2268 }, { 35, 2266 }, { 36, 2411 }, { 37, 2244 }, { 38, 2247 }, { 39, 2300 },
            { 40, 2303 }, { 41, 2299 }, { 42, 2302 }, { 43, 2406 }, { 44, 1415 }, { 45, 2301 }, { 46, 2407 }, { 47, InvalidIcon }, { 48, InvalidIcon }, { 49, InvalidIcon },
            { 50, InvalidIcon }, { 51, InvalidIcon }, { 52, 1273 }, { 53, InvalidIcon }, { 54, InvalidIcon }, { 55, InvalidIcon }, { 56, 2282 }, { 57, InvalidIcon }, { 58, InvalidIcon }, { 59, 2280 },
            { 60, 2293 }, { 61, 2257 }, { 62, 2290 }, { 63, 2269 }, { 64, 2288 }, { 65, 2289 }, { 66, 2281 }, { 67, 1403 }, { 68, 2240 }, { 69, InvalidIcon },
            { 70, 2412 }, { 71, 2250 }, { 72, 2283 }, { 73, 2272 }, { 74, 20484 }, { 75, InvalidIcon }, { 76, 20491 }, { 77, InvalidIcon }, { 78, 2285 }, { 79, 2273 },
            { 80, 20482 }, { 81, 20481 }, { 82, 2263 }, { 83, 2295 }, { 84, 20485 }, { 85, 2267 }, { 86, 1412 }, { 87, 2408 }, { 88, 2264 }, { 89, InvalidIcon },
            { 90, 21257 }, { 91, 2242 }, { 92, 2270 }, { 93, 2249 }, { 94, 2292 }, { 95, 20495 }, { 96, 20494 }, { 97, 1404 }, { 98, 20736 }, { 99, 2248 },
            { 100, InvalidIcon }, { 101, 2241 }, { 102, 21008 }, { 103, 1414 }, { 104, 2246 }, { 105, 2279 }, { 106, 20739 }, { 107, 20744 }, { 108, 2414 }, { 109, 2294 },
            { 110, 20492 }, { 111, 2291 }, { 112, 1413 }, { 113, 2255 }, { 114, 21002 }, { 115, 2418 }, { 116, 2416 }, { 117, 1401 }, { 118, InvalidIcon }, { 119, 2287 },
            { 120, 1411 }, { 121, 2252 }, { 122, 2253 }, { 123, 2262 }, { 124, 2258 }, { 125, 1407 }, { 126, 2254 }, { 127, 1409 }, { 128, 1410 }, { 129, 1408 },
            { 130, InvalidIcon }, { 131, 2414 }, { 132, 2275 }, { 133, 20493 }, { 134, InvalidIcon }, { 135, InvalidIcon }, { 136, 2415 }, { 137, 20490 }, { 138, 2260 }, { 139, 2261 },
            { 140, 2417 }, { 141, 2296 }, { 142, 2259 }, { 143, 2278 }, { 144, 20480 }, { 145, 20486 }, { 146, 2277 }, { 147, 2251 }, { 148, 2297 }, { 149, 1245 },
            { 150, 1246 }, { 151, InvalidIcon }, { 152, 1271 }, { 153, 1272 }, { 154, InvalidIcon }, { 155, InvalidIcon }, { 156, 21010 }, { 157, 21009 }, { 158, 21011 }, { 159, 21007 },
            { 160, 20995 }, { 161, 21000 }, { 162, 20992 }, { 163, 20993 }, { 164, 20994 }, { 165, 21005 }, { 166, 20997 }, { 167, 20996 }, { 168, 20998 }, { 169, 20738 },
            { 170, 21004 }, { 171, 21008 }, { 172, 21003 }, { 173, 20741 }, { 174, 21001 }, { 175, 20483 }
        };
    }
}
