/*
 * Builds the main window and ties it to SpellCasterManager.Profile. BindProfile drops the old
 * icons, list rows and history, then creates one IconForm and one list row for each macro and
 * follows changes to the profile's list. Selecting a row loads the editor, whose boxes write
 * straight into the selected macro. Adding, removing and moving icons go instead through Execute,
 * which pushes each command on the undo stack and clears redo. File commands replace or save the
 * profile through SpellCasterManager, and a replaced profile is bound again.
 */
namespace SpellCaster3 {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Expand.Patterns.Command;
    using SpellCaster3.Commands;
    using SpellCaster3.Core;
    using SpellCaster3.Core.Importer;
    using SpellCaster3.Forms;
    using SpellCaster3.Forms.Controls;
    using SpellCaster3.Properties;
    using Ultima;

    /// <summary>
    /// The main window: the current profile's macros, each shown by its icon and edited in place.
    /// Adding, removing and moving go through one undo stack.
    /// </summary>
    public class HomeForm : Form {
        /// <summary>
        /// The filter shows this extension, and Save As appends it.
        /// </summary>
        private const String ProfileExtension = ".cha.sw.xml";
        private const String ProfileFilter = "Profilo (*" + ProfileExtension + ")|*" + ProfileExtension;
        private const String SetFilter = "Set (*.sav)|*.sav|Tutti i file (*.*)|*.*";

        /// <summary>
        /// Undo pops from _UndoCommands and pushes onto _RedoCommands, and redo does the reverse;
        /// executing a new command empties the redo stack.
        /// </summary>
        private readonly Stack<ICommand> _UndoCommands = new Stack<ICommand>();
        private readonly Stack<ICommand> _RedoCommands = new Stack<ICommand>();
        private Profile _Profile;
        private ButtonMacro _Selected;
        /// <summary>
        /// True while LoadEditor fills the boxes, so their TextChanged handlers do not write into
        /// the macro.
        /// </summary>
        private Boolean _Loading;

        public HomeForm() {
            this.InitializeComponent();
            this.Icons = new Dictionary<ButtonMacro, IconForm>();

            // Each box writes its text into the selected macro through Edit, which ignores changes
            // made while loading or when nothing is selected.
            this.nameTextBox.TextChanged += (sender, e) => this.Edit(macro => macro.Name = this.nameTextBox.Text);
            this.aliasTextBox.TextChanged += (sender, e) => this.Edit(macro => macro.Alias = this.aliasTextBox.Text);
            this.command1TextBox.TextChanged += (sender, e) => this.Edit(macro => macro.Command1 = this.command1TextBox.Text);
            this.command2TextBox.TextChanged += (sender, e) => this.Edit(macro => macro.Command2 = this.command2TextBox.Text);
            this.keyNameTextBox.TextChanged += (sender, e) => this.Edit(macro => macro.KeyName = this.keyNameTextBox.Text);
            this.descriptionTextBox.TextChanged += (sender, e) => this.Edit(macro => macro.Description = this.descriptionTextBox.Text);
            this.hueControlButton.ValueChanged += (sender, e) => this.Edit(macro => macro.HueIndex = this.hueControlButton.Value);

            // Adds one menu item for each UseCommandMethods value, labelled with its Description
            // attribute, which every value needs. Tag keeps the value for the click handler.
            foreach(UseCommandMethods method in Enum.GetValues(typeof(UseCommandMethods))) {
                var field = typeof(UseCommandMethods).GetField(method.ToString());
                var description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                var item = new ToolStripMenuItem(description.Description) { Tag = method };
                item.Click += this.useCommandMethodMenuItem_Click;
                this.optionsMenuItem.DropDownItems.Add(item);
            }
            this.CheckUseCommandMethod();

            // Icons must exist before BindProfile, which empties and refills it.
            this.BindProfile();

            if(SpellCasterManager.LoadMinimized) {
                this.WindowState = FormWindowState.Minimized;
            }
        }

        /// <summary>
        /// Keyed by macro reference. BindProfile adds one icon form for each macro in the profile.
        /// </summary>
        public Dictionary<ButtonMacro, IconForm> Icons { get; private set; }

        protected override void OnShown(EventArgs e) {
            base.OnShown(e);
            // Mono drops a state set before the window is mapped, so it is set again once shown.
            if(SpellCasterManager.LoadMinimized) {
                this.BeginInvoke(new MethodInvoker(() => this.WindowState = FormWindowState.Minimized));
            }
        }

