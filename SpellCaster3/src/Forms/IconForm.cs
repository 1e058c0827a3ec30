/*
 * Runs a small borderless, always-on-top window that shows a button macro's icon and runs the
 * macro on the click style chosen in Settings.UseCommandMethod. The mouse button not used for
 * commands drags the window: BeginMove records the grab offset and start location, MouseMove
 * follows the cursor, and EndMove reports the move through MoveEnd, whose handlers can cancel it
 * to restore the start point. After a drag has begun since the pointer last entered, arrow keys
 * nudge window and cursor one pixel at a time. Icon properties are forwarded to an
 * UltimaIconBitmap that renders the background image, and one static ToolTipForm shows the
 * Description near the cursor.
 */
namespace SpellCaster3.Forms {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using SpellCaster3.Core;
    using SpellCaster3.Core.Drawing;
    using SpellCaster3.Properties;

    public class IconForm : Form {
        /// <summary>
        /// Extended window style bit OR-ed into CreateParams; a tool window is left out of the
        /// taskbar and the Alt+Tab list.
        /// </summary>
        private const Int32 WS_EX_TOOLWINDOW = 0x00000080;
        /// <summary>
        /// Distance in pixels right of and below the cursor where the description tooltip is
        /// placed.
        /// </summary>
        private const Int32 DescriptorOffset = 16;
        // Move Values
        private Point _MouseClickLocationDelta;
        /// <summary>
        /// Location before the drag, used both to report the move and to undo it.
        /// </summary>
        private Point _LastLocation;
        private Boolean _Moving;
        /// <summary>
        /// True once a drag has started since the pointer last entered; arrow-key steering works
        /// only while it is set.
        /// </summary>
        private Boolean _MovedOnceFromEnter;
        private Cursor _LastCursor;

        /// <summary>
        /// These four forward to the icon renderer; SyncWithButtonMacro sets them and then calls
        /// Refresh and rebinds BackgroundImage.
        /// </summary>
        public Int32 GumpIndex { get { return _UltimaIcon.GumpIndex; } set { _UltimaIcon.GumpIndex = value; } }

        public Int32 HueIndex { get { return _UltimaIcon.HueIndex; } set { _UltimaIcon.HueIndex = value; } }

        public String Alias { get { return _UltimaIcon.Alias; } set { _UltimaIcon.Alias = value; } }

        public String KeyName { get { return _UltimaIcon.KeyName; } set { _UltimaIcon.KeyName = value; } }

        public String Description { get; set; }

        private readonly UltimaIconBitmap _UltimaIcon = new UltimaIconBitmap();

        public ButtonMacro ButtonMacro { get; private set; }

        // Move Properties
        public Boolean Moving { get { return _Moving; } }

        // Move Events
        public event EventHandler MoveBegin;
        public event EventHandler<MoveEventArgs> MoveEnd;

        public IconForm(ButtonMacro buttonMacro)
            : base() {
            // The form is set up first so the icon can be rendered with the form's Enabled state
            // and then shown as the background.
            this.InitializeComponent();
            this._UltimaIcon.Enabled = this.Enabled;
            this._UltimaIcon.Refresh();
            this.BackgroundImage = this._UltimaIcon.Image;
            this.ButtonMacro = buttonMacro;
        }

        public IconForm()
            : this(new ButtonMacro()) {
        }

        // Overrides
        protected override CreateParams CreateParams {
            get {
                var createParams = base.CreateParams;
                createParams.ExStyle |= WS_EX_TOOLWINDOW;
                return createParams;
            }
        }

        // Form Events
        private void IconForm_MouseMove(Object sender, MouseEventArgs e) {
            if(this._Moving) {
                // Keeps the grabbed point under the cursor: grabbed at (10, 12) with the cursor at
                // (500, 300), the form goes to (490, 288).
                this.Location = new Point(Cursor.Position.X - this._MouseClickLocationDelta.X, Cursor.Position.Y - this._MouseClickLocationDelta.Y);
            }

            // The tooltip position follows the cursor even while dragging, but showing is only
            // started when not moving, since BeginMove hides it.
            _Descriptor.Location = new Point(Cursor.Position.X + DescriptorOffset, Cursor.Position.Y + DescriptorOffset);

            if(!String.IsNullOrWhiteSpace(this.Description) && !this._Moving) {
                _Descriptor.StartShow(this.Description, this, false);
            }
        }
        private void IconForm_MouseDown(Object sender, MouseEventArgs e) {
            // The drag button is the opposite of the command button: left-button command modes
            // drag with the right button and right-button modes with the left; any other button
            // does nothing here.
            switch(Settings.Default.UseCommandMethod ) {
                case UseCommandMethods.LeftMouseClick:
                case UseCommandMethods.LeftMouseDoubleClick:
                    if(e.Button == MouseButtons.Right) {
                        this.BeginMove(e.Location);
                    }
                    break;

                case UseCommandMethods.RightMouseClick:
                case UseCommandMethods.RightMouseDoubleClick:
                    if(e.Button == MouseButtons.Left) {
                        this.BeginMove(e.Location);
                    }
                    break;
            }
        }
        /// <summary>
        /// Any button release ends an active drag.
        /// </summary>
        private void IconForm_MouseUp(Object sender, MouseEventArgs e) {
            if(this._Moving) {
                this.EndMove();
            }
        }

