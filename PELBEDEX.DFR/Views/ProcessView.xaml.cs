using System.Windows;

namespace PELBEDEX.DFR.Views
{
    /// <summary>
    /// Shows a download's progress in mBar.
    /// </summary>
    public partial class ProcessView : Window
    {
        public ProcessView()
        {
            InitializeComponent();
        }
    }
}
