/*
 * Fills a list view with one 44 by 44 image for each index in BaseRange and keeps Value as the
 * index of the last selected item. Pressing OK or activating an item closes the dialog with OK,
 * and Value then holds the pick.
 */
namespace SpellCaster3.Forms {
    using System;
    using System.Windows.Forms;
    using Expand.Linq;
    using Ultima;

    /// <summary>
    /// Shows each index of BaseRange as its image, to pick one.
    /// </summary>
    public class GumpPicker : Form {
        /// <summary>
        /// The valid icon indices, read at start from ValidIconImageIndices.xml.
        /// </summary>
        public static RangeCollection BaseRange { get; set; }

        public GumpPicker(Int32 gumpIndex) {
            this.InitializeComponent();
            // Value starts as the given index, so OK without a new selection returns that index
            // unchanged.
            this.Value = gumpIndex;

            // BaseRange must be set before any picker is built. Both ends of each range are
            // included, in list order: ranges 1–3 and 10–11 give five items, for 1, 2, 3, 10 and
            // 11.
            foreach(var range in BaseRange) {
                for(var index = range.Minimum; index <= range.Maximum; index++) {
                    this.gumpsImageList.Images.Add(Gumps.GetGump(index));
                    // The image just added is the last one, at Count - 1, which ties each item to
                    // its own image. Tag keeps the index as an Int32 for the selection handler.
                    var item = this.gumpsListView.Items.Add(index.ToString(), this.gumpsImageList.Images.Count - 1);
                    item.Tag = index;
                    item.Selected = index == gumpIndex;
                }
            }
        }

        public Int32 Value { get; private set; }

        // Events
        private void gumpsListView_SelectedIndexChanged(Object sender, EventArgs e) {
            // When the selection is cleared, Value keeps the last pick.
            if(this.gumpsListView.SelectedItems.Count > 0) {
                this.Value = (Int32)this.gumpsListView.SelectedItems[0].Tag;
            }
        }
        private void gumpsListView_ItemActivate(Object sender, EventArgs e) {
            this.DialogResult = DialogResult.OK;
        }

        #region Generated Code
        private System.ComponentModel.IContainer components;
        private ImageList gumpsImageList;
        private ListView gumpsListView;
        private Button okButton;
        private Button cancelButton;

        /// <summary>
        /// components owns the image list, so disposing it also frees the images.
        /// </summary>
        protected override void Dispose(Boolean disposing) {
            if(disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.gumpsImageList = new ImageList(this.components);
            this.gumpsListView = new ListView();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            this.gumpsImageList.ColorDepth = ColorDepth.Depth32Bit;
            this.gumpsImageList.ImageSize = new System.Drawing.Size(44, 44);
            this.gumpsListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gumpsListView.HideSelection = false;
            this.gumpsListView.LargeImageList = this.gumpsImageList;
            this.gumpsListView.Location = new System.Drawing.Point(8, 8);
            this.gumpsListView.MultiSelect = false;
            this.gumpsListView.Size = new System.Drawing.Size(544, 380);
            this.gumpsListView.SelectedIndexChanged += new EventHandler(this.gumpsListView_SelectedIndexChanged);
            this.gumpsListView.ItemActivate += new EventHandler(this.gumpsListView_ItemActivate);
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(396, 396);
            this.okButton.Size = new System.Drawing.Size(75, 25);
            this.okButton.Text = "OK";
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(477, 396);
            this.cancelButton.Size = new System.Drawing.Size(75, 25);
            this.cancelButton.Text = "Annulla";
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(560, 430);
            this.Controls.Add(this.gumpsListView);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Scegli l'icona";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
