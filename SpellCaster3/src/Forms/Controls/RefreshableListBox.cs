namespace SpellCaster3.Forms.Controls {
	using System.Windows.Forms;

	public class RefreshableListBox : ListBox {

		/// <summary>
		/// Exposes the protected ListBox refresh so callers can redraw an item's text after
		/// changing it.
		/// </summary>
		public void RefreshOne(int index) {
			RefreshItem(index);
			// Mono's RefreshItem does not repaint the item.
			Invalidate(GetItemRectangle(index));
		}

		public void RefreshAll() {
			RefreshItems();
		}
	}
}
