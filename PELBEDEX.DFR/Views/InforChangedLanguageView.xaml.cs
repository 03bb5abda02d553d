using PELBEDEX.DFR.ViewModels;
using System.Windows;

namespace PELBEDEX.DFR.Views
{
    /// <summary>
    /// Tells the user that the imported language applies once Revit is opened again.
    /// </summary>
    public partial class InforChangedLanguageView : Window
    {
        public InforChangedLanguageView()
        {
            InitializeComponent();
            DataContext = new InforChangedLanguageViewModel(this);
        }
    }
}
