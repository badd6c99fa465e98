using System.ComponentModel;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// Base of the view models: a property setter calls OnPropertyChanged with the property's name so
    /// that the bindings of the views read it again. The program's VIEWMODELS.VIEWMODEL.ViewModel (003)
    /// derives from it.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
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
