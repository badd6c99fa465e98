/*
 * Presents one audio device entry to the UI by wrapping a MODEL.CAudioItemCtrlModel. Most
 * properties forward to the model and notify their own name, or the name of a derived property,
 * when they change. A level meter runs from a thread-pool Timer that fires every 100 ms and posts
 * work to a CustomDispatcher; that work reads Model.GetAudioStrength and stores the result in
 * nStrength. SetAudioInTimer starts or restarts the meter, DestroyTimer stops it and shuts the
 * dispatcher down, and Dispose calls both before disposing the model.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;

using VIEWMODELS.VMPARAMETER;
using VIEWMODELS.VIEWMODEL;


namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// Besides change notification, the class owns the timer and dispatcher pair, so instances are
    /// expected to be disposed when the device entry is removed.
    /// </summary>
    public class CAudioItemCtrlViewModel : ViewModel, IDisposable
    {

        private MODEL.CAudioItemCtrlModel m_Model = null;
        public MODEL.CAudioItemCtrlModel Model
        {
            get
            {
                // Lazily creates a default model. The first constructor can leave m_Model null, so
                // this keeps every property usable and means this getter never returns null.
                if (m_Model == null)
                {
                    m_Model = new MODEL.CAudioItemCtrlModel();
                }
                return m_Model;
            }
        }

        public bool AllowExternalDeviceDelete = false;
        private Timer m_TimerAudioIn = null;
        private object m_lockAudioInTimer = new object();
        /// <summary>
        /// Created here without extra settings and not started, so the timer callback starts it on
        /// first use. The configured branch in SetAudioInTimer only runs after DestroyTimer has set
        /// this field to null.
        /// </summary>
        public RECentral.CustomDispatcher oCustomDispatcher = new RECentral.CustomDispatcher();

        public CAudioItemCtrlViewModel(string _strDisplayName, string _strDeviceName, bool _bIsExternal, bool _bIsIndividual, bool bAutoAdd = false)
        {
            // With an empty display or device name the constructor returns before creating the
            // model or starting the meter, and the Model getter later supplies a default model.
            if (string.IsNullOrEmpty(_strDisplayName) || string.IsNullOrEmpty(_strDeviceName))
                return;

            m_Model = new MODEL.CAudioItemCtrlModel(
                _strDisplayName,
                _strDeviceName,
                _bIsExternal,
                _bIsIndividual,
                bAutoAdd);

            // The meter starts at once. With a due time of 0, the first strength poll is queued
            // immediately.
            SetAudioInTimer(true);
        }

        public CAudioItemCtrlViewModel(MODEL.CAudioItemCtrlModel model)
        {
            m_Model = model;

            SetAudioInTimer(true);
        }

        public void Dispose()
        {
            // The order matters: SetAudioInTimer(false) reschedules the timer, then DestroyTimer
            // disposes it and shuts down the dispatcher. Because this goes through the Model
            // getter, a default model is created if none exists and is then disposed.
            SetAudioInTimer(false);
            DestroyTimer();

            if (Model != null)
            {
                Model.Dispose();
            }
        }

        #region property
        public bool bIsInitialized
        {
            get { return Model.bIsInitialized; }
        }

        public string strDisplayName
        {
            get { return Model.strDisplayName; }
        }

        /// <summary>
        /// Picks one of three texts. A default microphone shows the LAB_DEFAULT resource and the
        /// device name, so "Default" and "Mic A" give "Default - Mic A". An external device shows
        /// its raw name. Any other device shows the product name from CRecMain, unless the feature
        /// parser enables ShowCapsuleDeviceFriendlyName for this display name, in which case the
        /// raw name is used.
        /// </summary>
        public string strDeviceName
        {
            get
            {
                if (Model.bIsDefaultMicrophone)
                {
                    return string.Format("{0} - {1}",
                        Application.Current.TryFindResource("LAB_DEFAULT") as string,
                        Model.strDeviceName);
                }
                else if (Model.bIsExternal)
                {
                    return Model.strDeviceName;
                }
                else
                {
                    string strAudioDevice = RECentral.CRecMain.Singleton.GetProductName(Model.strDisplayName, Model.strDeviceName);
                    if (Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(strDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.ShowCapsuleDeviceFriendlyName) == true)
                    {
                        strAudioDevice = Model.strDeviceName;
                    }
                    return strAudioDevice;
                }
            }
        }

        /// <summary>
        /// strDeviceName is computed and has no setter, so a change to bIsDefaultMicrophone or to
        /// the model's name only reaches bindings when this method or UpdateViewModelName raises
        /// it.
        /// </summary>
        public void updateDeviceNameUI()
        {
            OnPropertyChanged("strDeviceName");
        }

        public bool bEnableAudioInputSelection
        {
            get { return Model.bEnableAudioInputSelection; }
            set
            {
                if (Model.bEnableAudioInputSelection == value)
                    return;

                Model.bEnableAudioInputSelection = value;
                OnPropertyChanged("bEnableAudioInputSelection");
            }
        }
        /// <summary>
        /// strAudioInput is used to keep AudioInput status from user's action.
        /// 
        /// strAudioInput and strCurAudioInput should always be the same except recording change them forcingly.
        /// 
        /// strAudioInput is the same value as audio_input registry recording in device and never change.
        /// strCurAudioInput can be changed forcingly for app demand.
        /// </summary>
        public string strAudioInput
        {
            get { return Model.strAudioInput; }
            set
            {
                if (Model.strAudioInput == value)
                    return;

                Model.strAudioInput = value;
                OnPropertyChanged("strAudioInput");
            }
        }
        /// <summary>
        /// strCurAudioInput is used to keep AudioInput for working.
        /// 
        /// Usually strAudioInput and strCurAudioInput should always be the same except recording is on.
        /// In this case, app will change the strCurAudioInput to record.
        /// 
        /// strAudioInput is the same value as audio_input registry recording in device and never change.
        /// strCurAudioInput can be changed forcingly for app demand and can keep device's audio input value.
        /// </summary>
        public string strCurAudioInput
        {
            get { return Model.strCurAudioInput; }
            set
            {
                if (Model.strCurAudioInput == value)
                    return;

                Model.strCurAudioInput = value;
                OnPropertyChanged("strCurAudioInput");
            }
        }

        public bool bIsDesktopAudio
        {
            get { return Model.bIsDesktopAudio; }
            set
            {
                if (Model.bIsDesktopAudio == value)
                    return;

                Model.bIsDesktopAudio = value;
                // Only bHasPreview is raised, because it is the negation of this flag and is what
                // bindings read.
                OnPropertyChanged("bHasPreview");
            }
        }

        public bool bHasPreview
        {
            get
            {
                return !Model.bIsDesktopAudio;
            }
        }

        public string strDescription
        {
            get { return Model.strDescription; }
            set
            {
                if (Model.strDescription == value)
                    return;

                Model.strDescription = value;
                OnPropertyChanged("strDescription");
            }
        }

        public void UpdateViewModelName(string strDeviceName)
        {
            Model.ForceSetDeviceName(strDeviceName);
            OnPropertyChanged("strDeviceName");
        }

        public bool bDeviceNotExist
        {
            get { return Model.bDeviceNotExist; }
            set
            {
                if (Model.bDeviceNotExist == value)
                    return;

                Model.bDeviceNotExist = value;
                OnPropertyChanged("bDeviceNotExist");
            }
        }

        public bool bDeviceIsOccupy
        {
            get { return Model.bDeviceIsOccupy; }
            set
            {
                if (Model.bDeviceIsOccupy == value)
                    return;

                Model.bDeviceIsOccupy = value;
                OnPropertyChanged("bDeviceIsOccupy");
            }
        }

        public bool bIsPressTalk
        {
            get { return Model.bIsPressTalk; }
            set
            {
                if (Model.bIsPressTalk == value)
                    return;

                Model.bIsPressTalk = value;
                OnPropertyChanged("bIsPressTalk");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<ComboBoxItemData> obcAudioInput
        {
            get
            {
                return Model.obcAudioInput;
            }
            set
            {
                Model.obcAudioInput = value;
                OnPropertyChanged("obcAudioInput");
            }
        }

        public ComboBoxItemData cbbxAudioInput
        {
            get
            {
                return Model.cbbxAudioInput;
            }
            // On a rejected selection the UI is first notified with the value the model now holds,
            // a message is shown, and then the previous item is set again through
            // InvokeIfNecessary and both properties are re-notified. bCanShowSettingBtn is raised
            // alongside so that the settings button re-reads CanShowSettingDialog.
            set
            {
                if (Model.cbbxAudioInput == value)
                    return;

                ComboBoxItemData orginal = Model.cbbxAudioInput;

                bool bSetSuccess = Model.SetcbbAudioInput(value);

                OnPropertyChanged("cbbxAudioInput");
                OnPropertyChanged("bCanShowSettingBtn");

                if (!bSetSuccess)
                {
                    RECentral.CRecMain.Singleton.ShowNotAcceptableAudioMessage();

                    RECentral.CRecMain.Singleton.InvokeIfNecessary(false, () =>
                    {
                        Model.SetcbbAudioInput(orginal);
                        OnPropertyChanged("cbbxAudioInput");
                        OnPropertyChanged("bCanShowSettingBtn");
                    });
                }
            }
        }

        /// <summary>
        /// Show setting button.
        /// </summary>    
        public bool bCanShowSettingBtn
        {
            get
            {
                return Model.CanShowSettingDialog();
            }
        }

        public bool bPreview
        {
            get { return Model.bPreview; }
            set
            {
                if (Model.bPreview == value)
                    return;

                Model.bPreview = value;
                OnPropertyChanged("bPreview");
            }
        }
        public bool bIsGroupPreviewOff
        {
            get { return Model.bIsGroupPreviewOff; }
            set
            {
                if (Model.bIsGroupPreviewOff == value)
                    return;

                // The model call comes after the flag is stored so that EnablePreview sees the new
                // group state. The setter then notifies bEnablePreview, which depends on this
                // flag.
                Model.bIsGroupPreviewOff = value;
                Model.EnablePreview();
                OnPropertyChanged("bEnablePreview");
            }
        }

        public bool bEnablePreview
        {
            get
            {
                // True only when both group flags are off and bRecord is true. For example,
                // bRecord true with bIsGroupRecordOff true gives false.
                return (bIsGroupPreviewOff == false &&
                    bIsGroupRecordOff == false &&
                    bRecord == true) ? true : false;
            }
        }

        public bool bRecord
        {
            get { return Model.bRecord; }
            set
            {
                if (Model.bRecord == value)
                    return;

                Model.bRecord = value;
                OnPropertyChanged("bRecord");
                OnPropertyChanged("bEnablePreview");
            }
        }

        public bool bIsGroupRecordOff
        {
            get { return Model.bIsGroupRecordOff; }
            set
            {
                if (Model.bIsGroupRecordOff == value)
                    return;

                // Both bEnableRecord and bEnablePreview are derived from this flag, so both are
                // raised after the model applies it through EnableRecord.
                Model.bIsGroupRecordOff = value;
                Model.EnableRecord();
                OnPropertyChanged("bEnableRecord");
                OnPropertyChanged("bEnablePreview");
            }
        }

        public bool bEnableRecord
        {
            get
            {
                return (Model.bIsGroupRecordOff == false) ? true : false;
            }
        }

        public bool bIsDtaRecord
        {
            get { return Model.bIsDtaRecord; }
            set
            {
                if (Model.bIsDtaRecord == value)
                    return;

                // This setter raises no notification; it only stores the flag and lets the model
                // re-evaluate recording.
                Model.bIsDtaRecord = value;
                Model.EnableRecord();
            }
        }


        /// <summary>
        /// mark this audio item is default microphone, this property is used when refresh deivce list. 
        /// when the item being power-out or power-in, we need to know which microphone device we shroud selected.
        /// </summary>
        public bool bIsDefaultMicrophone
        {
            get { return Model.bIsDefaultMicrophone; }
            set
            {
                if (Model.bIsDefaultMicrophone == value)
                    return;

                // No notification is raised, although strDeviceName depends on this flag.
                Model.bIsDefaultMicrophone = value;
            }
        }


        /// <summary>
        /// Volume range: [0-100]
        /// </summary>
        public int nVolume
        {
            get { return Model.nVolume; }
            set
            {
                if (Model.nVolume == value)
                    return;

                Model.nVolume = value;
                OnPropertyChanged("nVolume");
            }
        }

        public int nStrength
        {
            get { return Model.nStrength; }
            set
            {
                if (Model.nStrength == value)
                    return;

                Model.nStrength = value;
                OnPropertyChanged("nStrength");
            }
        }

        public int nLatency
        {
            get { return Model.nLatency; }
            set
            {
                // The equality check runs before clamping. The value is then limited to 0 to 1000:
                // 1250 becomes 1000 and -100 becomes 0. Only strLatency is raised, since that is
                // the bound text.
                if (Model.nLatency == value)
                    return;

                if (value < 0)
                {
                    value = 0;
                }
                else if (value > 1000)
                {
                    value = 1000;
                }

                Model.nLatency = value;
                OnPropertyChanged("strLatency");
            }
        }
        
        public string strLatency
        {
            get { return Convert.ToString(nLatency); }
            // Convert.ToInt32 returns 0 for null and throws FormatException or OverflowException
            // for text that is not a number or does not fit in an int. The result then goes
            // through the clamp in nLatency.
            set { nLatency = Convert.ToInt32(value); }
        }

        public bool bSaveMp3
        {
            get { return Model.bSaveMp3; }
            set
            {
                if (Model.bSaveMp3 == value)
                    return;

                Model.bSaveMp3 = value;
                OnPropertyChanged("bSaveMp3");
            }
        }

        public bool bIsExternal
        {
            get { return Model.bIsExternal; }
            set
            {
                if (Model.bIsExternal == value)
                    return;

                Model.bIsExternal = value;
                OnPropertyChanged("bIsExternal");
            }
        }

        public void SetCallbackVol(int nVol)
        {
            if (Model != null)
            {
                Model.SetCallbackVol(nVol);
            }
        }

        public void SaveAudioDeviceInfo()
        {
            Model.SaveAudioDeviceInfo();
        }

        public void ResetAudioMixerRegKey(string strNewKey)
        {
            Model.ResetRegMixerKey(strNewKey);
        }

        #endregion property

        /// <summary>
        /// Audio Source Leve Meter Timer
        /// Start , Enable Audio Check
        /// </summary>
        /// <param name="bFired"></param>
        public void SetAudioInTimer(bool bFired)
        {
            // Change(0, Infinite) queues one more immediate callback and cancels further periodic
            // ones. This pauses an existing timer before either returning or restarting it.
            if (m_TimerAudioIn != null)
                m_TimerAudioIn.Change(0, Timeout.Infinite);

            if (!bFired)
                return;

            // This branch only runs after DestroyTimer has cleared the field. It creates and
            // starts a dispatcher with its own name, sleep time and threshold values.
            if(oCustomDispatcher == null)
            {
                oCustomDispatcher = new RECentral.CustomDispatcher();
                oCustomDispatcher.strUserName = "AudioItem Dispatcher";
                oCustomDispatcher.nSleepTime = 50;
                oCustomDispatcher.nLessNumber = 20;
                oCustomDispatcher.Start();
            }


            if (m_TimerAudioIn == null)
            {
                // A due time of 0 and a period of 100 polls at once and then every 100 ms. An
                // existing timer is reused through Change instead of being recreated.
                m_TimerAudioIn = new Timer(TimerCallback_Check_SampleStrength, null, 0, 100);
            }
            else
            {
                m_TimerAudioIn.Change(0, 100);
            }
        }

        public void DestroyTimer()
        {
            // When no timer exists, the dispatcher is left alone, so a second call does nothing.
            // When a timer exists, the dispatcher's lifetime ends together with it.
            if (m_TimerAudioIn != null)
            {
                m_TimerAudioIn.Change(0, Timeout.Infinite);
                m_TimerAudioIn.Dispose();
                m_TimerAudioIn = null;
                oCustomDispatcher.Shutdown();
                oCustomDispatcher = null;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. It checks the dispatcher field first so that ticks queued
        /// after DestroyTimer return without posting, and it restarts a dispatcher that has
        /// stopped.
        /// </summary>
        public void TimerCallback_Check_SampleStrength(object State)
        {
            try
            {
                if (oCustomDispatcher == null)
                    return;

                if (oCustomDispatcher.bisRun == false)
                    oCustomDispatcher.Start();

                // The strength is read on the dispatcher, not the timer thread. It falls back to 0
                // if no model is present and is written through nStrength so that the change
                // notifies. Exceptions are caught and logged here, because the task runs later,
                // outside the outer try.
                oCustomDispatcher.PostTask(() =>
                {
                    try
                    {
                        int nStrengthTmp = 0;

                        if (Model != null)
                            nStrengthTmp = Model.GetAudioStrength();

                        nStrength = nStrengthTmp;
                    }
                    catch (Exception task_except)
                    {
                        InfoTracker.CAVerDebug.Log("error: " + task_except.Message);
                    }
                });
            }
            catch (Exception except)
            {
                InfoTracker.CAVerDebug.Log("error: " + except.Message);
            }
        }

        #region commands
        public ActionCommand cmdOpenSettings
        {
            get
            {
                // Each read builds a new command whose CanExecute is always true. The setter
                // ignores its value and only raises the property name.
                return new ActionCommand
                {
                    CanExecuteFunc = (obj) =>
                    {
                        return true;
                    },
                    ExecuteFunc = (o) =>
                    {
                        if (Model != null)
                        {
                            Model.OpenSettingDialog();
                        }
                    }
                };
            }
            set
            {
                OnPropertyChanged("cmdOpenSettings");
            }
        }


        public ActionCommand cmdLatencyUp
        {
            get
            {
                return new ActionCommand
                {
                    CanExecuteFunc = (obj) =>
                    {
                        return true;
                    },
                    ExecuteFunc = (o) =>
                    {
                        // This goes through the nLatency setter, so the clamp applies: 950 becomes
                        // 1050 and is stored as 1000.
                        nLatency += 100;
                    }
                };
            }
            set
            {
                OnPropertyChanged("cmdLatencyUp");
            }
        }

        public ActionCommand cmdLatencyDown
        {
            get
            {
                return new ActionCommand
                {
                    CanExecuteFunc = (obj) =>
                    {
                        return true;
                    },
                    ExecuteFunc = (o) =>
                    {
                        // The clamp also applies here: 50 becomes -50 and is stored as 0.
                        nLatency -= 100;
                    }
                };
            }
            set
            {
                OnPropertyChanged("cmdLatencyDown");
            }
        }

        #endregion commands

    }
}
