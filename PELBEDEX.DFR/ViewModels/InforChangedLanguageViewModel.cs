/*
 * View model for a notice window that shows a message converted to the application's current
 * language and closes its view when the OK command runs.
 */
using PELBEDEX.DFR.Views;
using System;
using System.Windows.Input;

namespace PELBEDEX.DFR.ViewModels
{
    public class InforChangedLanguageViewModel : BaseViewModel
    {
        /// <summary>
        /// Held so the OK command can close the same window that was passed to the constructor.
        /// </summary>
        private InforChangedLanguageView _view;

        public InforChangedLanguageViewModel(InforChangedLanguageView view)
        {
            _view = view;

            OkCommand = new RelayCommand(() => COk());
            // Replaces the English default text with its conversion for the language selected when
            // the window opens.
            InfoContentText = Utility.ConvertToSelectedLang("This change will take affect the next time Revit is opened", DFRApplication.thisApp.CurrentLanguage);
        }

        #region Command

        private ICommand _okCommand;

        public ICommand OkCommand
        {
            get => _okCommand;

            set
            {
                // Returning early on an equal command avoids a needless change notification.
                if (Equals(_okCommand, value))
                    return;

                _okCommand = value;
                OnPropertyChanged(nameof(OkCommand));
            }
        }

        #endregion Command

        #region Binding

        /// <summary>
        /// Kept only until the constructor assigns the converted text.
        /// </summary>
        private string _infoContentText = "This change will take affect the next time Revit is opened";

        public string InfoContentText
        {
            get => _infoContentText;
            set
            {
                // The comparison is ordinal, so text that differs only in letter case still counts
                // as a change and notifies.
                if (string.Equals(_infoContentText, value, StringComparison.Ordinal))
                    return;

                _infoContentText = value;
                OnPropertyChanged(nameof(InfoContentText));
            }
        }

        #endregion Binding

        #region General Methods

        private void COk()
        {
            _view.Close();
        }

        #endregion General Methods
    }
}
