/*
 * Shows a hue as a row: its index on the left and a 255-pixel strip on the right, made by
 * recoloring a shared gray gradient with that hue from the Ultima hue table. Setting HueIndex
 * re-renders only when the value changes, and a change of Enabled swaps the strip for a plain
 * fill. Mouse enter and leave on the control or on either child toggle a green highlight, and
 * clicks on the children are passed on as the control's own Click.
 */
namespace SpellCaster3.Forms.Controls {
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using SpellCaster3.Properties;
    using Ultima;

    public class HueControl : UserControl {
        /// <summary>
        /// Builds a gray ramp one column at a time: column x gets red, green and blue all equal to
        /// x, so the strip runs from black at 0 to level 254 at the right edge, the same in all 20
        /// rows.
        /// </summary>
        static HueControl() {
            Gradient = new Bitmap(255, 20);

            for(var x = 0; x < Gradient.Width; x++) {
                for(var y = 0; y < Gradient.Height; y++) {
                    Gradient.SetPixel(x, y, Color.FromArgb(x, x, x));
                }
            }
        }

        public static readonly Bitmap Gradient;

        private Boolean _Highlighted;
        /// <summary>
        /// Hue indexes here are one-based; Render subtracts 1 before looking the hue up.
        /// </summary>
        private Int32 _HueIndex = 1;

        public void Reset() {
            this.HueIndex = 1;
        }

        public Boolean Highlighted {
            get { return this._Highlighted; }
            private set {
                if(value != this._Highlighted) {
                    this._Highlighted = value;
                    this.BackColor = value ? Color.Green : Color.White;
                }
            }
        }

        public Int32 HueIndex {
            get { return this._HueIndex; }
            set {
                if(value != this._HueIndex) {
                    this._HueIndex = value;
                    this.Render();
                }
            }
        }

        public HueControl() : this(1) { }

        public HueControl(Int32 hueIndex) {
            this.InitializeComponent();

            // The field already starts at 1, so setting HueIndex to 1 would be no change and would
            // not render; this branch renders so that the default still fills the label and the
            // strip.
            if(this.HueIndex == hueIndex) {
                this.Render();
            }
            else {
                this.HueIndex = hueIndex;
            }
        }

        // Render Helper
        private void Render() {
            this.indexLabel.Text = this.HueIndex.ToString();

            // Each render builds a new bitmap, so the previous one is freed before it is replaced.
            if(this.imagePictureBox.Image != null) {
                this.imagePictureBox.Image.Dispose();
            }

            if(this.Enabled) {
                // The shared Gradient is cloned, so the hue is applied to the copy and the static
                // ramp stays gray for later renders.
                this.imagePictureBox.Image = Gradient.Clone() as Image;
                Hues.GetHue(this.HueIndex - 1).ApplyTo(this.imagePictureBox.Image as Bitmap, false);
            }
            else {
                var disabled = new Bitmap(Resources.BaseIcon.Width, Resources.BaseIcon.Height);
                using(var g = Graphics.FromImage(disabled)) {
                    g.FillRectangle(SystemBrushes.FromSystemColor(DefaultBackColor), 0, 0, disabled.Width, disabled.Height);
                }
                this.imagePictureBox.Image = disabled;
            }

            this.imagePictureBox.Refresh();
        }

        // Events
        private void HueControl_Enter(Object sender, EventArgs e) {
            if(this.Enabled) {
                this.Highlighted = true;
            }
        }
        private void HueControl_Leave(Object sender, EventArgs e) {
            if(this.Enabled) {
                this.Highlighted = false;
            }
        }
        /// <summary>
        /// Clicks on the label and the picture box are forwarded, so subscribers to this control's
        /// Click, such as HueControlButton, see a click anywhere on it.
        /// </summary>
        private void HueControl_Click(Object sender, EventArgs e) {
            this.OnClick(e);
        }
        private void HueControl_EnabledChanged(Object sender, EventArgs e) {
            // Clearing Highlighted first lets the next line set the final color; in the other
            // order, a highlighted control being disabled would be left white by the setter.
            this.Highlighted = false;
            this.BackColor = this.Enabled ? Color.White : Color.FromKnownColor(KnownColor.Control);
            this.Render();
        }

        // Generated Code
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label indexLabel;

        private System.Windows.Forms.PictureBox imagePictureBox;

        protected override void Dispose(Boolean disposing) {
            if(disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.indexLabel = new System.Windows.Forms.Label();
            this.imagePictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.imagePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // indexLabel
            // 
            this.indexLabel.Location = new System.Drawing.Point(0, 0);
            this.indexLabel.Name = "indexLabel";
            this.indexLabel.Size = new System.Drawing.Size(45, 20);
            this.indexLabel.TabIndex = 0;
            this.indexLabel.Text = "3000";
            this.indexLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.indexLabel.MouseLeave += new System.EventHandler(HueControl_Leave);
            this.indexLabel.MouseEnter += new System.EventHandler(HueControl_Enter);
            this.indexLabel.Click += new System.EventHandler(HueControl_Click);
            // 
            // imagePictureBox
            // 
            this.imagePictureBox.Location = new System.Drawing.Point(45, 0);
            this.imagePictureBox.Name = "imagePictureBox";
            this.imagePictureBox.Size = new System.Drawing.Size(255, 20);
            this.imagePictureBox.TabIndex = 1;
            this.imagePictureBox.TabStop = false;
            this.imagePictureBox.MouseLeave += new System.EventHandler(HueControl_Leave);
            this.imagePictureBox.MouseEnter += new System.EventHandler(HueControl_Enter);
            this.imagePictureBox.Click += new System.EventHandler(HueControl_Click);
            // 
            // HueControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.imagePictureBox);
            this.Controls.Add(this.indexLabel);
            this.Name = "HueControl";
            this.Size = new System.Drawing.Size(310, 20);
            this.MouseLeave += new System.EventHandler(HueControl_Leave);
            this.MouseEnter += new System.EventHandler(HueControl_Enter);
            this.EnabledChanged += new System.EventHandler(HueControl_EnabledChanged);
            ((System.ComponentModel.ISupportInitialize)(this.imagePictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
