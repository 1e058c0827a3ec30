/*
 * Carries a move notification: a null previous location means the position did not change, and
 * handlers can set Cancel.
 */
namespace SpellCaster3.Core {
	using System;
	using Drawing = System.Drawing;

	public class MoveEventArgs : EventArgs {
		Drawing::Point? _LastLocation;

		public MoveEventArgs(Drawing::Point? lastLocation) {
			_LastLocation = lastLocation;
		}

		public Boolean IsLocationChanged {
			get { return _LastLocation != null; }
		}

		public Drawing::Point? LastLocation {
			get { return _LastLocation; }
		}

		public Boolean Cancel {
			get;
			set;
		}
	}
}
