using System;

namespace BasicMvvm.Dialogs
{
	/// <summary>
	/// Defines event arguments for the DialogViewModel.RequestClose event.
	/// </summary>
	public sealed class DialogResultEventArgs : EventArgs
	{
		/// <summary>
		/// Gets whether the dialog box is closed with a DialogResult of true.
		/// </summary>
		public bool DialogResult { get; private set; }

		/// <summary>
		/// Creates a new instance of <see cref="DialogResultEventArgs"/>.
		/// </summary>
		/// <param name="dialogResult">The dialog result</param>
		public DialogResultEventArgs( bool dialogResult )
		{
			DialogResult = dialogResult;
		}
	}
}
