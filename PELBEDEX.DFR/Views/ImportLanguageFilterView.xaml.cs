using PELBEDEX.DFR.ViewModels;
using System.Windows;

namespace PELBEDEX.DFR.Views
{
    /// <summary>
    /// Imports the language and location tables from a workbook, or exports them to one.
    /// </summary>
    public partial class ImportLanguageFilterView : Window
    {
        public ImportLanguageFilterView()
        {
            InitializeComponent();
            DataContext = new ImportLanguageFilterViewModel(this);
        }
    }
}