        // Icons
        public void NewIconForm(ButtonMacro macro) {
            // Add throws if the macro already has an icon.
            var icon = IconForm.FromButtonMacro(macro);
            icon.MoveEnd += this.IconForm_MoveEnd;
            icon.LocationChanged += this.IconForm_LocationChanged;
            this.Icons.Add(macro, icon);
            icon.Show();
        }

        public void DeleteIconForm(ButtonMacro macro) {
            // The macro must have an icon, or the lookup throws. The form is disposed before its
            // entry is removed.
            this.Icons[macro].Dispose();
            this.Icons.Remove(macro);
        }

        private void IconForm_MoveEnd(Object sender, MoveEventArgs e) {
            var icon = (IconForm)sender;
            // Only a drag that ended somewhere else is recorded, as one command from the location
            // before the drag to the current one.
            if(e.IsLocationChanged) {
                this.Execute(new ChangeLocationButtonMacroCommand(this, icon.ButtonMacro, e.LastLocation.Value, icon.Location));
            }
        }
        private void IconForm_LocationChanged(Object sender, EventArgs e) {
            // The arrow keys move an icon after a drag without ending a move.
            var icon = (IconForm)sender;
            // Skipped during a drag, which MoveEnd records once, and skipped when the macro
            // already holds this location, so an event for a move already recorded adds nothing.
            if(!icon.Moving && icon.Location != icon.ButtonMacro.Position) {
                this.Execute(new ChangeLocationButtonMacroCommand(this, icon.ButtonMacro, icon.ButtonMacro.Position, icon.Location));
            }
        }

        // Profile
        private void BindProfile() {
            // The old list's handler is removed, so changes to a profile no longer shown do not
            // reach this form.
            if(this._Profile != null) {
                this._Profile.ButtonsMacro.ListChanged -= this.ButtonsMacro_ListChanged;
            }
            // The keys are copied first because DeleteIconForm removes entries, and a dictionary
            // cannot change while it is being enumerated.
            foreach(var macro in new List<ButtonMacro>(this.Icons.Keys)) {
                this.DeleteIconForm(macro);
            }

            this._Profile = SpellCasterManager.Profile;
            // The history is cleared because its commands hold the old profile's list.
            this._UndoCommands.Clear();
            this._RedoCommands.Clear();
            this.macrosListBox.Items.Clear();

            foreach(var macro in this._Profile.ButtonsMacro) {
                this.NewIconForm(macro);
                this.macrosListBox.Items.Add(macro);
            }
            this._Profile.ButtonsMacro.ListChanged += this.ButtonsMacro_ListChanged;

            // Nothing is selected after a rebind, so the editor starts empty and disabled.
            this.LoadEditor(null);
            this.UpdateCommandMenuItems();
            // The title is the file name, or Nuovo profilo for a profile not yet saved.
            this.Text = SpellCasterManager.FileName == null ? "Nuovo profilo" : Path.GetFileName(SpellCasterManager.FileName);
        }

        private void ButtonsMacro_ListChanged(Object sender, ListChangedEventArgs e) {
            var macro = sender as ButtonMacro;
            // List box rows follow the profile list by index: an added item is inserted at its
            // position and selected, and ItemDeleted removes the row at NewIndex.
            switch(e.ListChangedType) {
                case ListChangedType.ItemAdded:
                    this.macrosListBox.Items.Insert(e.NewIndex, macro);
                    this.macrosListBox.SelectedIndex = e.NewIndex;
                    break;

                case ListChangedType.ItemDeleted:
                    this.macrosListBox.Items.RemoveAt(e.NewIndex);
                    break;

                case ListChangedType.ItemChanged:
                    this.Icons[macro].SyncWithButtonMacro(macro);
                    this.macrosListBox.RefreshOne(e.NewIndex);
                    break;
            }
        }

        internal void NewProfile() {
            // FileName is cleared, so Save asks for a path.
            SpellCasterManager.Profile = new Profile();
            SpellCasterManager.FileName = null;
            this.BindProfile();
        }

        internal void OpenProfile(String path) {
            // If Load throws, BindProfile is not reached, and openMenuItem_Click shows the error.
            SpellCasterManager.Load(path, false);
            this.BindProfile();
        }

