/*
 * Makes a HueControl act as an input: clicking opens a HuePicker dialog seeded with the current
 * value, and only an OK result becomes the new Value. Setting Value keeps the previous value,
 * mirrors the new one into HueIndex to redraw, then raises ValueChanged and IOValueChanged, and
 * IOValue exposes the same number as an Object.
 */
namespace SpellCaster3.Forms.Controls {
    using Expand;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class HueControlButton : HueControl, IInputOutput {
        private Int32 _LastValue = 1;
        private Int32 _Value = 1;

        public HueControlButton(Int32 hueIndex)
            : base(hueIndex) {
            // The base constructor has already drawn hueIndex; this sets _Value, and since no
            // handler can be attached yet, both events fire with no listeners.
            this.Value = hueIndex;
            this.Click += this.HueControlButton_Click;
        }

        private void HueControlButton_Click(Object sender, EventArgs e) {
            using(var picker = new HuePicker(this.Value)) {
                if(picker.ShowDialog(this) == DialogResult.OK) {
                    this.Value = picker.Value;
                }
            }
        }

        public HueControlButton()
            : this(1) {
        }

        [Bindable(true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 Value {
            get {
                return this._Value;
            }
            set {
                // There is no equality check: assigning the same number still raises both events,
                // with a last value equal to the new one.
                this._LastValue = this.Value;
                this._Value = value;
                this.HueIndex = this.Value;
                this.OnValueChanged(this, EventArgs.Empty);
                this.OnIOValueChanged(this, new LastValueEventArgs<Object>(this._LastValue));
            }
        }

        // Events
        public event EventHandler ValueChanged;

        private void OnValueChanged(Object sender, EventArgs e) {
            var valueChanged = this.ValueChanged;
            if(valueChanged != null) {
                valueChanged(sender, e);
            }
        }

        public event EventHandler<LastValueEventArgs<Object>> IOValueChanged;

        private void OnIOValueChanged(Object sender, LastValueEventArgs<Object> e) {
            var ioValueChanged = this.IOValueChanged;
            if(ioValueChanged != null) {
                ioValueChanged(sender, e);
            }
        }

        // IO
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Object IOValue {
            get {
                return this.Value;
            }
            set {
                // Unboxes directly, so anything other than a boxed Int32 throws.
                this.Value = (Int32)value;
            }
        }
    }
}
