/*
 * Shows a modal dialog with a folder text box, filled with the given path or left empty for null.
 * Its browse button replaces the text only when the folder dialog ends with OK.
 */
namespace SpellCaster3.Forms {
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Asks for the game's folder, typed or browsed for.
    /// </summary>
    public class ChooseUoDirectoryForm : Form {
        public ChooseUoDirectoryForm(String directory) {
            this.InitializeComponent();
            this.directoryTextBox.Text = directory ?? String.Empty;
        }

        // Static Methods
        public static Tuple<DialogResult, String> Show(IWin32Window owner, String directory) {
            using(var form = new ChooseUoDirectoryForm(directory)) {
                var result = form.ShowDialog(owner);
                // The text is read before the using block disposes the form, and it is returned
                // whichever button closed the dialog, so callers must check the DialogResult.
                return new Tuple<DialogResult, String>(result, form.directoryTextBox.Text);
            }
        }

        // Events
        private void browseButton_Click(Object sender, EventArgs e) {
            using(var dialog = new FolderBrowserDialog()) {
                // The folder dialog opens at the path currently typed in the box.
                dialog.SelectedPath = this.directoryTextBox.Text;
                if(dialog.ShowDialog(this) == DialogResult.OK) {
                    this.directoryTextBox.Text = dialog.SelectedPath;
                }
            }
        }

        #region Generated Code
        private Label directoryLabel;
        private TextBox directoryTextBox;
        private Button browseButton;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent() {
            this.directoryLabel = new Label();
            this.directoryTextBox = new TextBox();
            this.browseButton = new Button();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            this.directoryLabel.AutoSize = true;
            this.directoryLabel.Location = new System.Drawing.Point(12, 12);
            this.directoryLabel.Text = "Cartella di Ultima Online:";
            this.directoryTextBox.Location = new System.Drawing.Point(12, 32);
            this.directoryTextBox.Size = new System.Drawing.Size(330, 20);
            this.browseButton.Location = new System.Drawing.Point(348, 30);
            this.browseButton.Size = new System.Drawing.Size(75, 25);
            this.browseButton.Text = "Sfoglia...";
            this.browseButton.Click += new EventHandler(this.browseButton_Click);
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(267, 68);
            this.okButton.Size = new System.Drawing.Size(75, 25);
            this.okButton.Text = "OK";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(348, 68);
            this.cancelButton.Size = new System.Drawing.Size(75, 25);
            this.cancelButton.Text = "Annulla";
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(435, 105);
            this.Controls.Add(this.directoryLabel);
            this.Controls.Add(this.directoryTextBox);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Cartella di Ultima Online";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