        internal void SaveProfile(String path) {
            SpellCasterManager.Save(path);
            this.Text = Path.GetFileName(path);
        }

        /// <summary>
        /// Makes the imported set the current profile; returns the names whose icon was not
        /// converted.
        /// </summary>
        internal String ImportProfile(String path) {
            // FileName is cleared, so the first save asks for a new path instead of writing over
            // the imported set.
            var result = ImportManager.Import(path);
            SpellCasterManager.Profile = result.Item1;
            SpellCasterManager.FileName = null;
            this.BindProfile();
            return result.Item2;
        }

        // Editor
        private void LoadEditor(ButtonMacro macro) {
            this._Selected = macro;
            this._Loading = true;
            // Disabling the panel also disables its boxes and the icon button, so edits and
            // gumpButton_Click can only happen while a macro is selected.
            this.editorPanel.Enabled = macro != null;
            // With nothing selected, a blank macro supplies the empty texts and hue 1, and the
            // icon is shown for -1 rather than for the blank macro's 0.
            macro = macro ?? new ButtonMacro();

            this.nameTextBox.Text = macro.Name;
            this.aliasTextBox.Text = macro.Alias;
            this.command1TextBox.Text = macro.Command1;
            this.command2TextBox.Text = macro.Command2;
            this.keyNameTextBox.Text = macro.KeyName;
            this.descriptionTextBox.Text = macro.Description;
            this.hueControlButton.Value = macro.HueIndex;
            this.ShowGump(this._Selected == null ? -1 : macro.GumpIndex);

            this._Loading = false;
        }

        private void Edit(Action<ButtonMacro> edit) {
            if(!this._Loading && this._Selected != null) {
                edit(this._Selected);
            }
        }

        private void ShowGump(Int32 gumpIndex) {
            var image = this.gumpButton.Image;
            // The old image is disposed only after the button holds the new one, so the button
            // never shows a disposed image.
            this.gumpButton.Image = Gumps.GetGump(gumpIndex);
            if(image != null) {
                image.Dispose();
            }
        }

        private void macrosListBox_SelectedIndexChanged(Object sender, EventArgs e) {
            var macro = this.macrosListBox.SelectedItem as ButtonMacro;
            // Reloading the same macro is skipped, so an unchanged selection does not reset the
            // boxes.
            if(macro != this._Selected) {
                this.LoadEditor(macro);
            }
        }

        private void gumpButton_Click(Object sender, EventArgs e) {
            using(var picker = new GumpPicker(this._Selected.GumpIndex)) {
                if(picker.ShowDialog(this) == DialogResult.OK) {
                    // The icon is written straight into the macro, like the text fields, and does
                    // not go on the undo stack.
                    this._Selected.GumpIndex = picker.Value;
                    this.ShowGump(picker.Value);
                }
            }
        }

        // Commands
        private void Execute(ICommand command) {
            // The command runs before it is pushed, so a command that throws is not recorded.
            command.Execute();
            this._UndoCommands.Push(command);
            this._RedoCommands.Clear();
            this.UpdateCommandMenuItems();
        }

        private void UpdateCommandMenuItems() {
            // Each item is enabled only while its stack holds a command, which keeps the Pop calls
            // below from meeting an empty stack.
            this.undoMenuItem.Enabled = this._UndoCommands.Count > 0;
            this.redoMenuItem.Enabled = this._RedoCommands.Count > 0;
        }

        private void undoMenuItem_Click(Object sender, EventArgs e) {
            var command = this._UndoCommands.Pop();
            command.UnExecute();
            this._RedoCommands.Push(command);
            this.UpdateCommandMenuItems();
        }

        private void redoMenuItem_Click(Object sender, EventArgs e) {
            var command = this._RedoCommands.Pop();
            command.Execute();
            this._UndoCommands.Push(command);
            this.UpdateCommandMenuItems();
        }

        private void addMenuItem_Click(Object sender, EventArgs e) {
            // A new macro takes the lowest valid icon index and goes at the end of the list;
            // Minimum throws when BaseRange holds no range.
            var macro = new ButtonMacro { Name = "Nuova macro", GumpIndex = GumpPicker.BaseRange.Minimum };
            this.Execute(new InsertButtonMacroCommand(this, macro, this._Profile.ButtonsMacro, this._Profile.ButtonsMacro.Count));
        }