        // Move Methods
        private void BeginMove(Point mouseLocation) {
            _Descriptor.Hide();
            this._Moving = true;
            this._MovedOnceFromEnter = true;
            this._LastCursor = this.Cursor;
            this.Cursor = Cursors.SizeAll;
            // MouseDown gives client coordinates, which is exactly the offset MouseMove subtracts
            // from the screen cursor position.
            this._MouseClickLocationDelta.X = mouseLocation.X;
            this._MouseClickLocationDelta.Y = mouseLocation.Y;
            this._LastLocation = this.Location;
            this.OnMoveBegin(this, EventArgs.Empty);
        }
        private void EndMove() {
            this._Moving = false;
            this.Cursor = this._LastCursor;

            // Null tells handlers the form ended where it started; otherwise they receive the
            // start point.
            var e = new MoveEventArgs(this._LastLocation == this.Location ? null : (Point?)this._LastLocation);
            this.OnMoveEnd(this, e);

            // A handler that sets Cancel sends the form back to where the drag began.
            if(e.Cancel) {
                this.Location = this._LastLocation;
            }

            if(!String.IsNullOrWhiteSpace(this.Description)) {
                _Descriptor.StartShow(this.Description, this, false);
            }
        }

        // Macro Methods
        private void DoMacro() {
            this.ButtonMacro.Execute();
        }

        // Click Events
        private void IconForm_MouseDoubleClick(Object sender, MouseEventArgs e) {
            // Double-click modes act only here, so in those modes a single click runs nothing;
            // single-click modes are handled in IconForm_MouseClick.
            switch(Settings.Default.UseCommandMethod ) {
                case UseCommandMethods.LeftMouseDoubleClick:
                    if(e.Button == MouseButtons.Left) {
                        this.DoMacro();
                    }
                    break;

                case UseCommandMethods.RightMouseDoubleClick:
                    if(e.Button == MouseButtons.Right) {
                        this.DoMacro();
                    }
                    break;
            }
        }
        private void IconForm_MouseClick(Object sender, MouseEventArgs e) {
            switch(Settings.Default.UseCommandMethod ) {
                case UseCommandMethods.LeftMouseClick:
                    if(e.Button == MouseButtons.Left) {
                        this.DoMacro();
                    }
                    break;

                case UseCommandMethods.RightMouseClick:
                    if(e.Button == MouseButtons.Right) {
                        this.DoMacro();
                    }
                    break;
            }
        }

        // Screen Update Events
        private void IconForm_EnabledChanged(Object sender, EventArgs e) {
            this._UltimaIcon.Enabled = this.Enabled;
            // The re-render disposes the image shown, so the new one takes its place.
            this.BackgroundImage = this._UltimaIcon.Image;
        }

        // Static Methods
        public static IconForm FromButtonMacro(ButtonMacro macro) {
            // The constructor renders once with default icon values; the sync then applies the
            // macro's values and renders again.
            var buttonForm = new IconForm(macro);
            buttonForm.SyncWithButtonMacro(macro);
            return buttonForm;
        }

        // Synchronization
        public void SyncWithButtonMacro(ButtonMacro macro) {
            this.GumpIndex = macro.GumpIndex;
            this.HueIndex = macro.HueIndex;
            this.Alias = macro.Alias;
            this.KeyName = macro.KeyName;
            this.Location = macro.Position;
            this.Description = macro.Description;

            // A single refresh after all properties are set; the new image then replaces the
            // background.
            this._UltimaIcon.Refresh();
            this.BackgroundImage = this._UltimaIcon.Image;
        }

        // Mouse Enter - Focus
        private void IconForm_MouseEnter(Object sender, EventArgs e) {
            // Entering again turns arrow-key steering off until another drag begins.
            this._MovedOnceFromEnter = false;

            if(!String.IsNullOrWhiteSpace(this.Description) && !this._Moving) {
                _Descriptor.StartShow(this.Description, this, false);
            }
        }
        private void IconForm_MouseLeave(Object sender, EventArgs e) {
            _Descriptor.StartHide();
        }

