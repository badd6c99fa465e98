using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Controllayer;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using VIEW.USER_CONTROL;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// The audio mixer (CRecMain.vmAudioMixer): the audio items of the current scene (capture devices and
    /// PIP sources) and the external audio devices (microphones), each an AudioMixerItemControl over a
    /// CAudioItemCtrlViewModel. The items keep their own settings in the registry under the scene's mixer key
    /// (CAudioItemCtrlModel); the mixer keeps the list and the two groups' record-off switches.
    /// </summary>
    public class CAudioMixerCtrlViewModel : ViewModel
    {
        private ObservableCollection<AudioMixerItemControl> m_obcAudioItems = new ObservableCollection<AudioMixerItemControl>();
        public ObservableCollection<AudioMixerItemControl> obcAudioItems
        {
            get { return m_obcAudioItems; }
            set { m_obcAudioItems = value; OnPropertyChanged("obcAudioItems"); }
        }

        private AudioMixerItemControl m_oSelectedItem;
        public AudioMixerItemControl oSelectedItem
        {
            get { return m_oSelectedItem; }
            set { m_oSelectedItem = value; OnPropertyChanged("oSelectedItem"); }
        }

        private const string EXTERNAL_MIXER_KEY = "External Audio Device Control";

        public bool bIsCapGroupRecordOff
        {
            get { return CRegistryManager.Singleton.RegAudioDevInfo.GetRegAudioMixerInfo(CRecMain.Singleton.GetCurSTName()).bIsCapGroupRecordOff; }
            set { SetGroupRecordOff(false, value); OnPropertyChanged("bIsCapGroupRecordOff"); }
        }

        public bool bIsExtGroupRecordOff
        {
            get { return CRegistryManager.Singleton.RegAudioDevInfo.GetRegAudioMixerInfo(CRecMain.Singleton.GetCurSTName()).bIsExtGroupRecordOff; }
            set { SetGroupRecordOff(true, value); OnPropertyChanged("bIsExtGroupRecordOff"); }
        }

        private void SetGroupRecordOff(bool bExternal, bool bOff)
        {
            CRegistryManager.Singleton.RegAudioDevInfo.SetRegAudioMixerInfo(CRecMain.Singleton.GetCurSTName(),
                bExternal ? REG_AUDIO_DEVICEINFO.IS_EXTGROUP_RECORD_OFF : REG_AUDIO_DEVICEINFO.IS_CAPGROUP_RECORD_OFF, bOff);
            foreach (CAudioItemCtrlViewModel vm in GetItems(bExternal))
            {
                vm.bIsGroupRecordOff = bOff;
            }
        }

        private IEnumerable<CAudioItemCtrlViewModel> GetItems(bool bExternal)
        {
            return obcAudioItems.Select(x => x.ViewModel).Where(x => x != null && x.bIsExternal == bExternal).ToList();
        }

        private AudioMixerItemControl FindItem(string strDisplayName)
        {
            return obcAudioItems.FirstOrDefault(x => x.ViewModel != null && x.ViewModel.strDisplayName == strDisplayName);
        }

        private void RemoveItem(AudioMixerItemControl item, bool bDeleteSetting)
        {
            CAudioItemCtrlViewModel vm = item.ViewModel;
            obcAudioItems.Remove(item);
            if (oSelectedItem == item)
            {
                oSelectedItem = null;
            }
            if (vm != null)
            {
                if (bDeleteSetting)
                {
                    CRegistryManager.Singleton.RegAudioDevInfo.DeleteAudioDeviceInfo(vm.Model.strRegDevKey, vm.strDisplayName, vm.bIsExternal);
                }
                vm.Dispose();
            }
        }

        /// <summary>
        /// a new audio item; bDefaultBalance: it starts at the full volume instead of its saved one
        /// </summary>
        public void AddItemControl(string strDisplayName, string strDeviceName, bool bIsExternal, bool bIsIndividual = false, bool bDefaultBalance = false)
        {
            if (string.IsNullOrEmpty(strDisplayName) || FindItem(strDisplayName) != null)
            {
                return;
            }
            CAudioItemCtrlViewModel vm = new CAudioItemCtrlViewModel(strDisplayName, strDeviceName, bIsExternal, bIsIndividual);
            if (bDefaultBalance)
            {
                vm.nVolume = 100;
            }
            CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                obcAudioItems.Add(new AudioMixerItemControl() { ViewModel = vm });
            });
        }

        public void DeleteItemControl(string strDisplayName)
        {
            AudioMixerItemControl item = FindItem(strDisplayName);
            if (item != null)
            {
                CRecMain.Singleton.InvokeIfNecessary(true, () => RemoveItem(item, true));
            }
        }

        /// <summary>
        /// removes the selected item of the capture (false) or external (true) group; an external device only when it may be
        /// </summary>
        public void DeleteSelItemControl(bool bIsExternal)
        {
            if (oSelectedItem == null || oSelectedItem.ViewModel == null || oSelectedItem.ViewModel.bIsExternal != bIsExternal)
            {
                return;
            }
            if (bIsExternal && !oSelectedItem.ViewModel.AllowExternalDeviceDelete)
            {
                return;
            }
            RemoveItem(oSelectedItem, true);
        }

        public void ForceDeleteExternalDevice()
        {
            if (oSelectedItem != null && oSelectedItem.ViewModel != null && oSelectedItem.ViewModel.bIsExternal)
            {
                RemoveItem(oSelectedItem, true);
            }
        }

        /// <summary>
        /// the items of a scene (the current one unless named), with the external devices
        /// </summary>
        public void ReloadAudioMixerItems(string strSceneName = null)
        {
            string strScene = string.IsNullOrEmpty(strSceneName) ? CRecMain.Singleton.GetCurSTName() : strSceneName;
            CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                foreach (AudioMixerItemControl item in obcAudioItems.ToList())
                {
                    RemoveItem(item, false);
                }
                CRegistryAudioDevice oReg = CRegistryManager.Singleton.RegAudioDevInfo;
                foreach (string strKey in oReg.GetAudioDeviceInfoList(strScene))
                {
                    CRegAudioDeviceInfo info = oReg.GetRegAudioDeviceInfo(strScene, strKey);
                    AddItemControl(info.strDisplayName, info.strDeviceName, false, info.bIsIndividual);
                }
                foreach (string strKey in oReg.GetAudioExternalDeviceInfoList())
                {
                    CRegAudioDeviceInfo info = oReg.GetRegAudioDeviceInfo(strScene, strKey, true);
                    AddItemControl(info.strDisplayName, info.strDeviceName, true, info.bIsIndividual);
                }
            });
        }

        public void SaveAudioMixerItems()
        {
            foreach (AudioMixerItemControl item in obcAudioItems)
            {
                if (item.ViewModel != null)
                {
                    item.ViewModel.SaveAudioDeviceInfo();
                }
            }
        }

        /// <summary>
        /// the mixer settings of a scene that goes away
        /// </summary>
        public void DeleteAudioMixerItems(string strSceneName)
        {
            CRegistryManager.Singleton.RegAudioDevInfo.DeleteAudioMixerInfo(strSceneName);
        }

        /// <summary>
        /// a capture device plugged in (true) or out (false)
        /// </summary>
        public void CheckCapDeviceExist(string strDisplayName, bool bExist)
        {
            AudioMixerItemControl item = FindItem(strDisplayName);
            if (item != null && item.ViewModel != null)
            {
                item.ViewModel.bDeviceNotExist = !bExist;
            }
        }

        public void EnableAudioInputSelection(bool bEnable)
        {
            foreach (CAudioItemCtrlViewModel vm in GetItems(false))
            {
                vm.bEnableAudioInputSelection = bEnable;
            }
        }

        /// <summary>
        /// the device's item shows its state again
        /// </summary>
        public void RefreshDeviceStatus(string strDisplayName)
        {
            AudioMixerItemControl item = FindItem(strDisplayName);
            if (item != null && item.ViewModel != null)
            {
                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    item.ViewModel.Model.Refresh();
                    item.ViewModel.OnPropertyChanged(null);
                });
            }
        }

        /// <summary>
        /// selects the audio input (its value in the input list's Tag) of a capture device's item
        /// </summary>
        public void SetAudioMixerInput(string strDisplayName, string strAudioInput)
        {
            AudioMixerItemControl item = FindItem(strDisplayName);
            if (item == null || item.ViewModel == null)
            {
                return;
            }
            VIEWMODELS.VMPARAMETER.ComboBoxItemData input = item.ViewModel.obcAudioInput.FirstOrDefault(x => x.Tag != null && x.Tag.ToString() == strAudioInput);
            if (input != null)
            {
                item.ViewModel.cbbxAudioInput = input;
            }
        }

        /// <summary>
        /// external devices stop recording (before another microphone is chosen)
        /// </summary>
        public void MuteAllExternalAudioDevice()
        {
            foreach (CAudioItemCtrlViewModel vm in GetItems(true))
            {
                vm.bRecord = false;
                vm.SaveAudioDeviceInfo();
            }
        }

        /// <summary>
        /// the external device picked in the setup wizard: its item records from then on (CAudioItemCtrlModel reads it)
        /// </summary>
        public void SaveElfSettingAudioDevice(string strDisplayName, string strDeviceName)
        {
            CRegistryManager.Singleton.RegAudioDevInfo.SaveElfSettingAudioDevice(EXTERNAL_MIXER_KEY, "DeviceName", strDeviceName);
        }

        public void SaveElfSettingExtGroupRecOff(bool bOff)
        {
            CRegistryManager.Singleton.RegAudioDevInfo.SetRegAudioMixerInfo(CRecMain.Singleton.GetCurSTName(), REG_AUDIO_DEVICEINFO.IS_EXTGROUP_RECORD_OFF, bOff);
        }

        public void SaveDefaultMicrophoneRecordEnable(bool bRecord)
        {
            foreach (CAudioItemCtrlViewModel vm in GetItems(true).Where(x => x.bIsDefaultMicrophone))
            {
                vm.bRecord = bRecord;
                vm.SaveAudioDeviceInfo();
            }
        }

        /// <summary>
        /// the item of the system's default microphone: added (bAdd) or taken away, recording or not
        /// </summary>
        public void SetDefaultMicrophoneItemControl(bool bAdd = true, bool bRecord = false)
        {
            CAudioItemCtrlViewModel vmMic = GetItems(true).FirstOrDefault(x => x.bIsDefaultMicrophone);
            if (!bAdd)
            {
                if (vmMic != null)
                {
                    DeleteItemControl(vmMic.strDisplayName);
                }
                return;
            }
            if (vmMic == null)
            {
                string strMicName = SystemSoundDevice.SystemAudioSpeakerInfo.GetDefaultMicroFrindlyName();
                if (string.IsNullOrEmpty(strMicName))
                {
                    return;
                }
                vmMic = new CAudioItemCtrlViewModel(strMicName, strMicName, true, false, true);
                CRecMain.Singleton.InvokeIfNecessary(true, () => obcAudioItems.Add(new AudioMixerItemControl() { ViewModel = vmMic }));
            }
            if (bRecord)
            {
                vmMic.bRecord = true;
            }
        }

        /// <summary>
        /// the item of the desktop audio (what the computer plays), in the capture group
        /// </summary>
        public void SetDtaItemControl()
        {
            if (GetItems(false).Any(x => x.bIsDesktopAudio))
            {
                return;
            }
            string strSpeaker;
            if (SystemSoundDevice.SystemAudioSpeakerInfo.GetDefaultSpeaker(out strSpeaker))
            {
                AddItemControl(ControllayerConstance.DTA_DISPLAYNAME, strSpeaker, false, true);
            }
        }

        /// <summary>
        /// the system's default microphone (bMicrophone) or speaker changed: bExist says whether there is one now, strName its name
        /// </summary>
        public void UpdateDefaultAUdioItemControl(bool bMicrophone, bool bExist, string strName)
        {
            CAudioItemCtrlViewModel vm = bMicrophone ? GetItems(true).FirstOrDefault(x => x.bIsDefaultMicrophone)
                                                     : GetItems(false).FirstOrDefault(x => x.bIsDesktopAudio);
            if (vm == null)
            {
                return;
            }
            CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                vm.bDeviceNotExist = !bExist;
                if (bExist && !string.IsNullOrEmpty(strName))
                {
                    vm.UpdateViewModelName(strName);
                }
            });
        }

        /// <summary>
        /// external devices are previewed on the capture page only
        /// </summary>
        public void StopExternalDeviceForPageChanged()
        {
            foreach (CAudioItemCtrlViewModel vm in GetItems(true))
            {
                vm.Model.StartBlank();
            }
        }

        public void StartExternalDeviceForPageChagned()
        {
            foreach (CAudioItemCtrlViewModel vm in GetItems(true))
            {
                vm.Model.StartPreview();
            }
        }
    }
}
