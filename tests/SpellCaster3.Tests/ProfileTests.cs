using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Expand.Linq;
using SpellCaster3.Core;
using SpellCaster3.Core.Drawing;
using SpellCaster3.Core.Importer;
using SpellCaster3.Forms;
using Xunit;

namespace SpellCaster3.Tests
{
    public class ProfileTests
    {
        [Fact]
        public void ValidIconImageIndicesHoldsEveryIconThatTheImportMaps()
        {
            // The base range must be loaded before its minimum is read.
            Helpers.LoadBaseRange();

            Assert.Equal(1245, GumpPicker.BaseRange.Minimum);
            // Every mapped icon except InvalidIcon must fall inside one of the ranges.
            Assert.All(ImportManager.IconsReference.Values.Where(index => index != ImportManager.InvalidIcon),
                index => Assert.Contains(GumpPicker.BaseRange, range => range.Minimum <= index && index <= range.Maximum));
        }

        [Fact]
        public void ProfileOfTwoMacrosRoundTripsThroughBinaryFormatter()
        {
            var profile = new Profile();
            profile.ButtonsMacro.Add(Helpers.Macro("Fulmine", 1));
            profile.ButtonsMacro.Add(Helpers.Macro("Cura", 2));
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();

            formatter.Serialize(stream, profile);
            // Rewind before deserializing, or the formatter reads from the end.
            stream.Position = 0;
            var copy = (Profile)formatter.Deserialize(stream);

            Assert.Equal(profile.ButtonsMacro.Select(Helpers.Fields), copy.ButtonsMacro.Select(Helpers.Fields));
        }

        [Fact]
        public void LoadOfAMissingOrBadFileThrowsAndKeepsTheCurrentProfile()
        {
            var current = SpellCasterManager.Profile;
            var bad = Path.GetTempFileName();
            File.WriteAllText(bad, "non un profilo");

            Assert.Throws<FileNotFoundException>(() => SpellCasterManager.Load(bad + ".manca", true));
            // A file that exists but is not a profile fails too; neither failure replaces the
            // current profile.
            Assert.Throws<InvalidOperationException>(() => SpellCasterManager.Load(bad, true));

            Assert.Same(current, SpellCasterManager.Profile);
            File.Delete(bad);
        }

        [Fact]
        public void ExecuteSkipsABlankCommand()
        {
            var macro = new ButtonMacro { Command1 = " ", Command2 = "[self" };

            // A whitespace-only command is skipped, not sent as an empty line.
            Assert.Equal("[self" + Environment.NewLine, Helpers.Sent(macro.Execute));
        }

        [Fact]
        public void IconHueOutsideOneToTheHueCountDisablesTheIconForGood()
        {
            // A hue index equal to the hue count is still valid, so the upper bound is inclusive.
            var icon = new UltimaIconBitmap { HueIndex = Ultima.Hues.List.Length };
            Assert.True(icon.Enabled);

            icon.HueIndex = Ultima.Hues.List.Length + 1;
            Assert.False(icon.Enabled);
            // Once out of range, an index back in range does not re-enable the icon.
            icon.HueIndex = 2;
            Assert.False(icon.Enabled);
            Assert.False(new UltimaIconBitmap { HueIndex = 0 }.Enabled);
        }
    }
}
