using System.Windows.Input;

namespace BasicMvvm.Dialogs
{
	/// <summary>
	/// A view-model which defines the behavior of a dialog box.
	/// </summary>
	public sealed class DialogBoxViewModel : DialogViewModel
	{
		private string _title;

		/// <summary>
		/// Gets the dialog text.
		/// </summary>
		public string Text { get; private set; }

		/// <summary>
		/// Gets the dialog's positive button.
		/// </summary>
		public DialogButton PositiveButton { get; private set; }

		/// <summary>
		/// Gets the dialog's negative button.
		/// </summary>
		public DialogButton NegativeButton { get; private set; }

		/// <summary>
		/// Whether to show the dialog's negative button.
		/// </summary>
		public bool ShowNegativeButton { get; private set; }

		/// <summary>
		/// Creates a new instance of <see cref="DialogBoxViewModel"/>.
		/// </summary>
		/// <param name="title">The title of the dialog window.</param>
		/// <param name="text">The text to display in the dialog window.</param>
		/// <param name="buttons">The buttons to display in the dialog window.</param>
		public DialogBoxViewModel( string title, string text, AvailableDialogButtons buttons )
		{
			_title = title;
			Text = text;
			// Any value other than YesNo, including Ok and OkCancel, gets the Ok/Cancel pair.
			if ( buttons == AvailableDialogButtons.YesNo )
			{
				PositiveButton = DialogButton.Yes;
				NegativeButton = DialogButton.No;
			}
			else
			{
				PositiveButton = DialogButton.Ok;
				NegativeButton = DialogButton.Cancel;
			}

			// Only Ok hides the negative button; YesNo and OkCancel both show it.
			ShowNegativeButton = buttons != AvailableDialogButtons.Ok;
		}

		/// <summary>
		/// Gets the positive command.
		/// </summary>
		public ICommand PositiveCommand
		{
			get
			{
				// A new command is built on every read, so a binding that reads the property twice
				// holds two distinct instances.
				return new RelayCommand( _ => FireRequestClose( true ) );
			}
		}

		/// <summary>
		/// Gets the negative command.
		/// </summary>
		public ICommand NegativeCommand
		{
			get
			{
				return new RelayCommand( _ => FireRequestClose( false ) );
			}
		}

		/// <summary>
		/// Gets the title of the dialog window.
		/// </summary>
		public override string Title
		{
			get
			{
				return _title;
			}
		}

		/// <summary>
		/// Whether this dialog shows in the taskbar.
		/// </summary>
		public override bool ShowInTaskbar
		{
			get
			{
				return false;
			}
		}
	}
}