        private void removeMenuItem_Click(Object sender, EventArgs e) {
            if(this._Selected != null) {
                // The list box index is the macro's index in the profile list, because the rows
                // follow that list.
                this.Execute(new RemoveButtonMacroCommand(this, this._Selected, this._Profile.ButtonsMacro, this.macrosListBox.SelectedIndex));
            }
        }

        // File
        private void newMenuItem_Click(Object sender, EventArgs e) {
            this.NewProfile();
        }

        private void openMenuItem_Click(Object sender, EventArgs e) {
            using(var dialog = new OpenFileDialog { Filter = ProfileFilter }) {
                if(dialog.ShowDialog(this) == DialogResult.OK) {
                    try {
                        this.OpenProfile(dialog.FileName);
                    }
                    catch(Exception ex) {
                        ErrorForm.Show("Apertura del file fallita probabilmente per un formato errato", ex);
                    }
                }
            }
        }

        private void saveMenuItem_Click(Object sender, EventArgs e) {
            // A profile that has never been saved goes through Save As.
            if(SpellCasterManager.FileName == null) {
                this.saveAsMenuItem_Click(sender, e);
            }
            else {
                this.Save(SpellCasterManager.FileName);
            }
        }

        private void saveAsMenuItem_Click(Object sender, EventArgs e) {
            // The extension is added here: Mono's dialog would add only its last part.
            using(var dialog = new SaveFileDialog { Filter = ProfileFilter, AddExtension = false }) {
                if(dialog.ShowDialog(this) == DialogResult.OK) {
                    var path = dialog.FileName;
                    // For example, macros becomes macros.cha.sw.xml, while MACROS.CHA.SW.XML is
                    // kept as typed, because the check ignores case.
                    this.Save(path.EndsWith(ProfileExtension, StringComparison.OrdinalIgnoreCase) ? path : path + ProfileExtension);
                }
            }
        }

        private void Save(String path) {
            // A failed save shows the error and leaves the title unchanged, because SaveProfile
            // sets the title only after the write.
            try {
                this.SaveProfile(path);
            }
            catch(Exception ex) {
                ErrorForm.Show("Salvataggio del file fallito", ex);
            }
        }

