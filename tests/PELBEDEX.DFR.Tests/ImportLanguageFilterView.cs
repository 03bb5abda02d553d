// Stand-in for the import window, which needs WPF: the tests compile ImportLanguageFilterViewModel
// beside it, and the view model only closes it.
namespace PELBEDEX.DFR.Views
{
    /// <summary>
    /// Records that the view model closed it.
    /// </summary>
    public class ImportLanguageFilterView
    {
        public bool IsClosed { get; private set; }

        public void Close()
        {
            IsClosed = true;
        }
    }
}
