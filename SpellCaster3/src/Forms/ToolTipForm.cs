namespace SpellCaster3.Forms {
    using System;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// A macro's description near the cursor. Its waits run on a timer thread, which touches no
    /// window once Program.Closing is set and hands the rest to the owner's UI thread.
    /// </summary>
    public class ToolTipForm : Form {
        private const Int32 ShowDelay = 500;
        private const Int32 HideDelay = 200;

        private readonly System.Threading.Timer _Timer;
        private volatile Form _Owner;
        private volatile Boolean _Showing;
        private volatile Int32 _Request;
        private String _Text;

        public ToolTipForm() {
            this.InitializeComponent();
            this._Timer = new System.Threading.Timer(this.Timer_Elapsed);
        }

        protected override Boolean ShowWithoutActivation {
            get { return true; }
        }

        /// <summary>
        /// Shows the text after a short wait, or at once; a visible tip with the same text stays.
        /// </summary>
        public void StartShow(String text, Form owner, Boolean immediately) {
            this._Text = text;

            if(immediately || (this.Visible && this.textLabel.Text == text)) {
                this.CancelWait();
                this.ShowText();
            }
            else {
                this.Wait(true, owner, ShowDelay);
            }
        }

        /// <summary>
        /// Hides after a short wait, unless a show comes first.
        /// </summary>
        public void StartHide() {
            this.Wait(false, this._Owner, HideDelay);
        }

        /// <summary>
        /// Hides at once, dropping any wait.
        /// </summary>
        public new void Hide() {
            this.CancelWait();
            base.Hide();
        }

        private void ShowText() {
            this.textLabel.Text = this._Text;
            if(!this.Visible) {
                this.Show();
            }
        }

        private void Wait(Boolean show, Form owner, Int32 delay) {
            this._Request++;
            this._Showing = show;
            this._Owner = owner;
            this._Timer.Change(delay, Timeout.Infinite);
        }

        private void CancelWait() {
            this._Request++;
            this._Timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        // Timer thread
        private void Timer_Elapsed(Object state) {
            var request = this._Request;
            var owner = this._Owner;

            if(Program.Closing || owner == null || owner.IsDisposed) {
                return;
            }

            try {
                owner.BeginInvoke(new MethodInvoker(() => this.EndWait(request)));
            }
            catch(InvalidOperationException) {
                // The owner's window is gone: nothing to show or hide for it.
            }
        }

        private void EndWait(Int32 request) {
            if(Program.Closing || request != this._Request) {
                return;
            }

            if(this._Showing) {
                this.ShowText();
            }
            else {
                base.Hide();
            }
        }

        #region Generated Code
        private Label textLabel;

        private void InitializeComponent() {
            this.textLabel = new Label();
            this.SuspendLayout();
            this.textLabel.AutoSize = true;
            this.textLabel.Location = new System.Drawing.Point(0, 0);
            this.textLabel.Padding = new Padding(3);
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Info;
            this.Controls.Add(this.textLabel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
