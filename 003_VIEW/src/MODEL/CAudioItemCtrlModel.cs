/*
 * Holds the state of one audio mixer item (a capture device, external microphone, video file or
 * desktop audio) and keeps three places in step: the mixer engine reached through
 * CRecMain.Singleton, the control layer's device list, and the registry entry under strRegDevKey.
 * Most property setters store the value, push it to the engine and write that one attribute to the
 * registry. The main constructor first saves the item's identity and then calls Initialize.
 * Initialize reads the stored settings, picks the audio input and connects the device. It then
 * loads the remaining values straight into backing fields and sends them all at once through
 * Refresh. After that it sets bIsInitialized, which lets bDeviceNotExist and cbbxAudioInput act on
 * the device. For desktop audio and the default microphone, a one-second timer follows the system
 * default device until Dispose or the finalizer stops it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using InfoTracker;
using VIEWMODELS.VIEWMODEL;
using System.Threading;
using RECentral.REGISTRY;
using System.Windows;
using Controllayer;
using Controllayer.REGISTRY;
using VIEW.WINDOW;
using VIEWMODELS.VMPARAMETER;
using RECentral;
using MODEL.MDI;
using CONSTANCES = Controllayer.REGISTRY.CONSTANCES;

namespace MODEL
{
    /// <summary>
    /// Implements IDisposable because an item may own a polling Timer and, when individual, a
    /// registration in the control layer's device list; Dispose releases both.
    /// </summary>
    public class CAudioItemCtrlModel : IDisposable
    {
        #region registry key
        /// <summary>
        /// 屬於哪個 Audio Mixer 的註冊碼位置，Capture 或 External
        /// </summary>
        public string strRegMixerKey { get; private set; }

        /// <summary>
        /// 當前裝置的註冊碼位置 
        /// </summary>
        public string strRegDevKey
        {
            // Computed on every read, so changing strRegMixerKey or the desktop/external flags
            // moves all later registry writes to a different key.
            get
            {
                // Only single-mode items that are neither desktop audio nor external get their own
                // subkey. For example, mixer key "Single Mode Audio Mixer" gives "Single Mode
                // Audio Mixer\SingleDevice", while an external item in the same mixer keeps the
                // bare mixer key.
                if (this.bIsSingleMode && !this.bIsDesktopAudio && !this.bIsExternal)
                    return strRegMixerKey + "\\SingleDevice";

                return strRegMixerKey;
            }
        }
        #endregion

        /// <summary>
        /// 是否為Single Mode，未來若有新 Audio Mixer Group 加入，
        /// 記得更改 CManageAudioMixer.ResetAudioMixerKey() 和 CAudioItemCtrlModel.Initialize() 的設定 !!
        /// </summary>
        /// <returns>Single : True</returns>
        public bool bIsSingleMode
        {
            get
            {
                // Exact, case-sensitive match on strRegMixerKey, which only the main constructor
                // and ResetRegMixerKey assign.
                return strRegMixerKey.Equals("Single Mode Audio Mixer");
            }
        }

        /// <summary>
        /// 已被初始化完成
        /// 此屬性很重要，因為當初始化完成後，對其他屬性設定才會即時更新狀態
        /// </summary>
        public bool bIsInitialized { get; private set; }

        #region Device name
        /// <summary>
        /// DisplayName，SN 存 Capture 名稱，PN 存 Pod 名稱
        /// </summary>
        public string strDisplayName { get; private set; }

        /// <summary>
        /// Device endpoint name of the audio input or output
        /// </summary>
        public string strDeviceName { get; private set; }

        /// <summary>
        /// 將原本從 CControllayer 所取得的 AudioDisplayName 強制做更新，由外部從 DeviceManage 所更新的 OutsideName
        /// </summary>
        /// <param name="strDevName"></param>
        public void ForceSetDeviceName(string strDevName)
        {
            // Only replaces the field. Nothing is saved to the registry or sent to the engine, but
            // later StartPreview, StartBlank and RefreshAudioDevice calls pass the new name.
            this.strDeviceName = strDevName;
        }
        #endregion

        public Controllayer.CDeviceFeatureParser.AudioSetting eAudioSetting { get; set; }

        //for adding the UVC audio to the UI
        public bool bHasUVCAudio { get; set; }
        /// <summary>
        /// Device Not Connect.
        /// </summary>
        private bool m_bDeviceNotExist;
        public bool bDeviceNotExist
        {
            get
            {
                return this.m_bDeviceNotExist;
            }
            set
            {
                // The flag is always stored, but it only connects or disconnects the device for an
                // initialized external item whose display name is not the default-microphone name.
                // During Initialize bIsInitialized is still false, so the existence check there
                // just records the result.
                this.m_bDeviceNotExist = value;

                if (!this.bIsInitialized || !this.bIsExternal || this.strDisplayName.Equals(ControllayerConstance.DEFAULT_MICROPHONE_DISPLAYNAME))
                    return;

                // true disconnects through StartBlank, which also drops the name from the shared
                // external list; false reconnects through StartPreview.
                if (value)
                    StartBlank();
                else
                    StartPreview();
            }
        }

        public bool bDeviceIsOccupy { get; set; }

        #region Talk
        /// <summary>
        /// record device to using Audio key.
        /// </summary>
        private bool m_bIsPressTalking;
        /// <summary>
        /// key lock (mouse down)
        /// </summary>
        private bool m_bIsPressTalk;
        /// <summary>
        /// 記錄真實key狀態
        /// </summary>
        public bool bIsPressTalk
        {
            get { return m_bIsPressTalk; }
            set
            {
                // Push-to-talk only turns recording off on release if the press turned it on. For
                // example, with bRecord false, a press sets bRecord true and m_bIsPressTalking
                // true, and the release sets both back to false. If bRecord was already true, the
                // press changes nothing and the release leaves recording on.
                m_bIsPressTalk = value;
                if (value)
                {
                    if (bRecord)
                        return;
                    m_bIsPressTalking = true;
                    // Goes through the bRecord setter, so the press also updates both mixer modes
                    // and writes ENABLE_RECORD to the registry.
                    bRecord = true;
                }
                else
                {
                    if (!m_bIsPressTalking)
                        return;
                    m_bIsPressTalking = false;
                    bRecord = false;
                }
            }
        }

        #endregion
        #region audio input

        /// <summary>
        /// 顯示於 UI，標示裝置與對於的 Audio Input 名稱，如 USB...
        /// </summary>
        public string strDescription { get; set; }

        /// <summary>
        /// audio Input 顯示於左上角的文字，HDMI and LR In + Microphone
        /// </summary>
        public string strAudioInput { get; set; }

        /// <summary>
        /// 判斷 cbbAudioInput 是否启用
        /// </summary>
        private bool m_bEnableAudioInputSelection = true;
        public bool bEnableAudioInputSelection
        {
            get { return m_bEnableAudioInputSelection; }
            set { m_bEnableAudioInputSelection = value; }
        }

        /// <summary>
        /// Checks the requested input against IsAcceptableAudioType before applying it. The Tag is
        /// read as an integer input code, which also holds for UVC items because their tags are the
        /// integer values from the supported-input dictionary.
        /// </summary>
        public bool SetcbbAudioInput(ComboBoxItemData value)
        {
            bool bIsAcceptable = false;
            try
            {
                if (!IsAcceptableAudioType((CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT)Convert.ToInt32(value.Tag)))
                {
                    // A rejected input is still stored as the selection, but it goes straight into
                    // the backing field. That skips strCurAudioInput, the registry and the device,
                    // and the method reports false.
                    this.m_cbbxAudioInput = value;
                    return bIsAcceptable;
                }

                this.cbbxAudioInput = value;
                bIsAcceptable = true;
            }
            catch (Exception ex)
            {
                // A null item or a Tag that cannot be converted to an integer ends up here: it is
                // logged and the method reports false, with the selection unchanged.
                bIsAcceptable = false;
                CAVerDebug.Log(ex.Message);
            }
            return bIsAcceptable;
        }

        /// <summary>
        /// 存在記憶體裡，不存入註冊碼 (從 DeviceInfoViewModel 取得)
        /// </summary>
        private ComboBoxItemData m_cbbxAudioInput;
        public ComboBoxItemData cbbxAudioInput
        {
            get
            {
                return m_cbbxAudioInput;
            }
            set
            {
                // The stored item and strCurAudioInput are derived from each other. UVC items keep
                // the input name (Content), and other items keep the numeric input code (Tag) as a
                // string. Assigning strCurAudioInput writes the registry only when the text
                // actually changes.
                m_cbbxAudioInput = value;

                if (value == null)
                    this.strCurAudioInput = string.Empty;
                else
                {
                    if (bHasUVCAudio)
                        this.strCurAudioInput = value.Content.ToString();
                    else
                        this.strCurAudioInput = value.Tag.ToString();
                }

                CAVerDebug.Log("[AudioMixer] strCurAudioInput = {0}", strCurAudioInput);

                // Before initialization the selection is only recorded, unless
                // InitAudioInputCollection has decided the input changed. In that case the new
                // input is applied even during Initialize.
                if (!this.bIsInitialized && !this.bAudioInputIsChanged)
                    return;

                DeviceInfoViewModel ctrlmdM = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(this.strDisplayName);
                // When a device view model exists for this display name, the selection is handed
                // to it instead of being applied here. Otherwise OnAudioInputChanged sends it to
                // the device directly.
                if (ctrlmdM != null)
                    ctrlmdM.cbbxAudioInput = value;
                else
                    OnAudioInputChanged(this.strCurAudioInput);
            }
        }

        /// <summary>
        /// 經過 VM 轉換過後的 cbbxAudioInput.Content，作為顯示文字與 Reg 註冊碼比對檢查之用，
        /// 所有標準 audio input 值 (LR In、HDMI、USB) 會存為註冊碼中的數值，但外部音效，因為項目會依接上來源頻道不同，
        /// 所以需另外做紀錄，另外無論哪種類型都視為字串 string 在註冊碼中紀錄
        /// </summary>
        private string m_strCurAudioInput = string.Empty;
        public string strCurAudioInput
        {
            get { return m_strCurAudioInput; }
            set
            {
                // Repeated identical values return early, so no registry write happens. Initialize
                // fills m_strCurAudioInput directly, so restoring the stored value does not write
                // it back.
                if (this.m_strCurAudioInput == value)
                    return;

                this.m_strCurAudioInput = value;

                SaveAudioDeviceInfo(REG_AUDIO_DEVICEINFO.AUDIO_INPUT, value);
            }
        }

        /// <summary>
        /// The item is video file or not.
        /// </summary>
        public bool bIsVideoFile { get; set; }

        //Desktop audio

        /// <summary>
        /// True, 表示此 audio item 是 system sound，為 DTA data
        /// </summary>
        public bool bIsDesktopAudio { get; set; }

        /// <summary>
        /// Keep the record flag value from Desktop audio item, this value is not from desktop audio item GUI.
        /// </summary>
        public bool bIsDtaRecord { get; set; }

        #endregion
        #region audio preview
        /// <summary>
        /// figure audio device is selected to preview or Not
        /// </summary>
        private bool m_bPreview = true;
        public bool bPreview
        {
            get { return m_bPreview; }
            set
            {
                // No early return on an unchanged value: every assignment re-sends the preview
                // mode and rewrites ENABLE_PREVIEW.
                m_bPreview = value;

                EnablePreview();

                SaveAudioDeviceInfo(REG_AUDIO_DEVICEINFO.ENABLE_PREVIEW, value);
            }
        }

        public bool bIsGroupPreviewOff { get; set; }

        /// <summary>
        /// 條件式：對應為聲音混音後是否影響 Merge Preview 輸出
        /// </summary>
        private bool bEnablePreview
        {
            // Feeds the preview mix only when the item is not desktop audio, neither group-off
            // flag is set, and both record and preview are on. For example, bPreview true with
            // bRecord false gives false, which is why EnableRecord refreshes the preview mode as
            // well.
            get { return (!this.bIsDesktopAudio && !this.bIsGroupPreviewOff && !this.bIsGroupRecordOff && this.bRecord && this.bPreview); }
        }

        /// <summary>
        /// figure audio device is mix to recording or NOT
        /// </summary>
        private bool m_bRecord = true;
        public bool bRecord
        {
            get { return m_bRecord; }
            set
            {
                m_bRecord = value;

                // EnableRecord updates both the preview and record modes, because bRecord is part
                // of the preview condition.
                EnableRecord();

                SaveAudioDeviceInfo(REG_AUDIO_DEVICEINFO.ENABLE_RECORD, value);
            }
        }

        public bool bIsGroupRecordOff { get; set; }

        /// <summary>
        /// 條件式：對應為聲音混音後是否影響 Merge Record 輸出
        /// </summary>
        private bool bEnableRecord
        {
            // Record mix is off when the group's recording is off, or when bIsDtaRecord is set
            // while this item is in the preview mix; otherwise it follows bRecord. Desktop audio
            // never satisfies bEnablePreview, so a desktop item with bRecord true records unless
            // its group is off.
            get { return ((this.bIsDtaRecord && this.bEnablePreview) || this.bIsGroupRecordOff) ? false : this.bRecord; }
        }
        #endregion
        #region audio adjustment
        /// <summary>
        /// audio mixer item volume.
        /// </summary>
        private int m_nCallbackVol = 100;
        public int nCallbackVol
        {
            get { return m_nCallbackVol; }
            set
            {
                // Sent to the engine but not saved per device. The group value comes from the
                // mixer record (nExtGroupVolume or nCapGroupVolume) in Initialize, and
                // SetCallbackVol is the other way to assign it.
                m_nCallbackVol = value;

                RECentral.CRecMain.Singleton.SetAudioMixerCallbackVol(this.strDisplayName, this.m_nCallbackVol);
            }
        }

        /// <summary>
        /// figure volume is default or change.
        /// </summary>
        private int m_nVolume = 100;
        public int nVolume
        {
            get
            {
                return m_nVolume;
            }
            set
            {
                // No range check here: the value goes to the engine and the registry exactly as
                // given. Items start at 100 until Initialize loads the stored value.
                m_nVolume = value;

                RECentral.CRecMain.Singleton.SetWaveEffectVolume(strDisplayName, value);

                SaveAudioDeviceInfo(REG_AUDIO_DEVICEINFO.AUDIO_VOLUME, value);
            }
        }

        /// <summary>
        /// figure audio strength is default or change
        /// </summary>
        public int nStrength { get; set; }

        /// <summary>
        /// figure audio Latency is default or change
        /// </summary>
        private int m_nLatency;
        public int nLatency
        {
            get
            {
                return m_nLatency;
            }
            set
            {
                // Stored, sent to the engine as the delay time and saved as AUDIO_LATENCY, with no
                // clamping in this class.
                m_nLatency = value;

                RECentral.CRecMain.Singleton.SetAudioDelayTime(strDisplayName, value);

                SaveAudioDeviceInfo(REG_AUDIO_DEVICEINFO.AUDIO_LATENCY, value);
            }
        }

        /// <summary>
        /// lame
        /// </summary>
        private bool m_bSaveMp3;
        public bool bSaveMp3
        {
            get { return m_bSaveMp3; }
            set
            {
                m_bSaveMp3 = value;

                RECentral.CRecMain.Singleton.SetAudioSaveMp3(strDisplayName, value);

                SaveAudioDeviceInfo(REG_AUDIO_DEVICEINFO.SAVE_MP3, value);
            }
        }

        /// <summary>
        /// mute
        /// </summary>
        private bool m_bMute;
        public bool bMute
        {
            get { return m_bMute; }
            set
            {
                m_bMute = value;

                RECentral.CRecMain.Singleton.SetWaveEffectMute(strDisplayName, value);

                SaveAudioDeviceInfo(REG_AUDIO_DEVICEINFO.AUDIO_MUTE, value);
            }
        }

        #endregion
        #region state flags
        /// <summary>
        /// 是否為 External audio item
        /// </summary>
        public bool bIsExternal { get; set; }
        /// <summary>
        /// P/N or SingleMode's audio item.
        /// </summary>
        public bool bIsIndividual { get; set; }


        /// <summary>
        /// 新增的 Audio device 是否為 System default audio
        /// </summary>
        public bool bIsDefaultMicrophone { get; set; }
        /// <summary>
        /// Filled only by InitAudioInputCollection, which appends one item per supported input;
        /// nothing in this class removes items.
        /// </summary>
        public ObservableCollection<ComboBoxItemData> obcAudioInput = new ObservableCollection<ComboBoxItemData>();
        #endregion

        /// <summary>
        /// Leaves every name and key null and skips Initialize, so no registry values are read, no
        /// device is connected, no timer starts and bIsInitialized stays false.
        /// </summary>
        public CAudioItemCtrlModel() { }

        #region construcor 

        /// <summary>
        /// The flag mark the device name has said changed.
        /// Because Rec menu had call the function sometimes, so this will aviod the issue.
        /// </summary>
        public bool bAudioInputIsChanged;

        /// <summary>
        /// 目前預設播放裝置 (或預設麥克風) 的 Id
        /// </summary>
        private string m_strDefaultAudioDeviceId;

        /// <summary>
        /// 每秒檢查預設播放裝置是否變更
        /// </summary>
        private Timer m_CheckDefaultAudioDeviceTimer;

        /// <summary>
        /// Default microphone id seen on the previous tick. It starts as null, so the first tick
        /// that gets a non-null id counts as a change.
        /// </summary>
        private string m_strDefaultMicrophone;

        /// <summary>
        /// Cached result of GetNonAverDefaultMicrophoneId, reused on ticks where neither the
        /// default microphone nor the device count changed.
        /// </summary>
        private string m_strDefaultNonAverMicrophone;

        /// <summary>
        /// Wave-in device count from the previous tick. It starts at 0, so the first tick that
        /// finds any device counts as a change.
        /// </summary>
        private int m_nMicDeviceCount;

        /// <param name="_strDisplayName"></param>
        /// <param name="_strDeviceName">用來區分 GraphManager 是誰，配合 VM 做架構切換與應用，正常且唯一，Desktop Audio 是指預設播放裝置</param>
        /// <param name="_bIsExternal">反應在  strRegMixerKey</param>
        /// <param name="_bIsIndividual"></param>
        public CAudioItemCtrlModel(string _strDisplayName, string _strDeviceName, bool _bIsExternal, bool _bIsIndividual, bool bAutoAdd = false)
        {
            // With either name missing, the object is left in the same inert state as the
            // parameterless constructor: nothing saved and nothing initialized.
            if (string.IsNullOrEmpty(_strDisplayName) || string.IsNullOrEmpty(_strDeviceName))
                return;

            this.strRegMixerKey = RECentral.CRecMain.Singleton.GetCurSTName();

            strDisplayName = _strDisplayName;
            strDeviceName = _strDeviceName;
            // Video-file items are recognised by the VIDEO_FILE_SPLIT marker inside the display
            // name.
            bIsVideoFile = strDisplayName.Contains(ControllayerConstance.VIDEO_FILE_SPLIT);
            // Desktop audio is detected two ways: the device name equals the current default
            // speaker's name, or the display name equals DTA_DISPLAYNAME.
            bIsDesktopAudio = CheckIsDesktopAudio(strDeviceName);
            if(!bIsDesktopAudio)
                bIsDesktopAudio = CheckIsDtaByDisplayName(strDisplayName);

            bIsExternal = _bIsExternal;
            bIsIndividual = _bIsIndividual;

            if (bAutoAdd)
                this.bIsDefaultMicrophone = bAutoAdd;

            // The identity is written under strRegDevKey before Initialize reads the device record
            // from the same key. The flags it uses (desktop, external, mixer key) are all assigned
            // above.
            SaveAudioDeviceInfo(REG_AUDIO_DEVICEINFO.DISPLAYNAME, _strDisplayName);
            SaveAudioDeviceInfo(REG_AUDIO_DEVICEINFO.DEVICENAME, _strDeviceName);
            SaveAudioDeviceInfo(REG_AUDIO_DEVICEINFO.IS_EXTERNAL, _bIsExternal);
            SaveAudioDeviceInfo(REG_AUDIO_DEVICEINFO.IS_INDIVIDUAL, _bIsIndividual);
            SaveAudioDeviceInfo(REG_AUDIO_DEVICEINFO.IS_DEFAULT_MICROPHONE, bAutoAdd);

            Initialize(bAutoAdd);
        }

        /// <summary>
        /// 按開始代表會有不同的連數清單產生，特別是在 BPay 部分，所以初始化從 DeviceManager 控制，而不要建構起來就設定相關屬性
        /// 使用 CControllayer 資源，目前針對 external audio input 來源連數清單做指定初始化
        /// 每個 GM 的內容都應該有所區別，如何有較好的方式產生出正確連數列表可提供、譬如祼跑的時候就是不同的！
        /// </summary>
        private void Initialize(bool bAutoAdd = false)
        {
            CAVerDebug.Log("[AudioMixer] Initialize +");

            AVER_DEVICE_INFO info = CControllayer.Singleton.GetActiveDeviceInfo(strDisplayName);

            //--------------------------------------------------------------------------
            if (strDeviceName.Equals(strDisplayName))
            {
                if (info != null)
                {
                    strDeviceName = info.strDeviceName;
                }
                else
                {
                    strDeviceName = "Unknown";
                }
            }
            bool bIsVideoFile = strDisplayName.Contains(ControllayerConstance.VIDEO_FILE_SPLIT);

            //PreviewOff in default
            bool bPreview = false;
            // Each branch that assigns here goes through the bPreview setter, so it also pushes
            // the preview mode and saves ENABLE_PREVIEW before rdInfo is read below. Without a
            // stored value, external items start with preview off. Non-video items keep the
            // default true only when an active device is found that is an AVer capture device and
            // not in the webcam list.
            if (CRegistryManager.Singleton.RegAudioDevInfo.GetRegAudioEnablePreviewValue(strRegDevKey, strDisplayName, ref bPreview, bIsExternal))
                this.bPreview = bPreview;
            else if (this.bIsExternal)
                this.bPreview = false;
            else if (!bIsVideoFile)
            {
                // For example, info present with bIsAVerCapDevice true and bIsInListWebcam false
                // leaves preview on, while any missing info turns it off.
                if (info == null || (info != null && info.bIsInListWebcam) || (info != null && !info.bIsAVerCapDevice))
                    this.bPreview = false;
            }

            CAVerDebug.Log("[AudioMixer] DisplayName = {0}, DeviceName = {1}", strDisplayName, strDeviceName);


            #region  get registery information

            CRegAudioMixerInfo rmInfo = CRegistryManager.Singleton.RegAudioDevInfo.GetRegAudioMixerInfo(strRegMixerKey);
            CRegAudioDeviceInfo rdInfo = CRegistryManager.Singleton.RegAudioDevInfo.GetRegAudioDeviceInfo(strRegDevKey, strDisplayName, bIsExternal);

            string strExtDevName = string.Empty;
            // A device name stored under "External Audio Device Control" forces recording back on
            // for the matching item. Both the live value and rdInfo are set, so the later load of
            // m_bRecord keeps it.
            strExtDevName = CRegistryManager.Singleton.RegAudioDevInfo.GetElfSettingAudioDevice("External Audio Device Control", "DeviceName");

            //Recover Ext lapel
            if (strExtDevName.Equals(this.strDeviceName))
            {
                this.bRecord = true;
                rdInfo.bRecord = true;
            }

            //clear all
            CRegistryManager.Singleton.RegAudioDevInfo.DeleteRegAudioMixerInfo("External Audio Device Control", REG_AUDIO_DEVICEINFO.DEVICENAME);

            if (this.bIsDesktopAudio)
            {
                this.strDescription = CRecMain.Singleton.GetResource("LAB_AUDIO_DTA_DESCRIPTION");
            }
            else if (!this.bIsVideoFile && !this.bIsIndividual) //single mode && P
            {
                bool bForceDefaultAudioInput = false;
                //判斷裝置有UVC Audio
                this.bHasUVCAudio = CControllayer.Singleton.HasIndividualAudio(strDisplayName);
                // Takes the input from the mixer's device record when one is stored, or always for
                // UVC devices, even if that value is empty. Otherwise it falls back to the
                // device-info registry value, a uint turned into its decimal text. That fallback
                // forces InitAudioInputCollection to treat the input as changed and apply it.
                if ((!string.IsNullOrEmpty(rdInfo.strAudioInput)) ||
                this.bHasUVCAudio)
                {
                    this.m_strCurAudioInput = rdInfo.strAudioInput;
                }
                else
                {
                    object obj = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(this.strDisplayName, REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT);
                    if (null != obj)
                    {
                        this.m_strCurAudioInput = ((uint)obj).ToString();

                        bForceDefaultAudioInput = true;
                    }
                }

                // Runs while bIsInitialized is false, so a selection made here reaches the device
                // only when bAudioInputIsChanged comes out true.
                InitAudioInputCollection(bForceDefaultAudioInput);

                this.eAudioSetting = (CDeviceFeatureParser.AudioSetting)CControllayer.Singleton.FeatureParser.GetDeviceInfo<uint>(this.strDisplayName, CDeviceFeatureParser.DeviceFeature.DEVICE_ADVAUDIO);
                // Brain_Setting devices get a fixed two-line label combining the HDMI/LR In and
                // microphone resources.
                if (CDeviceFeatureParser.AudioSetting.Brain_Setting == this.eAudioSetting)
                    this.strAudioInput = string.Format("{0}\n\t+\n{1}", CRecMain.Singleton.GetResource("LAB_HDMI_AND_LR_IN"), CRecMain.Singleton.GetResource("LAB_MICROPHONE"));
            }

            //Correct the Audio input item and remove individual audio device in Single mode.
            if (this.bIsIndividual && !this.bIsExternal)
            {
                RefreshAudioDevice(true);
                StartPreview();
            }
            else if (this.bIsExternal && !CRecMain.Singleton.strAudioExternalDeviceDisplayNameList.Contains(this.strDisplayName))
            {
                //增為了讓 Plug/Unplug webcam 時，使 Audio 可以連上.
                //若原先有表示以連上過。
                RefreshAudioDevice(true);
                StartPreview();
                CRecMain.Singleton.strAudioExternalDeviceDisplayNameList.Add(this.strDisplayName);
            }
            else if (this.bIsExternal && !this.bIsInitialized && this.bIsDefaultMicrophone)
            {
                RefreshAudioDevice(true);
                StartPreview();
            }

            // These values go into backing fields, which skips the per-property engine calls and
            // registry writes; Refresh sends them together afterwards. Only nCallbackVol uses its
            // setter, so the group volume reaches the engine immediately.
            bIsDtaRecord = rmInfo.bIsDtaRecord;

            nCallbackVol = this.bIsExternal ? rmInfo.nExtGroupVolume : rmInfo.nCapGroupVolume;

            // Desktop audio is kept out of preview, and its record flag follows the mixer's
            // bIsDtaRecord rather than the device record.
            this.m_bPreview = (!this.bIsDesktopAudio) ? rdInfo.bPreview : false;                    // For avoid the Group Off signal conflict.
            this.bIsGroupPreviewOff = rmInfo.bIsGroupPreviewOff;

            this.m_bRecord = (!this.bIsDesktopAudio) ? rdInfo.bRecord : this.bIsDtaRecord;  // For avoid the Group Off signal conflict.
            // External items follow the external group's record-off flag, and all other items
            // follow the capture group's flag.
            this.bIsGroupRecordOff = (this.bIsExternal) ? rmInfo.bIsExtGroupRecordOff : rmInfo.bIsCapGroupRecordOff;

            this.bIsDefaultMicrophone = rdInfo.bIsDefaultMicrophone;

            this.m_nVolume = rdInfo.nVolume;
            this.nStrength = 0; // default value.
            this.m_nLatency = rdInfo.nLatency;
            this.m_bSaveMp3 = rdInfo.bSaveMp3;
            this.m_bMute = rdInfo.bMute;

            // Existence is checked by source type. External non-default items check whether the
            // endpoint has an audio display name, video files check that the extracted file path
            // exists, and other non-desktop items check for active device info. Desktop audio and
            // default-microphone items keep the flag unchanged.
            if (this.bIsExternal && !this.bIsDefaultMicrophone)
            {
                string strAudioDisplayName = CControllayer.Singleton.GetAudioDisplayName(this.strDeviceName);
                this.bDeviceNotExist = string.IsNullOrEmpty(strAudioDisplayName);
            }
            else if (bIsVideoFile)
            {
                string videoFilename = CPIPOverlayModel.ExtractVideoDeviceName(this.strDisplayName);
                this.bDeviceNotExist = !System.IO.File.Exists(videoFilename);
            }
            else if (!this.bIsDesktopAudio && !this.bIsDefaultMicrophone)
                this.bDeviceNotExist = info == null;

            // Pushes the preview and record modes and every loaded setting except strength to the
            // engine in one pass.
            Refresh();

            // Set only after all loading, so from now on bDeviceNotExist and cbbxAudioInput
            // setters act on the device.
            this.bIsInitialized = true;

            #region Desktop Audio Change Device (與預設播放裝置聯動)
            if (this.bIsDesktopAudio || this.bIsDefaultMicrophone)
            {
                // Desktop audio follows the default speaker and default-microphone items follow
                // the default capture device. The starting id is the baseline the timer compares
                // against.
                if (this.bIsDesktopAudio)
                    this.m_strDefaultAudioDeviceId = SystemSoundDevice.SystemAudioSpeakerInfo.GetDefaultDeviceId();
                else
                    this.m_strDefaultAudioDeviceId = SystemSoundDevice.SystemAudioSpeakerInfo.GetDefaultMicroDeviceId();


                // Any earlier timer is disposed first, so at most one poll runs per item.
                if (this.m_CheckDefaultAudioDeviceTimer != null)
                {
                    this.m_CheckDefaultAudioDeviceTimer.Dispose();
                    this.m_CheckDefaultAudioDeviceTimer = null;
                }

                // A due time of 0 runs the first check at once, then every 1000 ms.
                this.m_CheckDefaultAudioDeviceTimer = new Timer(new TimerCallback(AutoChangeDesktopAudioDevice), null, 0, 1000);
            }
            #endregion

            #endregion

            CAVerDebug.Log("[AudioMixer] Initialize -");
        }

        /// <summary>
        /// 判斷 strDisplayName 是否為DTA
        /// </summary>
        /// <param name="strDisplayName"></param>
        /// <returns></returns>
        private bool CheckIsDtaByDisplayName(string strDisplayName)
        {
            // Exact, case-sensitive comparison with the desktop-audio display name constant.
            if (strDisplayName.Equals(ControllayerConstance.DTA_DISPLAYNAME))
                return true;
            else
                return false;
        }

        private bool CheckIsDesktopAudio(string _strDeviceName)
        {
            string strDefaultAudioDeviceName = string.Empty;
            // Returns false when the default speaker cannot be read; otherwise compares its name
            // ordinally with the given device name.
            bool res = SystemSoundDevice.SystemAudioSpeakerInfo.GetDefaultSpeaker(out strDefaultAudioDeviceName);
            if (res)
                if (strDefaultAudioDeviceName == _strDeviceName)
                    return true;
                else
                    return false;
            else
                return false;
        }

        /// <summary>
        /// 每秒檢查預設的播放裝置是否有變更，當 Device 佔用時是不能夠使用的唷！使用者選擇的格式也會一起切換！
        /// </summary>
        /// <param name="obj"></param>
        private void AutoChangeDesktopAudioDevice(object obj)
        {
            int nMicDeviceCount = 0;
            bool bDeviceChange = false;
            bool bDefaultMicrophoneChange = false;

            string strDefaultDevice = string.Empty;
            // A failed id lookup skips the whole tick without touching any state, so the next tick
            // simply tries again.
            if (this.bIsDesktopAudio)
            {
                try
                {
                    strDefaultDevice = SystemSoundDevice.AudioUtilities.GetDefaultSpeakerId();
                }
                catch (Exception)
                {
                    return;
                }
            }
            else
            {
                try
                {
                    strDefaultDevice = SystemSoundDevice.AudioUtilities.GetDefaultMicrophoneId();
                }
                catch(Exception)
                {
                    return;
                }
                // For microphones, changes to the default id and to the wave-in device count are
                // tracked separately between ticks.
                if (this.m_strDefaultMicrophone != strDefaultDevice)
                {
                    bDefaultMicrophoneChange = true;
                }
                this.m_strDefaultMicrophone = strDefaultDevice;

                nMicDeviceCount = SystemSoundDevice.AudioUtilities.GetWaveInDeviceCount();
                if (this.m_nMicDeviceCount != nMicDeviceCount)
                {
                    bDeviceChange = true;
                }
                this.m_nMicDeviceCount = nMicDeviceCount;

            }

            // When the default differs from the followed id, a microphone item follows the default
            // non-AVer microphone instead, looked up again only after a change. For example, with
            // AVer device C as default and D the non-AVer choice, a later tick that still sees C
            // reuses cached D. D equals the followed id, so nothing switches.
            if (!string.IsNullOrWhiteSpace(strDefaultDevice) && !strDefaultDevice.Equals(m_strDefaultAudioDeviceId))
            {
                if (!this.bIsDesktopAudio)
                {
                    if (bDefaultMicrophoneChange || bDeviceChange)
                    {
                        strDefaultDevice = SystemSoundDevice.AudioUtilities.GetNonAverDefaultMicrophoneId();
                        this.m_strDefaultNonAverMicrophone = strDefaultDevice;
                    }
                    else
                    {
                        strDefaultDevice = this.m_strDefaultNonAverMicrophone;
                    }
                }
            }

            // No usable default device: the first tick that finds this triggers the audio change
            // command and clears the mixer's default item. The empty id is then stored, so later
            // ticks return here without repeating the command.
            if (null == strDefaultDevice || strDefaultDevice.Length <= 0)
            {
                if (m_strDefaultAudioDeviceId != strDefaultDevice)
                {
                    CControllayer.Singleton.SetCommand(CTRL_CMD.CAMERA_SET_CHANGE_TRIGGER_AUDIO, strDisplayName);
                    if (this.bIsDefaultMicrophone)
                    {
                        CRecMain.Singleton.vmAudioMixer.UpdateDefaultAUdioItemControl(true, false, "");
                    }
                    else if (this.bIsDesktopAudio)
                    {
                        CRecMain.Singleton.vmAudioMixer.UpdateDefaultAUdioItemControl(false, false, "");
                    }
                   
                }

                this.m_strDefaultAudioDeviceId = strDefaultDevice;
                return;
            }

            {
                // A switch happens only when the friendly name can be read. Otherwise the followed
                // id is not updated, so the next tick tries again.
                if (!strDefaultDevice.Equals(this.m_strDefaultAudioDeviceId))
                {
                    string strDefaultDisplayName = string.Empty;

                    // 這裡不一定是Desktop Audio，還可能為Default Microphone
                    if (this.bIsDesktopAudio)
                    {
                        SystemSoundDevice.SystemAudioSpeakerInfo.GetDefaultSpeaker(out strDefaultDisplayName);
                    }
                    else
                    {
                        strDefaultDisplayName = SystemSoundDevice.SystemAudioSpeakerInfo.GetDefaultMicroFrindlyName();
                    }

                    if (null != strDefaultDisplayName && strDefaultDisplayName.Length > 0)
                    {
                        this.m_strDefaultAudioDeviceId = strDefaultDevice;

                        // The capture graph is switched to the new endpoint before the mixer view
                        // is told about it. Desktop audio also restarts its preview using the new
                        // id.
                        CControllayer.Singleton.ChangeAudioCaptureGraphAudioDevice(this.strDisplayName, strDefaultDisplayName);

                        if (this.bIsDefaultMicrophone)
                        {
                            CAVerDebug.Log("[TestDTA] strDefaultDevice = {0}", strDefaultDevice);
                            CRecMain.Singleton.vmAudioMixer.UpdateDefaultAUdioItemControl(true, true, strDefaultDisplayName);
                        }
                        else
                        {
                            CRecMain.Singleton.vmAudioMixer.UpdateDefaultAUdioItemControl(false, true, strDefaultDisplayName);
                            CRecMain.Singleton.ReStartAudioPreview(strDefaultDevice);
                        }
                    }
                }
            }
        }

        ~CAudioItemCtrlModel()
        {
            // The finalizer stops the timer and calls Dispose(false), which only clears
            // bIsInitialized and leaves the device registration as it is.
            if (this.m_CheckDefaultAudioDeviceTimer != null)
            {
                this.m_CheckDefaultAudioDeviceTimer.Dispose();
                this.m_CheckDefaultAudioDeviceTimer = null;
            }
            Dispose(false);
        }

        public void Dispose()
        {
            // Stops polling before tearing the device down, then suppresses the finalizer since
            // cleanup has run.
            if (this.m_CheckDefaultAudioDeviceTimer != null)
            {
                this.m_CheckDefaultAudioDeviceTimer.Dispose();
                m_CheckDefaultAudioDeviceTimer = null;
            }
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose of an individual item disconnects it and removes it from
            // the control layer's device list.
            if (disposing)
                if (this.bIsIndividual)
                {
                    StartBlank();
                    RefreshAudioDevice(false);
                }
            this.bIsInitialized = false;
        }

        /// <summary>
        /// Refresh audio device connection.
        /// </summary>
        /// <param name="bAdd"></param>
        /// <returns></returns>
        private bool RefreshAudioDevice(bool bAdd)
        {
            // Builds a minimal device record holding just the names and the audio-capture flag.
            // bAdd true adds it to the control layer's list and false removes it; callers in this
            // class ignore the returned result.
            AVER_DEVICE_INFO devInfo = new AVER_DEVICE_INFO();
            devInfo.strDisplayName = strDisplayName;
            devInfo.strDeviceName = strDeviceName;
            devInfo.bIsAudioCapDevice = true;

            return CControllayer.Singleton.RefreshDeviceList(devInfo, bAdd);
        }

        /// <summary>
        /// CAudioItemCtrl function
        /// start preview and recording.
        /// 不能由這裡啟動，Controllayer 會以 Group State 為主
        /// </summary>
        public void StartPreview()
        {
            CRecMain.Singleton.ControlAudioDevice(true, this.strDisplayName, this.strDeviceName);
        }

        /// <summary>
        /// CAudioItemCtrl function
        /// stop preview and recording.
        /// </summary>
        public void StartBlank()
        {
            //Control the external audio connection.
            if (this.bIsExternal && !this.bIsDefaultMicrophone)
            {
                // Removing the name lets a later Initialize for the same external device reconnect
                // it. Default microphones are never put on that list by the external branch.
                CRecMain.Singleton.strAudioExternalDeviceDisplayNameList.Remove(this.strDisplayName);
            }

            CRecMain.Singleton.ControlAudioDevice(false, this.strDisplayName, this.strDeviceName);
        }

        /// <summary>
        /// GUI Control
        /// </summary>
        /// <param name="bForceChange"></param>
        public void InitAudioInputCollection(bool bForceChange = false)
        {
            CAVerDebug.Log("[AudioMixer] InitAudioInputCollection +");

            // An inert item (no display name) leaves obcAudioInput empty.
            if (string.IsNullOrEmpty(this.strDisplayName))
                return;

            DeviceInfoViewModel ctrlmdM = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(this.strDisplayName);
            //正常來說 BHasProfile 可以用，但 RestoreAllDeviceProfile，會發現改變多個裝置 Audio Input 後，會有剛執行過後，換下一個裝置都是跳回 LRIN的情況，姑且維持 ctrlmdM != null 好了
            if (ctrlmdM != null && ctrlmdM.cbbxAudioInput != null && ctrlmdM.obcComboBoxAudioInput != null && ctrlmdM.obcComboBoxAudioInput.Count > 0
                && string.IsNullOrEmpty(this.strCurAudioInput))
            {
                if (bHasUVCAudio)
                {
                    ComboBoxItemData cbSelectedItem = ctrlmdM.obcComboBoxAudioInput.FirstOrDefault();
                    if (cbSelectedItem.Content != null)
                        strCurAudioInput = ctrlmdM.obcComboBoxAudioInput.FirstOrDefault().Content.ToString();
                }
                else
                {
                    ComboBoxItemData cbSelectedItem = ctrlmdM.obcComboBoxAudioInput.FirstOrDefault();
                    if (cbSelectedItem.Tag != null)
                        strCurAudioInput = ctrlmdM.obcComboBoxAudioInput.FirstOrDefault().Tag.ToString();
                }
            }

            //為 external audio Item
            if (!bForceChange || bHasUVCAudio)
            {
                this.bAudioInputIsChanged = CheckIsAudioInputChange();
            }
            else
            {
                this.bAudioInputIsChanged = true;
            }

            SUPPORT_PARAM param = new SUPPORT_PARAM();
            param.strDisplayName = this.strDisplayName;
            CControllayer.Singleton.GetAudioInputSupport(ref param, bHasUVCAudio);

            Dictionary<string, int> dicAudioInput = param.dicAudioInputSupport;
            // With no supported-input dictionary from the control layer, the list stays empty and
            // no item is selected.
            if (null == dicAudioInput)
                return;

            try
            {
                bool bSetIndex = false;
                //for UVC
                if (bHasUVCAudio)
                {
                    // UVC entries show the input name and tag its integer value, and the entry
                    // whose name equals strCurAudioInput is selected.
                    foreach (string key in dicAudioInput.Keys)
                    {
                        ComboBoxItemData item = new ComboBoxItemData();
                        item.Content = key;
                        item.Tag = dicAudioInput[key];
                        this.obcAudioInput.Add(item);
                        if (key == strCurAudioInput)
                        {
                            this.cbbxAudioInput = item;
                            bSetIndex = true;
                        }
                    }
                    CAVerDebug.Log("[AudioMixer][UVC] obcAudioInput.Count = {0}", obcAudioInput.Count);
                }
                //for AVer Device
                else
                {
                    CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT eValue = 0;
                    // Only text starting with a digit is parsed, so an empty or non-numeric stored
                    // value selects code 0. For example, "2" selects the entry whose dictionary
                    // value is 2, and its label is the localized description of that enum value.
                    if (!string.IsNullOrEmpty(strCurAudioInput) && char.IsDigit(strCurAudioInput, 0)) //相容過去值為string.Empty
                        eValue = (CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT)Convert.ToUInt32(strCurAudioInput);

                    foreach (string key in dicAudioInput.Keys)
                    {
                        CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT eNewValue = (CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT)dicAudioInput[key];

                        //GARVIDEX_AC_LRIN is Default value
                        ComboBoxItemData item = new ComboBoxItemData();
                        item.Content = CRecMain.Singleton.GetResource(EnumHelper.GetDescription(eNewValue));
                        item.Tag = Convert.ToUInt32(eNewValue);
                        this.obcAudioInput.Add(item);
                        if (eNewValue == eValue)
                        {
                            this.cbbxAudioInput = item;
                            bSetIndex = true;
                        }
                    }
                    CAVerDebug.Log("[AudioMixer] obcAudioInput.Count = {0}", obcAudioInput.Count);
                }

                // When nothing matched, the first supported input is selected. That goes through
                // the cbbxAudioInput setter and may apply it to the device.
                if (!bSetIndex && obcAudioInput.Count > 0)
                {
                    this.cbbxAudioInput = this.obcAudioInput.First();
                }
            }
            catch (Exception e)
            {
                CAVerDebug.Log("[AudioMixer] InitAudioInputCollection: error = {0}", e);
            }

            CAVerDebug.Log("[AudioMixer] InitAudioInputCollection -");
        }

        /// <summary>
        /// check reg audio input is change or not
        /// </summary>
        /// <returns></returns>
        private bool CheckIsAudioInputChange()
        {
            CAVerDebug.Log("[AudioMixer] CheckAndResetAudioInput +");

            bool bIsChange = false;

            // Returns true when the device-info registry holds no value or a different one, and
            // writes the current value there. A second call with the same input therefore returns
            // false.
            if (this.bHasUVCAudio)
            {
                object objInput = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(this.strDisplayName, REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT_NAME);
                if (objInput == null || !objInput.ToString().Equals(strCurAudioInput))
                {
                    bIsChange = true;
                    CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(this.strDisplayName, REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT_NAME, this.strCurAudioInput);
                }

            }
            //for AVer Device
            else
            {
                object objAudioInput = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(this.strDisplayName, REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT);
                // The stored uint is compared as text. For example, stored 1 and current "1" are
                // equal. Empty or non-numeric current text is saved as 0.
                if (objAudioInput == null || !objAudioInput.ToString().Equals(this.strCurAudioInput))
                {
                    bIsChange = true;

                    // When the server sends an audio mixer command without changing anything, the string cannot convert to uint type.
                    // You should check it always.
                    UInt32 nValue = 0;
                    if (!string.IsNullOrEmpty(this.strCurAudioInput) && char.IsDigit(this.strCurAudioInput, 0))
                        nValue = Convert.ToUInt32(this.strCurAudioInput);

                    CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(this.strDisplayName, REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT, nValue);
                }
            }
            CAVerDebug.Log("[AudioMixer] CheckAndResetAudioInput: reset = {0}", bIsChange);

            CAVerDebug.Log("[AudioMixer] CheckAndResetAudioInput -");

            return bIsChange;
        }

        /// <summary>
        /// CControllayer's audio function
        /// </summary>
        /// <param name="strAudioName"></param>
        public void OnAudioInputChanged(string strAudioName)
        {
            if (string.IsNullOrEmpty(strAudioName))
                return;

            // UVC items apply the input by rebuilding the device through the PIP manager. The name
            // itself is not passed there.
            if (bHasUVCAudio)
            {
                CRecMain.Singleton.ManagerPIP.RebuildAVerDevice(strDisplayName, false);
            }
            else
            {
                // AVer items send the input as an integer code keyed by display name, so
                // strAudioName must be numeric text here.
                Dictionary<string, int> parm = new Dictionary<string, int>() { { this.strDisplayName, Convert.ToInt32(strAudioName) } };
                CRecMain.Singleton.SetAudioMixerInput(CTRL_CMD.AUDIO_SET_INPUT, parm);
            }
        }

        /// <summary>
        /// Get audio strength
        /// </summary>
        /// <returns></returns>
        public int GetAudioStrength()
        {
            int nAvg = 0;
            if (!string.IsNullOrEmpty(strDisplayName))
            {
                // The request is a one-entry dictionary keyed by display name, and on success the
                // control layer's returned dictionary carries the level. A failed call or an empty
                // name returns 0, the same as silence.
                object parm = new Dictionary<string, int>() { { this.strDisplayName, 0 } };
                {
                    var bRes = CControllayer.Singleton.GetCommand(CTRL_CMD.AUDIO_GET_STRENGTH, ref parm);
                    if (bRes)
                        nAvg = ((Dictionary<string, int>)parm)[this.strDisplayName];
                    else
                        CAVerDebug.Log("[AudioMixer] Get strength failed.");
                }
            }

            return nAvg;
        }
        #endregion

        #region Audio Input Type

        /// <summary>
        /// check USB CAPTUREE OR MIC is allow 
        /// filter = 0; GARVIDEX_AC_LRIN ;ok
        /// filter = 4; GARVIDEX_AC_SPDIF_OUT ;ok
        /// </summary>
        /// <param name="eInput"></param>
        /// <returns></returns>
        public bool IsAcceptableAudioType(CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT eInput)
        {
            //if specific function is not enable not need thise fun
            if (!CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(strDisplayName, CDeviceFeatureParser.DeviceFeature.DEVICE_SPECIFIC_FUNC))
                return true;

            object objAudioData = new Dictionary<string, int>() { { this.strDisplayName, 0 } };
            // The command's result is not checked. If the entry keeps its initial 0, the mode test
            // below fails and the input is accepted.
            CControllayer.Singleton.GetCommand(CTRL_CMD.AUDIO_GET_CAPTURE_MIXER, ref objAudioData);

            if (objAudioData.GetType() == typeof(Dictionary<string, int>))
            {
                Dictionary<string, int> dicData = (Dictionary<string, int>)objAudioData;
                // Only capture-mixer mode 2 restricts inputs; in that mode these three codes are
                // rejected and all others accepted.
                if (dicData[strDisplayName] == 2) //specific,only lrin and speaker use,for usb cature or mic use,all compress
                    switch (eInput)
                    {
                        case CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.GARVIDEX_AC_LRIN:
                        case CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.GARVIDEX_AC_SPDIF_OUT:
                        case (CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT)5:
                            return false;
                    }
            }
            return true;
        }
        #endregion


        /// <summary>
        /// 檢查目前是不是可以開啟裝置相關的設定頁，特別是對 Audio Attribute 在 SonyEVI, G500 但還不能用
        /// </summary>
        /// <returns></returns>
        public bool CanShowSettingDialog()
        {
            // GC550 devices allow the dialog unless the selected input's tag is LRIN or 2; with no
            // selection they still return true, though OpenSettingDialog then shows nothing. Brain
            // devices always allow it, and every other setting returns false.
            if (CDeviceFeatureParser.AudioSetting.GC550_Setting == this.eAudioSetting)
            {
                if (this.cbbxAudioInput != null)
                {
                    if (Convert.ToUInt32(this.cbbxAudioInput.Tag) == (int)CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.GARVIDEX_AC_LRIN
                        || 2u == Convert.ToUInt32(this.cbbxAudioInput.Tag))
                        return false;
                }
                return true;
            }
            else if (CDeviceFeatureParser.AudioSetting.Brain_Setting == this.eAudioSetting)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 無論哪個模式都會顯示 Dialog
        /// </summary>
        public void OpenSettingDialog()
        {
            // The dialog is created inside InvokeIfNecessary and shown modally over the main
            // window. Only GC550 and Brain settings open one; any other eAudioSetting returns
            // without a dialog.
            RECentral.CRecMain.Singleton.InvokeIfNecessary(false, () =>
            {
                #region GC550 AudioAdjustmentDlg_GC550
                if (CDeviceFeatureParser.AudioSetting.GC550_Setting == this.eAudioSetting)
                {
                    if (this.cbbxAudioInput == null) return;

                    CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT eInput = (CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT)Convert.ToUInt32(this.cbbxAudioInput.Tag);
                    AudioAdjustmentDlg_GC550 dlg = new AudioAdjustmentDlg_GC550(this.strDisplayName, eInput);
                    dlg.Owner = Application.Current.MainWindow;
                    dlg.ShowDialog();
                }
                #endregion

                #region Brain AudioAdjustmentDlg_GC510

                else if (CDeviceFeatureParser.AudioSetting.Brain_Setting == this.eAudioSetting)
                {
                    if (string.IsNullOrEmpty(this.strDisplayName)) return;

                    AudioAdjustmentDlg_GC510 dlg = new AudioAdjustmentDlg_GC510(this.strDisplayName);
                    dlg.Owner = Application.Current.MainWindow;
                    dlg.ShowDialog();
                }
                #endregion
            });
        }
        /// <summary>
        /// for mute button
        /// </summary>
        public void EnablePreview()
        {
            CAVerDebug.Log("[AudioMixer] bIsDesktopAudio={0}, bIsGroupPreviewOff={1}, bIsGroupRecordOff={2}, bRecord={3}, bPreview={4}", this.bIsDesktopAudio, this.bIsGroupPreviewOff, this.bIsGroupRecordOff, this.bRecord, this.bPreview);

            // Recomputes bEnablePreview from the current flags each time, so the order in which
            // flags were set does not matter.
            CRecMain.Singleton.SetAudioMixerMode(strDisplayName, MIXEROUTPUTTYPE.preview, bEnablePreview);
        }

        /// <summary>
        /// for record button
        /// </summary>
        public void EnableRecord()
        {
            // Preview is refreshed first because bEnableRecord depends on bEnablePreview.
            this.EnablePreview();

            CAVerDebug.Log("[AudioMixer] bIsDtaRecord={0}, bEnablePreview={1}, bEnableRecord={2}", bIsDtaRecord, bEnablePreview, bEnableRecord);

            CRecMain.Singleton.SetAudioMixerMode(strDisplayName, MIXEROUTPUTTYPE.record, this.bEnableRecord);
        }

        /// <summary>
        /// for master audio item control target.
        /// 設定全部音量
        /// </summary>
        /// <param name="nVol"></param>
        public void SetCallbackVol(int nVol)
        {
            nCallbackVol = nVol;
        }

        /// <summary>
        /// 存入註冊碼
        /// </summary>
        /// <param name="eAttribute"></param>
        /// <param name="value"></param>
        private void SaveAudioDeviceInfo(REG_AUDIO_DEVICEINFO eAttribute, object value)
        {
            // The key is computed at call time, so a write made after ResetRegMixerKey goes to the
            // new mixer's location.
            CRegistryManager.Singleton.RegAudioDevInfo.SaveRegAudioDeviceInfo(this.strRegDevKey, this.strDisplayName, eAttribute, value, this.bIsExternal);
        }

        public void SaveAudioDeviceInfo()
        {
            // Snapshot of the per-device settings only; group flags, the callback volume and
            // strength are kept elsewhere or not stored.
            CRegAudioDeviceInfo targetInfo = new CRegAudioDeviceInfo();
            targetInfo.strDisplayName = this.strDisplayName;
            targetInfo.strDeviceName = this.strDeviceName;
            targetInfo.strAudioInput = this.strCurAudioInput;
            targetInfo.bPreview = this.bPreview;
            targetInfo.bRecord = this.bRecord;
            targetInfo.bMute = this.bMute;
            targetInfo.nVolume = this.nVolume;
            targetInfo.nLatency = this.nLatency;
            targetInfo.bSaveMp3 = this.bSaveMp3;
            targetInfo.bIsExternal = this.bIsExternal;
            targetInfo.bIsIndividual = this.bIsIndividual;
            targetInfo.bIsDefaultMicrophone = this.bIsDefaultMicrophone;

            CRegistryManager.Singleton.RegAudioDevInfo.SaveRegAudioDeviceInfo(this.strRegDevKey, this.strDisplayName, targetInfo, this.bIsExternal);
        }

        /// <summary>
        /// 變更 Mode 時，使用
        /// </summary>
        /// <param name="strNewKey"></param>
        public void ResetRegMixerKey(string strNewKey)
        {
            // Writes the whole snapshot under the new key (including the SingleDevice subkey where
            // it applies); the old key's entry is left untouched.
            this.strRegMixerKey = strNewKey;
            SaveAudioDeviceInfo();
        }

        /// <summary>
        /// 除了 Audio strength 不同，其他都一次完成設定
        /// </summary>
        public void Refresh()
        {
            // EnableRecord comes first so both mixer modes are set before the remaining values are
            // sent; strength is never pushed from here.
            EnableRecord();
            CRecMain.Singleton.RefreshAudioDevice(this.strDisplayName, this.nCallbackVol, this.nVolume, this.nLatency, this.bSaveMp3, this.bMute);
        }
    }
}