        // Key Steering
        private void MoveWindowAndCursor(Keys key) {
            const Int32 pixelsPerKeyStroke = 1;

            // Cursor position in client coordinates, compared with half the form size to choose
            // the order of the two moves.
            var mouseLocation = this.PointToClient(Cursor.Position);
            var mouseX = mouseLocation.X;
            var mouseY = mouseLocation.Y;

            switch(key) {
                case Keys.Left:
                    // The order keeps the cursor over the form between the two steps: in the right
                    // half, moving the cursor left first stays inside, while in the left half, say
                    // at x = 0, the form must move first; leaving the form could raise MouseLeave
                    // and then MouseEnter, which clears _MovedOnceFromEnter.
                    if(mouseX >= this.Size.Width / 2) {
                        Cursor.Position = new Point(Cursor.Position.X - pixelsPerKeyStroke, Cursor.Position.Y);
                        this.Location = new Point(this.Location.X - pixelsPerKeyStroke, this.Location.Y);
                    }
                    else {
                        this.Location = new Point(this.Location.X - pixelsPerKeyStroke, this.Location.Y);
                        Cursor.Position = new Point(Cursor.Position.X - pixelsPerKeyStroke, Cursor.Position.Y);
                    }
                    break;

                case Keys.Right:
                    // The same rule, mirrored: a cursor in the left half moves first, one in the
                    // right half waits for the form.
                    if(mouseX < this.Size.Width / 2) {
                        Cursor.Position = new Point(Cursor.Position.X + pixelsPerKeyStroke, Cursor.Position.Y);
                        this.Location = new Point(this.Location.X + pixelsPerKeyStroke, this.Location.Y);
                    }
                    else {
                        this.Location = new Point(this.Location.X + pixelsPerKeyStroke, this.Location.Y);
                        Cursor.Position = new Point(Cursor.Position.X + pixelsPerKeyStroke, Cursor.Position.Y);
                    }
                    break;

                case Keys.Up:
                    // The vertical cases follow the same rule using half the height.
                    if(mouseY >= this.Size.Height / 2) {
                        Cursor.Position = new Point(Cursor.Position.X, Cursor.Position.Y - pixelsPerKeyStroke);
                        this.Location = new Point(this.Location.X, this.Location.Y - pixelsPerKeyStroke);
                    }
                    else {
                        this.Location = new Point(this.Location.X, this.Location.Y - pixelsPerKeyStroke);
                        Cursor.Position = new Point(Cursor.Position.X, Cursor.Position.Y - pixelsPerKeyStroke);
                    }
                    break;

                case Keys.Down:
                    if(mouseY < this.Size.Height / 2) {
                        Cursor.Position = new Point(Cursor.Position.X, Cursor.Position.Y + pixelsPerKeyStroke);
                        this.Location = new Point(this.Location.X, this.Location.Y + pixelsPerKeyStroke);
                    }
                    else {
                        this.Location = new Point(this.Location.X, this.Location.Y + pixelsPerKeyStroke);
                        Cursor.Position = new Point(Cursor.Position.X, Cursor.Position.Y + pixelsPerKeyStroke);
                    }
                    break;

                default:
                    // Only arrow keys are expected; IconForm_KeyDown filters to them before
                    // calling.
                    throw new InvalidOperationException();
            }
        }
        private void IconForm_KeyDown(Object sender, KeyEventArgs e) {
            // Keys reach this handler because KeyPreview is set in InitializeComponent.
            if(this._MovedOnceFromEnter) {
                switch(e.KeyCode) {
                    case Keys.Left:
                    case Keys.Up:
                    case Keys.Right:
                    case Keys.Down:
                        this.MoveWindowAndCursor(e.KeyCode);
                        break;
                }
            }
        }

        // Controls
        internal static readonly ToolTipForm _Descriptor = new ToolTipForm();

        // Event Methods
        protected void OnMoveBegin(Object sender, EventArgs e) {
            // Copied to a local so the null check and the call use the same delegate even if a
            // handler is removed in between.
            var moveBegin = this.MoveBegin;

            if(moveBegin != null) {
                moveBegin(sender, e);
            }
        }
        protected void OnMoveEnd(Object sender, MoveEventArgs e) {
            var moveEnd = this.MoveEnd;

            if(moveEnd != null) {
                moveEnd(sender, e);
            }
        }

        #region Generated Code
        private IContainer components;

        protected override void Dispose(Boolean disposing) {
            if(disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Minimum and maximum size equal the client size, which fixes the window at 44 by 44; all
        /// mouse, key and EnabledChanged handlers are attached here, so the constructor calls this
        /// before anything else.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ControlBox = false;
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            // After the border is gone: Mono widens a bordered window to its minimum size.
            this.ClientSize = new System.Drawing.Size(44, 44);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(44, 44);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(44, 44);
            this.Name = "IconForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "IconForm";
            this.TopMost = true;
            this.EnabledChanged += new System.EventHandler(this.IconForm_EnabledChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IconForm_KeyDown);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.IconForm_MouseClick);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.IconForm_MouseDoubleClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IconForm_MouseDown);
            this.MouseEnter += new System.EventHandler(this.IconForm_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.IconForm_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.IconForm_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IconForm_MouseUp);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
