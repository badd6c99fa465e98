/*
 * Bridges upload-task callbacks to the UI and keeps the full-screen display mode in the registry.
 * OnTaskListStatus first looks up the file's database record and stops there if none comes back,
 * showing a warning only when the upload failed because the file already exists. With a record, it
 * adds a task to the upload view model or updates its state. A finished upload sets that
 * platform's bit in the record's SharedPlatform, saves the record and raises OnUpdateFileInfo. A
 * connection failure puts a network tip on the status bar instead.
 */
using MgrControllayer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VIEWMODELS.VIEWMODEL;
using System;
using System.Resources;
using System.Windows.Controls;
using System.Windows.Threading;
using Application = System.Windows.Application;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using TASK_LIST_EVENT = MgrControllayer.SharedSDKParam.TASK_LIST_EVENT;
using GARVIDEX_SHARED_WEB = MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB;
using FILE_UPLOAD_STATE = MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE;
using GARVIDEX_FILE_UPLOAD_ERROR = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR;

namespace RECentral
{
    #region CRecMain

    internal sealed partial class CRecMain
    {
        /// <summary>
        /// Stored in the registry as the text "EXTEND" or "RATIO". Any read error counts as false,
        /// and write errors are swallowed, so the setting never throws.
        /// </summary>
        public bool bIsExtendFullScreen
        {
            get
            {
                try
                {
                    string extendMode = REGISTRY.CRegistryConfig.Singleton.Read<string>(REGISTRY.REG_CONFIG.FULL_SCREEN_MODE);
                    // Only an exact "EXTEND" gives true; any other stored value, such as "RATIO",
                    // reads as ratio mode.
                    return extendMode == "EXTEND" ? true : false;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    REGISTRY.CRegistryConfig.Singleton.Write(REGISTRY.REG_CONFIG.FULL_SCREEN_MODE, value ? "EXTEND" : "RATIO");
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// emError defaults to the cancel code, so callers that leave it out are treated as
        /// cancelled, not as exists or connect failures.
        /// </summary>
        public void OnTaskListStatus(TASK_LIST_EVENT _event, GARVIDEX_SHARED_WEB _platform, string _filename, FILE_UPLOAD_STATE _nState, GARVIDEX_FILE_UPLOAD_ERROR emError = GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_FILE_UPLOAD_CANCEL)
        {
            object _mediaInfo = null;
            // The lookup must succeed and return a non-null object. Later code casts this object
            // to DbFile for the file size and for the SharedPlatform flags.
            if (!CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_FILE, ref _mediaInfo, _filename) || _mediaInfo == null)
            {
                if (_nState == FILE_UPLOAD_STATE.UPLOADFAIL && emError == GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_FILE_EXIST)
                {
                    // Dialog work is sent through InvokeIfNecessary, so a callback from another
                    // thread still builds the window on the UI side.
                    Singleton.InvokeIfNecessary(true, () =>
                    {
                        var MSG = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.WARNING);
                        MSG.SetTitle(Application.Current.TryFindResource("LAB_UPLOAD_FAILURE") as string);
                        MSG.SetMessageContent(Application.Current.TryFindResource("LAB_FILEEXIST_FAILURE") as string, "");
                        MSG.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, Application.Current.TryFindResource("LAB_OK") as string, "", "");
                        MSG.Owner = Application.Current.MainWindow;
                        MSG.ShowDialogEx();
                    });
                }
                return;
            }

            // Only add and state-change events are handled; any other event value falls through
            // and does nothing.
            switch (_event)
            {
                case TASK_LIST_EVENT.TASK_LIST_ADD:
                    vmFileUploadManagment.AddUploadTask(_platform, _filename, (_mediaInfo as DorteRo.Database.DbFile).FileSize, _nState, emError);
                    break;
                case TASK_LIST_EVENT.TASK_STATE_CHANGE:
                    vmFileUploadManagment.UpdateUploadTaskState(_platform, _filename, _nState, emError);
                    if (_nState == FILE_UPLOAD_STATE.FINISHUPLOAD)
                    {
                        // SharedPlatform is a bit mask: Facebook sets 1, YouTube 2, Twitter 4.
                        // With Facebook already shared (1), a finished YouTube upload makes it 3.
                        // Flags already set stay set.
                        switch (_platform)
                        {
                            case GARVIDEX_SHARED_WEB.FACEBOOK:
                                (_mediaInfo as DorteRo.Database.DbFile).SharedPlatform |= 1;      break;
                            case GARVIDEX_SHARED_WEB.YOUTUBE:
                                (_mediaInfo as DorteRo.Database.DbFile).SharedPlatform |= 2;       break;
                            case GARVIDEX_SHARED_WEB.TWITTER:
                                (_mediaInfo as DorteRo.Database.DbFile).SharedPlatform |= 4;          break;
                            // An unknown platform returns here, so the network flag, auth status,
                            // database save and event below are all skipped for it.
                            default:                                                                                                                                                                                        return;
                        }

                        m_vmFileUploadManagment.NetworkError = false;
                        UpdateAuthStatus(_platform, true);
                        // The updated flags are written back to the database before
                        // OnUpdateFileInfo fires, so listeners that reload the file can see the
                        // new bit.
                        CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_UPDATE_DBFILE, _mediaInfo as DorteRo.Database.DbFile);

                        if (OnUpdateFileInfo != null)
                        {
                            OnUpdateFileInfo(_filename);
                        }
                    }
                    else if (_nState == FILE_UPLOAD_STATE.UPLOADFAIL && emError == GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_CONNECT_FAIL)
                    {
                        // Only a failed upload with the connect-fail code gets this tip; other
                        // failure codes update the task state and nothing more.
                        Singleton.InvokeIfNecessary(true, () => { UpdateDeviceStatusBarTips(2, Application.Current.TryFindResource("MSG_NETWORK_PLEASE_CHECK_NETWORK_CONNECTION") as string); });
                    }
                    break;
            }
        }
    }
    #endregion CRecMain
}