        private void importMenuItem_Click(Object sender, EventArgs e) {
            using(var dialog = new OpenFileDialog { Filter = SetFilter }) {
                if(dialog.ShowDialog(this) == DialogResult.OK) {
                    try {
                        var notConverted = this.ImportProfile(dialog.FileName);
                        // An empty string means every icon was converted, so no warning is shown.
                        if(notConverted.Length > 0) {
                            MessageBox.Show("Icone non convertite: " + notConverted, "Importazione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    catch(Exception ex) {
                        ErrorForm.Show(ex.Message, ex);
                    }
                }
            }
        }

        // Options
        private void useCommandMethodMenuItem_Click(Object sender, EventArgs e) {
            // The choice is saved at once, and the ticks are then redrawn so that only the chosen
            // item is checked.
            Settings.Default.UseCommandMethod = (UseCommandMethods)((ToolStripMenuItem)sender).Tag;
            Settings.Default.Save();
            this.CheckUseCommandMethod();
        }

        private void CheckUseCommandMethod() {
            foreach(ToolStripMenuItem item in this.optionsMenuItem.DropDownItems) {
                item.Checked = (UseCommandMethods)item.Tag == Settings.Default.UseCommandMethod;
            }
        }

        #region Generated Code
        internal MenuStrip menuStrip;
        internal ToolStripMenuItem fileMenuItem, newMenuItem, openMenuItem, saveMenuItem, saveAsMenuItem, importMenuItem;
        internal ToolStripMenuItem editMenuItem, undoMenuItem, redoMenuItem, addMenuItem, removeMenuItem;
        internal ToolStripMenuItem optionsMenuItem;
        internal RefreshableListBox macrosListBox;
        internal Panel editorPanel;
        internal TextBox nameTextBox, aliasTextBox, command1TextBox, command2TextBox, keyNameTextBox, descriptionTextBox;
        internal HueControlButton hueControlButton;
        internal Button gumpButton;

        private static ToolStripMenuItem MenuItem(String text, Keys shortcutKeys, EventHandler click) {
            var item = new ToolStripMenuItem(text, null, click);
            item.ShortcutKeys = shortcutKeys;
            return item;
        }

        /// <summary>
        /// Each field has an 80-wide label at the left, set 3 pixels lower than its control, which
        /// sits at x 84. Only text boxes get the 310 width; other controls keep their own size.
        /// </summary>
        private void AddField(String text, Control control, Int32 top) {
            this.editorPanel.Controls.Add(new Label { Text = text, Location = new Point(0, top + 3), Size = new Size(80, 20) });
            control.Location = new Point(84, top);
            if(control is TextBox) {
                control.Size = new Size(310, 20);
            }
            this.editorPanel.Controls.Add(control);
        }

        /// <summary>
        /// Fields sit 26 pixels apart, with wider steps before the hue and icon rows. The icon
        /// button is resized to 52 by 52 after AddField places it.
        /// </summary>
        private void InitializeComponent() {
            this.newMenuItem = MenuItem("Nuovo", Keys.Control | Keys.N, this.newMenuItem_Click);
            this.openMenuItem = MenuItem("Apri...", Keys.Control | Keys.O, this.openMenuItem_Click);
            this.saveMenuItem = MenuItem("Salva", Keys.Control | Keys.S, this.saveMenuItem_Click);
            this.saveAsMenuItem = MenuItem("Salva con nome...", Keys.None, this.saveAsMenuItem_Click);
            this.importMenuItem = MenuItem("Importa...", Keys.None, this.importMenuItem_Click);
            this.undoMenuItem = MenuItem("Annulla", Keys.Control | Keys.Z, this.undoMenuItem_Click);
            this.redoMenuItem = MenuItem("Ripeti", Keys.Control | Keys.Y, this.redoMenuItem_Click);
            this.addMenuItem = MenuItem("Aggiungi", Keys.Control | Keys.Insert, this.addMenuItem_Click);
            this.removeMenuItem = MenuItem("Rimuovi", Keys.Control | Keys.Delete, this.removeMenuItem_Click);
            this.fileMenuItem = new ToolStripMenuItem("File", null, this.newMenuItem, this.openMenuItem, this.saveMenuItem, this.saveAsMenuItem, new ToolStripSeparator(), this.importMenuItem);
            this.editMenuItem = new ToolStripMenuItem("Modifica", null, this.undoMenuItem, this.redoMenuItem, new ToolStripSeparator(), this.addMenuItem, this.removeMenuItem);
            this.optionsMenuItem = new ToolStripMenuItem("Opzioni");
            this.menuStrip = new MenuStrip();
            this.macrosListBox = new RefreshableListBox();
            this.editorPanel = new Panel();
            this.nameTextBox = new TextBox();
            this.aliasTextBox = new TextBox();
            this.command1TextBox = new TextBox();
            this.command2TextBox = new TextBox();
            this.keyNameTextBox = new TextBox();
            this.descriptionTextBox = new TextBox();
            this.hueControlButton = new HueControlButton();
            this.gumpButton = new Button();
            this.SuspendLayout();
            this.menuStrip.Items.AddRange(new ToolStripItem[] { this.fileMenuItem, this.editMenuItem, this.optionsMenuItem });
            this.macrosListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.macrosListBox.DisplayMember = "Name";
            this.macrosListBox.IntegralHeight = false;
            this.macrosListBox.Location = new Point(8, 32);
            this.macrosListBox.Size = new Size(180, 250);
            this.macrosListBox.SelectedIndexChanged += new EventHandler(this.macrosListBox_SelectedIndexChanged);
            this.editorPanel.Location = new Point(196, 32);
            this.editorPanel.Size = new Size(400, 250);
            this.AddField("Nome", this.nameTextBox, 0);
            this.AddField("Alias", this.aliasTextBox, 26);
            this.AddField("Comando 1", this.command1TextBox, 52);
            this.AddField("Comando 2", this.command2TextBox, 78);
            this.AddField("Tasto", this.keyNameTextBox, 104);
            this.AddField("Descrizione", this.descriptionTextBox, 130);
            this.AddField("Colore", this.hueControlButton, 160);
            this.AddField("Icona", this.gumpButton, 188);
            this.gumpButton.Size = new Size(52, 52);
            this.gumpButton.Click += new EventHandler(this.gumpButton_Click);
            this.ClientSize = new Size(604, 290);
            this.Controls.Add(this.editorPanel);
            this.Controls.Add(this.macrosListBox);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
