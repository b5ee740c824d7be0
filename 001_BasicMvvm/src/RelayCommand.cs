using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;


namespace BasicMvvm
{
    /// <summary>
    /// Relays a command to another object.
    /// </summary>
    public sealed class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;


        /// <summary>
        /// Initializes a new RelayCommand instance.
        /// </summary>
        /// <param name="execute">Method invoked when the command is fired.</param>
        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Initializes a new RelayCommand instance.
        /// </summary>
        /// <param name="execute">Method invoked when the command is fired.</param>
        /// <param name="canExecute">Method invoked returning a value indicating whether the command has changed CanExecute.</param>
        /// <exception cref="System.ArgumentNullException"><c>execute</c> is null.</exception>
        public RelayCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            _execute = execute;
            _canExecute = canExecute;

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Sets up a binding between a property on a source object exposed through an expression to
        /// the CanExecute call, so a change to the property will trigger the command's CanExecute evaluation.
        /// </summary>
        /// <typeparam name="TSource">Source object type.</typeparam>
        /// <typeparam name="TProp">Type of property on the source object.</typeparam>
        /// <param name="source">Source object to bind to.</param>
        /// <param name="propertyGet">Lambda expression specifying the get method for the property being bound.</param>
        /// <remarks>Binds to the INotifyPropertyChanged.PropertyChanged event.</remarks>
        public void BindConditionToProperty<TSource, TProp>(TSource source, Expression<Func<TSource, TProp>> propertyGet)
            where TSource : System.ComponentModel.INotifyPropertyChanged
        {
            // Every binding, whatever its source or property, goes to the same
            // PropertyChangedHandler.
            PropertyChangedEventManager.AddHandler(source, PropertyChangedHandler, propertyGet);
        }

        /// <summary>
        /// Sets up a binding between all static INotifyPropertyChanged properties on a type and the CanExecute call, so a
        /// change to the property of the invoked instance of the type will trigger the command's CanExecute evaluation.
        /// </summary>
        /// <param name="sourceType">Type containing INotifyPropertyChanged static properties.</param>
        /// <remarks>Binds to the INotifyPropertyChanged.StaticPropertyChanged event.</remarks>
        public void BindConditionToProperty(Type sourceType)
        {
            // The event is named by a string here, so renaming it on the source type is not caught
            // at compile time.
            StaticWeakEventManager<PropertyChangedEventArgs>.AddHandler(sourceType, "StaticPropertyChanged", PropertyChangedHandler);
        }

        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // Sender and arguments are ignored, so any reported change re-raises
            // CanExecuteChanged. The raise is handed to the IUIService from Locator rather than
            // made directly in this handler, so one must be resolvable whenever a change arrives.
            Locator.Get<IUIService>().Execute(RaiseCanExecuteChanged);
        }

        /// <summary>
        /// Invokes the CanExecute method to determine if the method can be executed.
        /// </summary>
        /// <param name="parameter">Sets the method's parameter.</param>
        /// <returns>A value indicating if the method can be executed.</returns>
        public bool CanExecute(object parameter)
        {
            // A null predicate means the command can always run. The parameter is passed through
            // unchanged.
            return (_canExecute == null) || _canExecute(parameter);
        }

        /// <summary>
        /// Fired when CanExecute state changes for the command.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Invokes the CanExecuteChanged event to notify that CanExecute has changed.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // With no subscribers this does nothing.
            if (this.CanExecuteChanged != null)
            {
                this.CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Invokes the _execute Method.
        /// </summary>
        /// <param name="parameter">Sets the method's parameter.</param>
        public void Execute(object parameter)
        {
            // CanExecute is not consulted here; the action runs whenever Execute is called.
            _execute(parameter);
        }
    }
}
