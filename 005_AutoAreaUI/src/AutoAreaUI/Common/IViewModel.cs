namespace AutoAreaUI.Common
{
    /// <summary>
    /// Marks a dialog's view model.
    /// </summary>
    public interface IViewModel
    {
    }
}
