/*
 * Edits testing mode and the testing link in a dialog. The constructor copies Settings into
 * IsTesting, IsDefault and TestLink. COk writes TestLink and IsTesting back and accepts the
 * dialog, and CCancel closes it without writing.
 */
using PELBEDEX.DFR.Views;
using System.Windows.Input;

namespace PELBEDEX.DFR.ViewModels
{
    public class SwitchModeViewModel : BaseViewModel
    {
        private SwitchModeView _view;

        public SwitchModeViewModel(SwitchModeView view)
        {
            _view = view;

            // IsDefault starts as the opposite of IsTesting.
            if (Settings.IsTestingMode)
            {
                IsTesting = true;
                IsDefault = false;
            }
            else
            { 
                IsTesting= false;
                IsDefault = true;
            }

            TestLink = Settings.TestingLink;


            ICOk = new RelayCommand(() => { COk(); });

            ICCancel = new RelayCommand(() => { CCancel(); });
        }

        public bool IsTesting { get; set; }
        public bool IsDefault {  get; set; }

        public string TestLink { get; set; }

        public ICommand ICOk { get; set; }

        public ICommand ICCancel { get; set; }

        private void COk()
        {
            // Only TestLink and IsTesting are saved; IsDefault is not written back.
            Settings.TestingLink = TestLink;

            Settings.IsTestingMode = IsTesting;

            // Lets the caller of ShowDialog tell an accepted change from a cancel, which leaves
            // DialogResult unset.
            this._view.DialogResult = true;

            this._view.Close();
        }

        private void CCancel()
        {
            this._view.Close();
        }

    }

}
