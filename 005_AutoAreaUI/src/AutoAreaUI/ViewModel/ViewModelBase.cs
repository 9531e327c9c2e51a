using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace AutoAreaUI.ViewModel
{
    /// <summary>
    /// Base for view models: raises PropertyChanged and gives subclasses a disposal hook through
    /// OnDispose.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        
        protected ViewModelBase()
        {
        }

        #region DisplayName

        /// <summary>
        /// Returns the user-friendly name of this object.
        /// Child classes can set this property to a new value,
        /// or override it to determine the value on-demand.
        /// </summary>
        public virtual string DisplayName { get; protected set; }

        #endregion // DisplayName

        #region Debugging Aides

        /// <summary>
        /// Warns the developer if this object does not have
        /// a public property with the specified name. This 
        /// method does not exist in a Release build.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        [Conditional("DEBUG")]
        public void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = global::AppResources.CryptoFactory.Xkqp1CKB3(4702) + propertyName;

                // A name that matches no public property throws only when a subclass overrides
                // this to return true; otherwise the check has no effect.
                if (this.ThrowOnInvalidPropertyName)
                    throw new Exception(msg);
                
            }
        }
        #endregion // Debugging Aides

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Private definition so no one can change this property to something else 
        /// </summary>
        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }
        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property that has a new value.</param>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // This call is compiled out of Release builds because VerifyPropertyName is
            // conditional on DEBUG, so the check costs nothing there.
            this.VerifyPropertyName(propertyName);

            // Copied to a local so a handler removed between the null check and the call cannot
            // cause a null reference.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Invoked when this object is being removed from the application
        /// and will be subject to garbage collection.
        /// </summary>
        public void Dispose()
        {
            // Dispose only calls OnDispose; subclasses put their clean-up there.
            this.OnDispose();            
        }

        /// <summary>
        /// Child classes can override this method to perform 
        /// clean-up logic, such as removing event handlers.
        /// </summary>
        protected virtual void OnDispose()
        {
        }
        #endregion // IDisposable Members

        
    }
}
