namespace SpellCaster3.Commands {
	using Expand.Patterns.Command;

	using Drawing = System.Drawing;

	using SpellCaster3.Core;

	/// <summary>
	/// This class is an implementation of a Command where the Receiver is 
	/// a ButtonMacro
	/// </summary>
	class ChangeLocationButtonMacroCommand : ICommand
	{
		private ButtonMacro _Receiver;
		private HomeForm _Form;

		private Drawing.Point _LastLocation;
		private Drawing.Point _NewLocation;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="form">Form where the button is in</param>
		/// <param name="receiver">The ButtonMacro.</param>
		/// <param name="newLocation">New Location.</param>
		/// <param name="lastLocation">Last Location.</param>
		public ChangeLocationButtonMacroCommand(HomeForm form, ButtonMacro receiver, Drawing.Point lastLocation, Drawing.Point newLocation) {
			// Both points are kept so Execute and UnExecute can be repeated in any order, as undo
			// and redo require.
			_Receiver = receiver;

			_LastLocation = lastLocation;
			_NewLocation = newLocation;

			_Form = form;
		}

		#region ICommand Members

		/// <summary>
		/// Get The receiver of this command
		/// </summary>
		public object Receiver {
			get { return _Receiver; }
		}

		/// <summary>
		/// Sets the Location of Button Macro to NewLocation
		/// </summary>
		public void Execute() {
			// The model position and the on-screen icon are set together so they stay in step; the
			// receiver must have an entry in the form's Icons.
			_Receiver.Position = _NewLocation;

			_Form.Icons[_Receiver].Location = _NewLocation;
		}

		/// <summary>
		/// Sets the Location of Button Macro to LastLocation
		/// </summary>
		public void UnExecute() {
			// Restores the position captured at construction, whatever Execute set.
			_Receiver.Position = _LastLocation;

			_Form.Icons[_Receiver].Location = _LastLocation;
		}
		#endregion
	}
}
