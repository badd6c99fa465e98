using System.ComponentModel;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// Base of the program's view models: a property setter calls OnPropertyChanged with the
    /// property's name so that the bindings of the views read it again.
    /// </summary>
    public class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string strPropertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(strPropertyName));
            }
        }
    }
}
