namespace SyvoDor.Widget
{
    /// <summary>
    /// Interface to all view models that are to be displayed in the MainWindow.
    /// </summary>
    public interface IPageViewModel
    {
        string Name
        {
            get;
        }

        /// <summary>
        /// The settings model sets this to true on exactly one page and false on all the others.
        /// </summary>
        bool SelectedConversionType { get; set; }
    }
}
