/*
 * Lets the user pick a hue number in a NumericUpDown bounded by 1 and the number of hues, and
 * previews each new number in a HueControl.
 */
namespace SpellCaster3.Forms {
    using System;
    using System.Windows.Forms;
    using SpellCaster3.Forms.Controls;
    using Ultima;

    /// <summary>
    /// Chooses a hue from 1 to Hues.List.Length, shown with a HueControl.
    /// </summary>
    public class HuePicker : Form {
        public HuePicker(Int32 hueIndex) {
            this.InitializeComponent();
            // Maximum is set before Value because the control rejects a Value outside its bounds.
            // The clamp keeps any input in range: 0 becomes 1, and 5000 with 3000 hues becomes
            // 3000.
            this.hueNumericUpDown.Maximum = Hues.List.Length;
            this.hueNumericUpDown.Value = Math.Max(1, Math.Min(hueIndex, Hues.List.Length));
        }

        public Int32 Value {
            get { return (Int32)this.hueNumericUpDown.Value; }
        }

        // Events
        private void hueNumericUpDown_ValueChanged(Object sender, EventArgs e) {
            this.hueControl.HueIndex = this.Value;
        }

        #region Generated Code
        private NumericUpDown hueNumericUpDown;
        private HueControl hueControl;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent() {
            this.hueNumericUpDown = new NumericUpDown();
            this.hueControl = new HueControl();
            this.okButton = new Button();
            this.cancelButton = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.hueNumericUpDown)).BeginInit();
            this.SuspendLayout();
            this.hueNumericUpDown.Location = new System.Drawing.Point(12, 12);
            this.hueNumericUpDown.Minimum = 1;
            this.hueNumericUpDown.Size = new System.Drawing.Size(80, 20);
            this.hueNumericUpDown.ValueChanged += new EventHandler(this.hueNumericUpDown_ValueChanged);
            this.hueControl.Location = new System.Drawing.Point(12, 42);
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(166, 72);
            this.okButton.Size = new System.Drawing.Size(75, 25);
            this.okButton.Text = "OK";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(247, 72);
            this.cancelButton.Size = new System.Drawing.Size(75, 25);
            this.cancelButton.Text = "Annulla";
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(334, 108);
            this.Controls.Add(this.hueNumericUpDown);
            this.Controls.Add(this.hueControl);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Scegli il colore";
            ((System.ComponentModel.ISupportInitialize)(this.hueNumericUpDown)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
