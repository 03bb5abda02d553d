using PELBEDEX.DFR.ViewModels;
using System.Windows;

namespace PELBEDEX.DFR.Views
{
    /// <summary>
    /// Switches the RFA browser between the catalogue and a testing link.
    /// </summary>
    public partial class SwitchModeView : Window
    {
        public SwitchModeView()
        {
            InitializeComponent();
            DataContext = new SwitchModeViewModel(this);
        }
    }
}
