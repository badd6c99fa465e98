using System.Windows;
using System.Windows.Input;
using RECentral;

namespace VIEW.PAGE
{
    public partial class CCapturePage
    {
        /// <summary>
        /// The page's start: the counterpart of OnPageUnLoaded.
        /// </summary>
        private void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            if (true == CRecMain.Singleton.DisplayChangeEvent)
                return;

            InfoTracker.CAVerDebug.Log("+");
            this.DataContext = ViewModel;

            InitUIBinding();
            RegCtrlerEvent();
            RegAPEvent();
            InitLiveEditingComponent();
            InitTimeShiftComponent();

            OpenedootDevice();
            CRecMain.Singleton.LoadForCapturePage();

            bAlreadyLoad = true;
            InfoTracker.CAVerDebug.Log("-");
        }

        /// <summary>
        /// The functional buttons of the page send ViewModel.ButtonClickCommand with a RECentral.UI_CMD.
        /// </summary>
        private void OnButtonClickCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (null == e || null == e.Parameter)
                return;

            long Cmd = (long)e.Parameter;
            switch ((UI_CMD)Cmd)
            {
                case UI_CMD.RECORD:
                    CRecMain.Singleton.SetApCommand(AP_CMD.START_RECORD);
                    break;
                case UI_CMD.SNAPSHOT:
                    CRecMain.Singleton.SetApCommand(AP_CMD.START_SNAPSHOT);
                    break;
                case UI_CMD.STANDARD_MODE:
                    CRecMain.Singleton.SetFullScreen(false);
                    break;
                case UI_CMD.FULLSCREEN_MODE:
                    CRecMain.Singleton.SetFullScreen(true);
                    break;
                case UI_CMD.LIVE_PSP:
                    CRecMain.Singleton.SetApCommand(AP_CMD.GO_LIVE);
                    break;
                case UI_CMD.BACKTIME_PSP:
                    CRecMain.Singleton.SetApCommand(AP_CMD.BACK_TIME);
                    break;
                case UI_CMD.LIVE_EDIT_CUT:
                    CRecMain.Singleton.SetApCommand(AP_CMD.LIVE_EDIT_THUMB_CUT);
                    break;
                case UI_CMD.LIVE_EDIT_EXPORT:
                    CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORT_FILE);
                    break;
                case UI_CMD.LIVE_EDIT_EXPORT_STOP:
                    CRecMain.Singleton.vmLiveEditExportProgressBar.StopExport();
                    break;
                case UI_CMD.WEB_LINK:
                    OpenWebBrowser();
                    break;
                case UI_CMD.STREAM_ON_OFF:
                    ChangeStreamState();
                    break;
                default:
                    break;
            }
        }
    }
}
