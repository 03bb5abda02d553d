using System.ComponentModel;

namespace PELBEDEX.DFR.ViewModels
{
    /// <summary>
    /// Base of every view model: raises PropertyChanged for the bound properties. The woven
    /// auto-properties call OnPropertyChanged as well.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
