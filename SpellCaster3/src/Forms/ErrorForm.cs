/*
 * Shows a modal error dialog with the message at the top and, below it, the exception's full text
 * in a read-only box. When no exception is given, the dialog is shorter and has no box.
 */
namespace SpellCaster3.Forms {
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// An error message and, when given, the details of its exception.
    /// </summary>
    public class ErrorForm : Form {
        public ErrorForm(String message, Exception exception) {
            this.InitializeComponent();
            this.messageLabel.Text = message;

            if(exception != null) {
                this.detailsTextBox.Text = exception.ToString();
            }
            else {
                this.detailsTextBox.Visible = false;
                // Only the height drops, to 110. The OK button is anchored to the bottom right, so
                // it moves up with the bottom edge.
                this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, 110);
            }
        }

        // Static Methods
        public static void Show(String message, Exception exception) {
            using(var form = new ErrorForm(message, exception)) {
                form.ShowDialog();
            }
        }

        public static void ShowDefaultErrorBox(String message) {
            MessageBox.Show(message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #region Generated Code
        private Label messageLabel;
        private TextBox detailsTextBox;
        private Button okButton;

        private void InitializeComponent() {
            this.messageLabel = new Label();
            this.detailsTextBox = new TextBox();
            this.okButton = new Button();
            this.SuspendLayout();
            this.messageLabel.Dock = DockStyle.Top;
            this.messageLabel.Padding = new Padding(8);
            this.messageLabel.Size = new System.Drawing.Size(440, 70);
            this.detailsTextBox.Location = new System.Drawing.Point(8, 74);
            this.detailsTextBox.Multiline = true;
            this.detailsTextBox.ReadOnly = true;
            this.detailsTextBox.ScrollBars = ScrollBars.Both;
            this.detailsTextBox.Size = new System.Drawing.Size(424, 180);
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(357, 262);
            this.okButton.Size = new System.Drawing.Size(75, 25);
            this.okButton.Text = "OK";
            this.AcceptButton = this.okButton;
            this.ClientSize = new System.Drawing.Size(440, 295);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.detailsTextBox);
            this.Controls.Add(this.messageLabel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Errore";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
