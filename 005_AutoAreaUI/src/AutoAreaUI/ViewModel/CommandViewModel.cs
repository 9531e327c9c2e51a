/*
 * View model that exposes one command, which only the class itself can set.
 */
using System.Windows.Input;

namespace AutoAreaUI.ViewModel
{
    public class CommandViewModel : ViewModelBase
    {
        public ICommand Command { get; private set; }
    }
}
