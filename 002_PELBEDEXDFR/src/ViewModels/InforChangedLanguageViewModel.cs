using PELBEDEX.DFR.Views;
using System.Windows;
using System.Windows.Input;

namespace PELBEDEX.DFR.ViewModels
{
    /// <summary>
    /// Tells the user that a language change applies only after Revit restarts.
    /// </summary>
    public class InforChangedLanguageViewModel : BaseViewModel
    {
        private InforChangedLanguageView _view;
        public InforChangedLanguageViewModel(InforChangedLanguageView view)
        {
            _view = view;
            ICOk = new RelayCommand(() => { COk(); });

            // Replaces the English default with the current language's text; the default remains
            // the lookup key.
            InfoContentText = Utility.ConvertToSelectedLang("This change will take affect the next time Revit is opened", DFRApplication.thisApp.CurrentLanguage);
        }

        public ICommand ICOk { get; set; }

        public string InfoContentText { get; set; } = "This change will take affect the next time Revit is opened";

        private void COk()
        {
            _view.Close();
        }
    }
}
