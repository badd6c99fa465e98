using VIEWMODELS.VIEWMODEL;

namespace VIEWMODELS.MANAGER
{
    /// <summary>
    /// Holds the view models that windows share with the program (CRecMain.GetViewModelManager()):
    /// the top layer, the pick-up window and the progress bar window.
    /// </summary>
    public class CViewModelManager
    {
        public static readonly CViewModelManager Signleton = new CViewModelManager();

        internal TopLayerViewModel vmTopLayer = new TopLayerViewModel();
        public PickUpWindowViewModel vmPickUpWindow = new PickUpWindowViewModel();
        public ProgressBarWindowViewModel vmProgressBarWindow = new ProgressBarWindowViewModel();
    }
}
