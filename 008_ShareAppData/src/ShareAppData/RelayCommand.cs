/*
 * Turns two delegates into a WPF ICommand. Execute passes its parameter to the stored action.
 * CanExecute asks the optional predicate, or returns true when there is none. CanExecuteChanged
 * handlers are handed to CommandManager.RequerySuggested, so WPF decides when to re-query and the
 * command never raises the event itself.
 */
using System;
using System.Windows.Input;

namespace ShareAppData {
    /// <summary>
    /// A command whose sole purpose is to relay its functionality to other
    /// objects by invoking delegates. The default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    [System.ComponentModel.LicenseProviderAttribute(typeof(Licensing.LicenseKeyProvider))]
    public class RelayCommand : ICommand
    {
        #region Fields

        /// <summary>
        /// Set only in the constructor and required there, so it is never null afterwards; the
        /// predicate may be null.
        /// </summary>
        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;

        #endregion // Fields

        #region Constructors
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RelayCommand(Action<object> execute) : this(execute, null) {
            ComponentInitializer.Initialize();
        }

        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RelayCommand(Action<object> execute, Predicate<object> canExecute) {
            ComponentInitializer.Initialize();
            // The check runs before either field is assigned, so no instance can exist without an
            // action.
            if(execute == null)
                throw new ArgumentNullException(CryptoUtilities.DecryptString(562));

            _execute = execute;
            _canExecute = canExecute;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static RelayCommand() {
            // Runs once, before first use of the type; if validation throws, the type fails to
            // initialize.
            System.ComponentModel.LicenseManager.Validate(typeof(RelayCommand));
        }
        #endregion // Constructors

        #region ICommand Members

        [System.Diagnostics.DebuggerStepThrough()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CanExecute(object parameter) {
            // With no predicate, CanExecute(anything) returns true, so a bound control stays
            // enabled.
            return _canExecute == null ? true : _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add {
                // WPF raises RequerySuggested itself, for example after input or focus changes;
                // CommandManager.InvalidateRequerySuggested forces a re-query.
                CommandManager.RequerySuggested += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove {
                CommandManager.RequerySuggested -= value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Execute(object parameter) {
            // CanExecute is not checked here; WPF command sources call it before Execute.
            _execute(parameter);
        }
        #endregion // ICommand Members
    }
}
