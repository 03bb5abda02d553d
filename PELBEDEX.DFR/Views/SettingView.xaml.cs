using PELBEDEX.DFR.ViewModels;
using System.Windows;

namespace PELBEDEX.DFR.Views
{
    /// <summary>
    /// The settings dialog; Ctrl+A opens the mode switch and Ctrl+I the language import.
    /// </summary>
    public partial class SettingView : Window
    {
        public SettingView()
        {
            InitializeComponent();
            DataContext = new SettingsViewModel(this);
        }
    }
}
