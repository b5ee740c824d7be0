using System.Windows.Input;

namespace BasicMvvm.Dialogs
{
	/// <summary>
	/// A view-model which defines the behavior of an input box.
	/// </summary>
	public sealed class InputBoxViewModel : DialogViewModel
	{
		private string _displayText;
		private string _inputText;

		/// <summary>
		/// Gets the text to display in the input box.
		/// </summary>
		public string DisplayText
		{
			get
			{
				return _displayText;
			}
			private set
			{
				SetProperty( ref _displayText, value, nameof(DisplayText) );
			}
		}

		/// <summary>
		/// Gets or the sets input text entered into the input box.
		/// </summary>
		public string InputText
		{
			get
			{
				return _inputText;
			}
			set
			{
				SetProperty( ref _inputText, value, nameof(InputText) );
			}
		}

		/// <summary>
		/// Gets the ok button.
		/// </summary>
		public DialogButton OkButton
		{
			get
			{
				return DialogButton.Ok;
			}
		}

		/// <summary>
		/// Gets the cancel button.
		/// </summary>
		public DialogButton CancelButton
		{
			get
			{
				return DialogButton.Cancel;
			}
		}

		/// <summary>
		/// Creates a new instance of <see cref="InputBoxViewModel"/>.
		/// </summary>
		/// <param name="displayText">The text to be displayed in the input box.</param>
		public InputBoxViewModel( string displayText )
		{
			DisplayText = displayText;
		}

		/// <summary>
		/// Gets the ok command.
		/// </summary>
		public ICommand OkCommand
		{
			get
			{
				var command = new RelayCommand( _ => FireRequestClose( true )
					, _ => string.IsNullOrWhiteSpace( InputText ) == false );
				// Re-evaluates the enable condition whenever InputText raises a change, so the Ok
				// button tracks typing.
				command.BindConditionToProperty( this, o => o.InputText );
				return command;
			}
		}

		/// <summary>
		/// Gets the cancel command.
		/// </summary>
		public ICommand CancelCommand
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
				// Input boxes always show an empty title; the prompt is carried by DisplayText
				// instead.
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this dialog shows in the taskbar.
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
