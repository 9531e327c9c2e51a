/*
 * Base for dialog view models: it holds the hosting form and a DialogResult that raises a change
 * notification only when its value changes.
 */
using AutoAreaUI.View;
using System.Windows;
using System.Windows.Forms;

namespace AutoAreaUI.ViewModel
{
    public abstract class ViewModelBaseDialog : ViewModelBase
    {
        internal HostForm hostForm;
        DialogResult _DialogResult;
        public DialogResult DialogResult
        {
            get { return _DialogResult; }
            set
            {
                // Skipping equal values avoids redundant notifications to bound listeners.
                if (_DialogResult != value)
                {
                    _DialogResult = value;
                    OnPropertyChanged(global::AppResources.CryptoFactory.Xkqp1CKB3(4752));
                }
            }
        }
        
        protected ViewModelBaseDialog()
        {
        }
    }
}
