/*
 * Builds a bitmap icon either from a game gump or from a base icon with an alias written on it,
 * optionally hued and overlaid with a bold key name. Each setter that changes a value calls
 * Invalidate, which marks the icon stale and, when AutoRender is on, calls Render at once. Render
 * rebuilds Image only when the icon is stale, and it disposes the previous bitmap. Refresh forces
 * a rebuild whatever AutoRender is set to.
 */
namespace SpellCaster3.Core.Drawing {
	using System;
	using System.Collections.Generic;
	using Drawing = System.Drawing;
	using Expand;
	using SpellCaster3.Forms;
	using SpellCaster3.Properties;
	using Ultima = global::Ultima;
	using Windows = System.Windows.Forms;

	public class UltimaIconBitmap {
		/// <summary>
		/// Area, measured from the icon's top-left corner, in which the alias text is wrapped;
		/// subclasses may override the accessors below to move it.
		/// </summary>
		private Drawing.RectangleF _AliasRectangle = new Drawing.RectangleF(2F, 2F, 40F, 40F);
		private Drawing.RectangleF _KeyNameRectangle = new Drawing.RectangleF(2F, 2F, 40F, 15F);

		protected virtual Drawing.RectangleF AliasRectangle {
			get { return _AliasRectangle; }
		}

		protected virtual Drawing.RectangleF KeyNameRectangle {
			get { return _KeyNameRectangle; }
		}

		private int _GumpIndex;

		protected bool Invalidated {
			get;
			private set;
		}

		public bool AutoRender {
			get;
			set;
		}

		private int _HueIndex = 1;
		public int HueIndex {
			get { return _HueIndex; }
			set {
				// A hue below 1 or above the hue count disables the icon, and this setter never
				// re-enables it: setting 0 leaves Enabled false even after a later valid value.
				this.Enabled = this.Enabled && value >= 1 && value <= Ultima.Hues.List.Length;

				if (value != _HueIndex) {
					this._HueIndex = value;

					this.Invalidate();
				}
			}
		}

		public int GumpIndex {
			get { return _GumpIndex; }
			set {
				if (value != _GumpIndex) {
					_GumpIndex = value;

					this.Invalidate();
				}
			}
		}

		private String _Alias = String.Empty;

		public String Alias {
			get { return _Alias; }
			set {
				if (_Alias != value) {
					_Alias = value;

					Invalidate();
				}
			}
		}

		private String _KeyName = String.Empty;

		public String KeyName {
			get { return _KeyName; }
			set {
				if (_KeyName != value) {
					_KeyName = value;

					Invalidate();
				}
			}
		}

		private Boolean _Enabled = true;

		public Boolean Enabled {
			get { return _Enabled; }
			set {
				if (_Enabled != value) {
					_Enabled = value;

					this.OnEnabledChanged(this, EventArgs.Empty);

					this.Invalidate();
				}
			}
		}
		/// <summary>
		/// The gump index defaults to the picker's minimum, or stays 0 if reading that throws.
		/// Invalidated starts false, so Image stays null until a setter changes a value or Refresh
		/// is called.
		/// </summary>
		public UltimaIconBitmap() {
			try {
				_GumpIndex = GumpPicker.BaseRange.Minimum;
			} catch {
				// Ignore this Exception ...
			}

			this.AutoRender = true;
		}

		/// <summary>
		/// Yields null if the icon has never rendered.
		/// </summary>
		public static implicit operator Drawing::Bitmap(UltimaIconBitmap icon) {
			return icon.Image;
		}

		public Drawing::Bitmap Image {
			get;
			private set;
		}

		/// <summary>
		/// Occurs when the enabled property is changed.
		/// </summary>
		public event EventHandler EnabledChanged;

		protected virtual void Render() {
			if (!Invalidated) { return; }
			#region Actions
			Drawing::Bitmap image;
			Drawing::Graphics g;

			// Gives a blank icon the size of the base icon, filled with the default control back
			// color and drawn without a key name.
			if (!this.Enabled || GumpIndex < 0) {
				image = new Drawing::Bitmap(Resources.BaseIcon.Width, Resources.BaseIcon.Height);
				g = Drawing.Graphics.FromImage(image);

				g.FillRectangle(Drawing::SystemBrushes.FromSystemColor(Windows::Control.DefaultBackColor), 0, 0, image.Width, image.Height);
			} else {
				if (String.IsNullOrWhiteSpace(Alias)) {
					Drawing::Bitmap newImage;
					// Hue index 1 means no hue; higher values select hue HueIndex - 1, so 5 uses
					// hue 4.
					if (HueIndex > 1) {
						newImage = Ultima::Gumps.GetGump(this.GumpIndex, Ultima::Hues.GetHue(HueIndex - 1), false);
					} else {
						newImage = Ultima::Gumps.GetGump(this.GumpIndex);
					}

					image = new Drawing::Bitmap(newImage.Width, newImage.Height);
					g = Drawing.Graphics.FromImage(image);
					g.DrawImage(newImage, 0f, 0f);

					newImage.Dispose();
				} else {
					image = new Drawing::Bitmap(Resources.BaseIcon.Width, Resources.BaseIcon.Height);
					g = Drawing.Graphics.FromImage(image);
					g.DrawImage(Resources.BaseIcon, 0f, 0f);

					if (HueIndex > 1) {
						Ultima::Hues.GetHue(HueIndex - 1).ApplyTo(image, false);
					}

					g.DrawString(Alias, Windows::Control.DefaultFont, Drawing::Brushes.Black, AliasRectangle);
				}

				this.PrintKeyName(g);
			}

			g.Flush();
			g.Dispose();

			// The old bitmap is disposed here, so any caller still holding the previous Image must
			// not use it after a re-render.
			if (Image != null) {
				Image.Dispose();
			}

			this.Image = image;
			this.Invalidated = false;
			#endregion
		}

		private void PrintKeyName(Drawing::Graphics g) {
			if (!String.IsNullOrWhiteSpace(this.KeyName)) {
				using (Drawing::Font fnt = new Drawing::Font(Windows::Control.DefaultFont, Drawing::FontStyle.Bold)) {
					g.DrawString(this.KeyName, fnt, Drawing::Brushes.Black, this.KeyNameRectangle);
				}
			}
		}

		protected void OnEnabledChanged(object sender, EventArgs e) {
			if (EnabledChanged != null) {
				EnabledChanged(sender, e);
			}
		}

		/// <summary>
		/// Refresh the image
		/// </summary>
		public void Refresh() {
			this.Invalidated = true;

			this.Render();
		}

		/// <summary>
		/// With AutoRender off this only marks the icon stale; a later Refresh rebuilds it.
		/// </summary>
		protected void Invalidate() {
			this.Invalidated = true;

			if (this.AutoRender) {
				this.Render();
			}
		}
	}
}
