/*
 * Drives HomeForm through its public methods, menu items and controls, then checks the results in
 * the static SpellCasterManager state, in Settings.Default and in what reaches the game client.
 * That state is shared, so the constructor resets it before each test, Dispose clears the form's
 * profile, disposes the form and deletes the temporary folder, and the tests run one at a time.
 * Text sent to the client comes out on standard output, which Helpers.Sent captures.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using SpellCaster;
using SpellCaster3.Core;
using SpellCaster3.Forms;
using SpellCaster3.Properties;
using Xunit;

namespace SpellCaster3.Tests
{
    public class HomeFormTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance, so saved profiles never meet another test's files;
        /// Dispose deletes it with its contents.
        /// </summary>
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Set only by tests that build a form; Dispose skips it while null.
        /// </summary>
        private HomeForm _Form;

        public HomeFormTests()
        {
            Directory.CreateDirectory(_Folder);
            // Loaded before any form exists, since a new macro's gump index starts at
            // GumpPicker.BaseRange.Minimum.
            Helpers.LoadBaseRange();
            // The click method test changes this setting, so each test starts from the left click.
            Settings.Default.UseCommandMethod = UseCommandMethods.LeftMouseClick;
            SpellCasterManager.Profile = new Profile();
            SpellCasterManager.FileName = null;
            SpellCasterManager.LoadMinimized = false;
        }

        public void Dispose()
        {
            if (_Form != null)
            {
                _Form.NewProfile();
                _Form.Dispose();
            }
            Directory.Delete(_Folder, true);
        }

        private ButtonMacro[] Macros
        {
            // A copy is taken at each read, so assertions compare against a snapshot rather than
            // the live list.
            get { return SpellCasterManager.Profile.ButtonsMacro.ToArray(); }
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Polls every 20 ms for up to 5 seconds, pumping the message queue so queued window
            // work can run; on timeout it returns quietly and the caller's assertion fails.
            for (var end = DateTime.Now.AddSeconds(5); !condition() && DateTime.Now < end; Thread.Sleep(20))
            {
                Application.DoEvents();
            }
        }

        [Fact]
        public void AProfileGivenAtStartShowsItsIconsWithTheWindowMinimized()
        {
            var path = Path.Combine(_Folder, "due.cha.sw.xml");
            SpellCasterManager.Profile.ButtonsMacro.Add(Helpers.Macro("Fulmine", 1));
            SpellCasterManager.Profile.ButtonsMacro.Add(Helpers.Macro("Cura", 2));
            // Saving and then loading with minimized true is how a file given at start is opened:
            // Load sets LoadMinimized before the form is built.
            SpellCasterManager.Save(path);

            SpellCasterManager.Load(path, true);
            _Form = new HomeForm();

            Assert.Equal(FormWindowState.Minimized, _Form.WindowState);
            // Helpers.Macro places macro n at (50 × n, 80), so the icons must sit at (50, 80) and
            // (100, 80).
            Assert.Equal(new[] { new Point(50, 80), new Point(100, 80) }, Macros.Select(macro => _Form.Icons[macro].Location));
            Assert.All(_Form.Icons.Values, icon => Assert.True(icon.Visible));
        }

        [Fact]
        public void SavedProfileComesBackAfterNewWithEveryField()
        {
            SpellCasterManager.Profile.ButtonsMacro.Add(Helpers.Macro("Fulmine", 1));
            SpellCasterManager.Profile.ButtonsMacro.Add(Helpers.Macro("Cura", 2));
            var saved = Macros.Select(Helpers.Fields).ToArray();
            var path = Path.Combine(_Folder, "prova.cha.sw.xml");
            _Form = new HomeForm();

            _Form.SaveProfile(path);
            _Form.NewProfile();
            Assert.Empty(_Form.Icons);
            Assert.Empty(_Form.macrosListBox.Items);
            _Form.OpenProfile(path);

            Assert.Equal(saved, Macros.Select(Helpers.Fields));
            Assert.Equal(Macros.Select(macro => macro.Position), Macros.Select(macro => _Form.Icons[macro].Location));
            Assert.Equal(2, _Form.macrosListBox.Items.Count);
        }

        [Fact]
        public void ImportReportsTheUnconvertedIconsAndRefusesAnotherExtension()
        {
            var set = new SetEntry();
            set.List.Add(new SpeechEntry { Name = "Palla di fuoco", Speech = "[cast fireball", Location = new Point(150, 300), Hue = 5, Icon = 9 });
            set.List.Add(new SpeechEntry { Name = "Senza icona", Speech = "[cast", Icon = 0 });
            var path = Path.Combine(_Folder, "vecchio.sav");
            using (var stream = File.Create(path))
            {
                new BinaryFormatter().Serialize(stream, set);
            }
            _Form = new HomeForm();

            // ImportProfile returns the names of the entries whose icon could not be converted;
            // here that is only the entry with Icon 0.
            Assert.Equal("Senza icona", _Form.ImportProfile(path));

            // The unconverted entry falls back to the lowest valid gump index.
            Assert.Equal(new[] { 2265, GumpPicker.BaseRange.Minimum }, Macros.Select(macro => macro.GumpIndex));
            // The stored Hue 5 becomes HueIndex 6.
            Assert.Equal(6, Macros[0].HueIndex);
            Assert.Equal(new Point(150, 300), _Form.Icons[Macros[0]].Location);
            // This file was never written, so it is rejected on its extension alone, before any
            // read.
            Assert.Throws<FormatException>(() => _Form.ImportProfile(Path.Combine(_Folder, "vecchio.txt")));
            // A file holding another type is refused before that type is built.
            using (var stream = File.Create(path + ".sav"))
            {
                new BinaryFormatter().Serialize(stream, new Profile());
            }
            Assert.Throws<SerializationException>(() => _Form.ImportProfile(path + ".sav"));
        }

        [Fact]
        public void AddMoveAndRemoveAreUndoneAndRedoneInTurn()
        {
            _Form = new HomeForm();
            _Form.addMenuItem.PerformClick();
            _Form.addMenuItem.PerformClick();
            var first = Macros[0];
            var second = Macros[1];
            var icon = _Form.Icons[second];
            // A macro added from the menu gets the lowest valid gump index.
            Assert.Equal(GumpPicker.BaseRange.Minimum, second.GumpIndex);

            // A drag with the right button, then an arrow key's pixel.
            Helpers.Mouse(icon, "OnMouseDown", MouseButtons.Right, 1);
            // Moving the icon while the right button is held is the drag that becomes one undo
            // step.
            icon.Location = new Point(300, 200);
            Helpers.Mouse(icon, "OnMouseUp", MouseButtons.Right, 1);
            icon.Location = new Point(301, 200);
            _Form.macrosListBox.SelectedIndex = 0;
            // Removes first; the undo history now holds the second add, the drag, the one-pixel
            // move and the removal, in that order.
            _Form.removeMenuItem.PerformClick();
            Assert.Equal(new[] { second }, Macros);

            // Each undo reverses one step, latest first: the removal, then the pixel move, then
            // the drag back to the default Position (0, 0), then the add.
            _Form.undoMenuItem.PerformClick();
            Assert.Equal(new[] { first, second }, Macros);
            _Form.undoMenuItem.PerformClick();
            Assert.Equal(new Point(300, 200), icon.Location);
            _Form.undoMenuItem.PerformClick();
            Assert.Equal(new Point(0, 0), second.Position);
            _Form.undoMenuItem.PerformClick();
            Assert.Equal(new[] { first }, _Form.Icons.Keys);

            // Four redos replay all four steps, leaving only second, at its final (301, 200).
            for (var i = 0; i < 4; i++)
            {
                _Form.redoMenuItem.PerformClick();
            }
            Assert.Equal(new[] { second }, _Form.Icons.Keys);
            Assert.Equal(new Point(301, 200), _Form.Icons[second].Location);

            _Form.undoMenuItem.PerformClick();
            _Form.addMenuItem.PerformClick();
            // A new action after an undo discards what could have been redone.
            Assert.False(_Form.redoMenuItem.Enabled);
        }

        [Fact]
        public void EditsReachTheMacroItsIconAndItsLineAndTheDescriptionShowsOnHover()
        {
            SpellCasterManager.Profile.ButtonsMacro.Add(new ButtonMacro { Name = "Nuova macro", GumpIndex = 2240 });
            _Form = new HomeForm();
            var icon = _Form.Icons[Macros[0]];
            // Kept to prove the icon is redrawn once its alias and hue change.
            var image = icon.BackgroundImage;

            // Selecting the line points the edit boxes at that macro, so each edit below goes
            // straight to it.
            _Form.macrosListBox.SelectedIndex = 0;
            _Form.nameTextBox.Text = "Cura";
            _Form.aliasTextBox.Text = "CU";
            _Form.command1TextBox.Text = "[cast heal";
            _Form.command2TextBox.Text = "[self";
            _Form.keyNameTextBox.Text = "F2";
            _Form.descriptionTextBox.Text = "Cura te stesso";
            _Form.hueControlButton.Value = 40;

            Assert.Equal(new object[] { "Cura", "CU", "[cast heal", "[self", "F2", "Cura te stesso", Point.Empty, 2240, 40 }, Helpers.Fields(Macros[0]));
            Assert.Equal("Cura", _Form.macrosListBox.GetItemText(_Form.macrosListBox.Items[0]));
            Assert.NotSame(image, icon.BackgroundImage);
            Assert.Equal(new object[] { "CU", "F2", 40 }, new object[] { icon.Alias, icon.KeyName, icon.HueIndex });
            // A modal dialog disables and enables the icons again: their image stays drawable.
            icon.Enabled = false;
            icon.Enabled = true;
            Assert.Equal(44, icon.BackgroundImage.Width);

            typeof(Control).GetMethod("OnMouseEnter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(icon, new object[] { EventArgs.Empty });
            // The description window is polled for rather than checked at once.
            WaitFor(() => IconForm._Descriptor.Visible);
            Assert.True(IconForm._Descriptor.Visible);
            // The description window is static, so it is hidden to keep later tests from seeing
            // it.
            IconForm._Descriptor.Hide();
        }

        [Fact]
        public void ALeftClickOnAnIconSendsItsCommands()
        {
            SpellCasterManager.Profile.ButtonsMacro.Add(Helpers.Macro("Cura", 2));
            _Form = new HomeForm();

            var sent = Helpers.Sent(() => Helpers.Mouse(_Form.Icons[Macros[0]], "OnMouseClick", MouseButtons.Left, 1));

            // With the default left-click method both commands are sent in order, one line each.
            Assert.Equal("[cast Cura" + Environment.NewLine + "[target" + Environment.NewLine, sent);
        }

        [Fact]
        public void TheChosenClickMethodIsSavedCheckedAndUsed()
        {
            SpellCasterManager.Profile.ButtonsMacro.Add(Helpers.Macro("Cura", 2));
            _Form = new HomeForm();
            var icon = _Form.Icons[Macros[0]];
            var item = _Form.optionsMenuItem.DropDownItems.Cast<ToolStripMenuItem>().Single(option => option.Text == "Doppio click destro");

            try
            {
                item.PerformClick();
                // Reload rereads the stored settings, so the next assertion proves the choice was
                // saved and not just set in memory.
                Settings.Default.Reload();

                Assert.Equal(UseCommandMethods.RightMouseDoubleClick, Settings.Default.UseCommandMethod);
                Assert.Equal(new[] { item }, _Form.optionsMenuItem.DropDownItems.Cast<ToolStripMenuItem>().Where(option => option.Checked));
                // Under the new method a left click sends nothing, while a right double click
                // sends the commands.
                Assert.Equal("", Helpers.Sent(() => Helpers.Mouse(icon, "OnMouseClick", MouseButtons.Left, 1)));
                Assert.NotEqual("", Helpers.Sent(() => Helpers.Mouse(icon, "OnMouseDoubleClick", MouseButtons.Right, 2)));
            }
            finally
            {
                // Reset puts the setting back to its default even when an assertion fails, so the
                // choice does not outlive the test.
                Settings.Default.Reset();
            }
        }
    }
}
