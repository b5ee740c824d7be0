using System;
using System.ComponentModel;

namespace BasicMvvm.Dialogs
{
	/// <summary>
	/// The basic view-model which provides dialog functionality.
	/// </summary>
	public abstract class DialogViewModel : ObservableObject
	{
		/// <summary>
		/// Occurs when a dialog needs to be closed and the result should be sent to the dialog service.
		/// </summary>
		public event EventHandler< DialogResultEventArgs > RequestClose;

		/// <summary>
		/// Gets the title of the dialog window.
		/// </summary>
		public abstract string Title { get; }

		/// <summary>
		/// Gets an object that represents a resource to be used by <see cref="System.Windows.Window.Icon"/>.
		/// </summary>
		public virtual object Icon
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this dialog shows in the taskbar.
		/// </summary>
		public virtual bool ShowInTaskbar
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Fires the request close event.
		/// </summary>
		protected void FireRequestClose( bool result )
		{
			// Copying the delegate first means a handler removed on another thread between the
			// null check and the call cannot cause a null invocation.
			var temp = RequestClose;
			if ( temp != null )
			{
				// With no subscribers the request is silently dropped and the dialog stays open.
				temp( this, new DialogResultEventArgs( result ) );
			}
		}

		/// <summary>
		/// Invoked after the view is closed but before the result is used. Allows implementers to cancel the result.
		/// </summary>
		public virtual void BaseWindowClosing( object sender, CancelEventArgs e )
		{
		}
	}
}
