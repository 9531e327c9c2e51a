using System.ComponentModel;

namespace AutoAreaUI.Common
{
    /// <summary>
    /// Base of the data items the views bind to: raises PropertyChanged.
    /// </summary>
    public abstract class Notifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
