/*
 * Holds a routed command that the full-screen bar's buttons invoke; this view model adds no other
 * state or logic.
 */
using System.Windows.Input;
using Controllayer;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using VIEWMODELS.VIEWMODEL;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    class FullScreenBarViewModel : ViewModel
    {
        #region Command
        public RoutedCommand ButtonClickCommand { get; set; }
        #endregion
    }
}
