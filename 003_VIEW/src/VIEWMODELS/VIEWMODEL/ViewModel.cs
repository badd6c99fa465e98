namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// Base of the program's view models: a property setter calls OnPropertyChanged with the
    /// property's name so that the bindings of the views read it again. The same contract as
    /// TelreNor's BaseViewModel (007), which holds it; the program's view models name it ViewModel.
    /// </summary>
    public class ViewModel : BaseViewModel
    {
    }
}
