/*
 * Reads, writes and deletes audio device and audio mixer settings under a fixed key in the current
 * user's registry hive, with all access going through RegistryAdapter. Per-device settings live at
 * base\subkey\displayname, or at base\External Audio Device Control\displayname when the external
 * flag is set. Mixer-wide settings sit at the base key, under base\subkey, or at the base path
 * followed by a trailing backslash, depending on the attribute. Flags are read as nullable ints
 * and turned into bools, and a missing value leaves the caller's default in place. The
 * single-attribute and whole-record methods use the same path for each attribute, so a value
 * written through one is read back by the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace RECentral.REGISTRY
{
    public class CRegistryAudioDevice
    {
        /// <summary>
        /// Hive used by every method, combined with s_path to form each key path.
        /// </summary>
        protected RegistryKey s_category = Registry.CurrentUser;
        protected string s_path = @"SOFTWARE\DorteRo\RECentral 4\AudioMixer";
        
        /// <summary>
        /// Strips backslashes so the display name forms a single key level instead of nested keys.
        /// For example, "Line In\Mic" becomes "Line InMic", and two names differing only by
        /// backslashes share one key. A null name throws from Replace.
        /// </summary>
        private string SimplifyDisplayName(string _strDisplayName)
        {
            string strRet = _strDisplayName.Replace("\\", "");

            return strRet;
        }

        /// <summary>
        /// AudioMixerHelper  Delete Audio Mixer Subkey 
        /// </summary>
        /// <param name="_strSubKey"></param>
        public void DeleteAudioMixerInfo(string _strSubKey)
        {
            // A null or empty subkey returns without deleting, so the path never reduces to the
            // base key plus a bare separator.
            if (string.IsNullOrEmpty(_strSubKey))
            {
                return;
            } 

            string strSubKey = string.Format(@"{0}\{1}", s_path, _strSubKey);
            RegistryAdapter.DeleteTree(s_category, strSubKey);
        }

        /// <summary>
        /// Rename SubKeyName
        /// </summary>
        /// <param name="_strOriSubKey"></param>
        /// <param name="_strNewSubKey"></param>
        public void RenameRegKeyName(string _strOriSubKey, string _strNewSubKey)
        {
            if (string.IsNullOrEmpty(_strOriSubKey) || string.IsNullOrEmpty(_strNewSubKey))
            {
                return;
            }

            string strOriSubKey = string.Format(@"{0}\{1}", s_path, _strOriSubKey);
            string strNewSubKey = string.Format(@"{0}\{1}", s_path, _strNewSubKey);

            // The copy has to finish before the delete, otherwise the original data would be gone
            // before it was copied.
            RegistryAdapter.CopyTree(s_category, strOriSubKey, strNewSubKey);
            RegistryAdapter.DeleteTree(s_category, strOriSubKey);
        }

        /// <summary>
        /// GetAudioDeviceInfoList
        /// </summary>
        /// <param name="_strSubKey"></param>
        public List<string> GetAudioDeviceInfoList(string _strSubKey)
        {
            List<string> strList = new List<string>();
            string strSubKey = string.Format(@"{0}\{1}", s_path, _strSubKey);
            
            // When ListSubKey returns null, the caller gets an empty list rather than null.
            string[] arrList = RegistryAdapter.ListSubKey(s_category, strSubKey);
            if (arrList != null)
            {
                foreach (var item in arrList)
                {
                    strList.Add(item);
                }
            }

            return strList;
        }

        /// <summary>
        /// GetAudioExternalDeviceInfoList
        /// </summary>
        public List<string> GetAudioExternalDeviceInfoList()
        {
            List<string> strList = new List<string>();
            // The fixed subkey name is the same one the device methods switch to when bIsExternal
            // is true.
            string strSubKey = string.Format(@"{0}\{1}", s_path, "External Audio Device Control");

            string[] arrList = RegistryAdapter.ListSubKey(s_category, strSubKey);
            if (arrList != null)
            {
                foreach (var item in arrList)
                {
                    strList.Add(item);
                }
            }

            return strList;
        }
        
        public void DeleteAudioDeviceInfo(string _strSubKey, string _strDisplayName, bool bIsExternal = false)
        {
            // Only _strSubKey is checked, so an empty subkey also skips an external delete even
            // though that path does not use it.
            if (string.IsNullOrEmpty(_strSubKey))
            {
                return;
            }

            // For subkey "Capture" and name "Mic\1" this gives s_path\Capture\Mic1; with
            // bIsExternal it becomes s_path\External Audio Device Control\Mic1.
            string strSubKey = string.Format(@"{0}\{1}\{2}", s_path, _strSubKey, SimplifyDisplayName(_strDisplayName));
            if (bIsExternal)
            {
                strSubKey = string.Format(@"{0}\{1}\{2}", s_path, "External Audio Device Control", SimplifyDisplayName(_strDisplayName));
            }

            RegistryAdapter.DeleteTree(s_category, strSubKey);
        }

        /// <summary>
        /// get device info as type T
        /// </summary>  
        public T GetRegAudioDeviceInfo<T>(string _strSubKey, string _strDisplayName, REG_AUDIO_DEVICEINFO _eDevInfoAttribute, bool bIsExternal = false)
        {
            string strSubKey = string.Format(@"{0}\{1}\{2}", s_path, _strSubKey, SimplifyDisplayName(_strDisplayName));
            if (bIsExternal)
            {
                strSubKey = string.Format(@"{0}\{1}\{2}", s_path, "External Audio Device Control", SimplifyDisplayName(_strDisplayName));
            }

            // Boxed default(T) is returned when the attribute is not listed or nothing usable was
            // read, for example false for bool and null for string. When a value is found, the
            // final cast must match the case's type: reading AUDIO_MUTE as int throws
            // InvalidCastException, while a missing AUDIO_MUTE read as int returns 0.
            object objValue = default(T);
            switch (_eDevInfoAttribute)
            {
                case REG_AUDIO_DEVICEINFO.ENABLE_PREVIEW:
                case REG_AUDIO_DEVICEINFO.ENABLE_RECORD:
                case REG_AUDIO_DEVICEINFO.AUDIO_MUTE:
                case REG_AUDIO_DEVICEINFO.SAVE_MP3:
                case REG_AUDIO_DEVICEINFO.IS_EXTERNAL:
                case REG_AUDIO_DEVICEINFO.IS_INDIVIDUAL:
                case REG_AUDIO_DEVICEINFO.IS_DEFAULT_MICROPHONE:
                    {
                        int? nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, _eDevInfoAttribute);
                        if (nValue != null)
                        {
                            // Any nonzero stored number converts to true and 0 converts to false.
                            objValue = Convert.ToBoolean(nValue.Value);
                        }
                    }
                    break;
                case REG_AUDIO_DEVICEINFO.DISPLAYNAME:
                case REG_AUDIO_DEVICEINFO.DEVICENAME:
                case REG_AUDIO_DEVICEINFO.AUDIO_INPUT:
                    {
                        string strValue = RegistryAdapter.Read<string>(s_category, strSubKey, _eDevInfoAttribute);
                        // An empty string is treated like a missing value.
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            objValue = strValue;
                        }
                    }
                    break;
                case REG_AUDIO_DEVICEINFO.AUDIO_VOLUME:
                case REG_AUDIO_DEVICEINFO.AUDIO_LATENCY:
                    {
                        int? nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, _eDevInfoAttribute);
                        if (nValue != null)
                        {
                            objValue = nValue.Value;
                        }
                    }
                    break;
            }

            return (T)objValue;
        }

        /// <summary>
        /// GetRegAudioEnablePreview
        /// </summary>
        /// <param name="_strSubKey"></param>
        /// <param name="_strDisplayName"></param>
        /// <returns></returns>
        public bool GetRegAudioEnablePreviewValue(string _strSubKey, string _strDisplayName, ref bool bEnablePreview, bool bIsExternal = false)
        {
            // Returns whether the value existed. bEnablePreview is written only in that case, so
            // whatever the caller passed in acts as the fallback.
            string strSubKey = string.Format(@"{0}\{1}\{2}", s_path, _strSubKey, SimplifyDisplayName(_strDisplayName));
            if (bIsExternal)
            {
                strSubKey = string.Format(@"{0}\{1}\{2}", s_path, "External Audio Device Control", SimplifyDisplayName(_strDisplayName));
            }

            bool bRet = false;
            int? nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.ENABLE_PREVIEW);
            if (nValue != null)
            {
                bEnablePreview = Convert.ToBoolean(nValue.Value);
                InfoTracker.CAVerDebug.Log("[TestAudio] 1 bPreview = {0}", nValue.Value);
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Get Info from registry, capture and external audio.
        /// </summary>
        /// <param name="_strSubKey"></param>
        /// <param name="_strDisplayName"></param>
        /// <returns></returns>
        public CRegAudioDeviceInfo GetRegAudioDeviceInfo(string _strSubKey, string _strDisplayName, bool bIsExternal = false)
        {
            string strSubKey = string.Format(@"{0}\{1}\{2}", s_path, _strSubKey, SimplifyDisplayName(_strDisplayName));
            if (bIsExternal)
            {
                strSubKey = string.Format(@"{0}\{1}\{2}", s_path, "External Audio Device Control", SimplifyDisplayName(_strDisplayName));
            }

            // Fields start from the CRegAudioDeviceInfo defaults, and each read below overwrites a
            // field only when the registry holds a value for it.
            CRegAudioDeviceInfo info = new CRegAudioDeviceInfo();

            // DisplayName
            string strValue = RegistryAdapter.Read<string>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.DISPLAYNAME);
            if (!string.IsNullOrEmpty(strValue))
            {
                info.strDisplayName = strValue;
            }

            // DeviceName
            strValue = RegistryAdapter.Read<string>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.DEVICENAME);
            if (!string.IsNullOrEmpty(strValue))
            {
                info.strDeviceName = strValue;
            }

            // IsExternal
            int? nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.IS_EXTERNAL);
            if (nValue != null)
            {
                info.bIsExternal = Convert.ToBoolean(nValue.Value);
            }

            // IsIndividual
            nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.IS_INDIVIDUAL);
            if (nValue != null)
            {
                info.bIsIndividual = Convert.ToBoolean(nValue.Value);
            }

            // IsDefaultMicrophone
            nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.IS_DEFAULT_MICROPHONE);
            if (nValue != null)
            {
                info.bIsDefaultMicrophone = Convert.ToBoolean(nValue.Value);
            }

            // AudioInput
            strValue = RegistryAdapter.Read<string>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.AUDIO_INPUT);
            if (!string.IsNullOrEmpty(strValue))
            {
                info.strAudioInput = strValue;
            }

            // ENABLE_PREVIEW  

            nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.ENABLE_PREVIEW);
            if (nValue != null)
            {
                info.bPreview = Convert.ToBoolean(nValue.Value);
                InfoTracker.CAVerDebug.Log("[TestAudio] 1 bPreview = {0}", info.bPreview);
            }
            else if (info.bIsExternal)
            {
                info.bPreview = false;

                InfoTracker.CAVerDebug.Log("[TestAudio] 2 bPreview = {0}", info.bPreview);

            }

            InfoTracker.CAVerDebug.Log("[TestAudio] bPreview = {0}", info.bPreview);

            // ENABLE_RECORD
            nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.ENABLE_RECORD);
            if (nValue != null)
            {
                info.bRecord = Convert.ToBoolean(nValue.Value);
            }

            // AUDIO_MUTE
            nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.AUDIO_MUTE);
            if (nValue != null)
            {
                info.bMute = Convert.ToBoolean(nValue.Value);
            }

            // AUDIO_VOLUME
            nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.AUDIO_VOLUME);
            if (nValue != null)
            {
                info.nVolume = (int)nValue;
            }

            // AudioLatency
            nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.AUDIO_LATENCY);
            if (nValue != null)
            {
                info.nLatency = (int)nValue;

            }

            // SaveToMp3
            nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.SAVE_MP3);
            if (nValue != null)
            {
                info.bSaveMp3 = Convert.ToBoolean(nValue.Value);

            }

            return info;
        }

        /// <summary>
        /// Set Audio Mixer Info
        /// </summary>
        /// <param name="_strSubKey"></param>
        /// <param name="_eDevInfoAttribute"></param>
        /// <param name="bValue"></param>
        public void SetRegAudioMixerInfo(string _strSubKey, REG_AUDIO_DEVICEINFO _eDevInfoAttribute, bool bValue)
        {
            // Only the two record-off flags are written, stored as 0 or 1 via Convert.ToInt32; any
            // other attribute is ignored without error.
            string strSubKey = string.Format(@"{0}\{1}", s_path, _strSubKey);
            switch (_eDevInfoAttribute)
            {
                case REG_AUDIO_DEVICEINFO.IS_CAPGROUP_RECORD_OFF:
                case REG_AUDIO_DEVICEINFO.IS_EXTGROUP_RECORD_OFF:
                    {
                        RegistryAdapter.Write(s_category, strSubKey, _eDevInfoAttribute, Convert.ToInt32(bValue));
                    }
                    break;
            }
        }

        /// <summary>
        /// Get Audio Mixer Info
        /// </summary>
        /// <param name="_strSubKey"></param>
        /// <param name="_eDevInfoAttribute"></param>
        /// <param name="bValue"></param>
        public bool GetRegAudioMixerInfo(string _strSubKey, REG_AUDIO_DEVICEINFO _eDevInfoAttribute, ref bool bValue)
        {
            // Returns true only when a value was found, and bValue is left untouched otherwise.
            // IS_GROUP_PREVIEW_OFF is read from the base key whatever _strSubKey is.
            bool bRet = false;
            string strSubKey = string.Format(@"{0}\{1}", s_path, _strSubKey);
            switch (_eDevInfoAttribute)
            {
                case REG_AUDIO_DEVICEINFO.IS_GROUP_PREVIEW_OFF:
                    {
                        int? nValue = RegistryAdapter.Read<int?>(s_category, s_path, _eDevInfoAttribute);
                        if (nValue != null)
                        {
                            bValue = Convert.ToBoolean(nValue.Value);
                            bRet = true;
                        }
                    }
                    break;
                case REG_AUDIO_DEVICEINFO.IS_CAPGROUP_RECORD_OFF:
                case REG_AUDIO_DEVICEINFO.IS_EXTGROUP_RECORD_OFF:
                case REG_AUDIO_DEVICEINFO.IS_DTA_RECORD:
                    {
                        int? nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, _eDevInfoAttribute);
                        if (nValue != null)
                        {
                            bValue = Convert.ToBoolean(nValue.Value);
                            bRet = true;
                        }
                    }
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Get Audio Mixer Info
        /// </summary>
        /// <param name="_strSubKey"></param>
        /// <param name="_eDevInfoAttribute"></param>
        public T GetRegAudioMixerInfo<T>(string _strSubKey, REG_AUDIO_DEVICEINFO _eDevInfoAttribute)
        {
            string strSubKey = string.Format(@"{0}\{1}", s_path, _strSubKey);
            // Base path with a trailing backslash, used for the two group volumes here and in both
            // save methods.
            string strSubKey2 = string.Format(@"{0}\", s_path);

            // Same default and cast rules as the device reader: a missing value or an unlisted
            // attribute returns default(T), and a type mismatch on a found value throws.
            object objValue = default(T);
            switch (_eDevInfoAttribute)
            {
                case REG_AUDIO_DEVICEINFO.IS_GROUP_PREVIEW_OFF:
                    {
                        int? nValue = RegistryAdapter.Read<int?>(s_category, s_path, _eDevInfoAttribute);
                        if (nValue != null)
                        {
                            objValue = Convert.ToBoolean(nValue.Value);
                        }
                    }
                    break;
                case REG_AUDIO_DEVICEINFO.IS_CAPGROUP_RECORD_OFF:
                case REG_AUDIO_DEVICEINFO.IS_EXTGROUP_RECORD_OFF:
                case REG_AUDIO_DEVICEINFO.IS_DTA_RECORD:
                    {
                        int? nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, _eDevInfoAttribute);
                        if (nValue != null)
                        {
                            objValue = Convert.ToBoolean(nValue.Value);
                        }
                    }
                    break;
                case REG_AUDIO_DEVICEINFO.CAPGROUP_VOLUME:
                case REG_AUDIO_DEVICEINFO.EXTGROUP_VOLUME:
                    {
                        int? nValue = RegistryAdapter.Read<int?>(s_category, strSubKey2, _eDevInfoAttribute);
                        if (nValue != null)
                        {
                            objValue = nValue.Value;
                        }
                    }
                    break;
            }

            return (T)objValue;
        }

        /// <summary>
        /// Get Audio Mixer Info
        /// </summary>
        /// <param name="_strSubKey"></param>
        public CRegAudioMixerInfo GetRegAudioMixerInfo(string _strSubKey)
        {
            string strSubKey = string.Format(@"{0}\{1}", s_path, _strSubKey);
            string strSubKey2 = string.Format(@"{0}\", s_path);

            // Missing values keep the CRegAudioMixerInfo defaults, for example external group
            // record off true and both volumes 100.
            CRegAudioMixerInfo info = new CRegAudioMixerInfo();

            {
                // IS_GROUP_PREVIEW_OFF
                int? nValue = RegistryAdapter.Read<int?>(s_category, s_path, REG_AUDIO_DEVICEINFO.IS_GROUP_PREVIEW_OFF);
                if (nValue != null)
                {
                    info.bIsGroupPreviewOff = Convert.ToBoolean(nValue.Value);
                }

                // IS_CAPGROUP_RECORD_OFF
                nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.IS_CAPGROUP_RECORD_OFF);
                if (nValue != null)
                {
                    info.bIsCapGroupRecordOff = Convert.ToBoolean(nValue.Value);
                }

                // CAPGROUP_VOLUME
                nValue = RegistryAdapter.Read<int?>(s_category, strSubKey2, REG_AUDIO_DEVICEINFO.CAPGROUP_VOLUME);
                if (nValue != null)
                {
                    info.nCapGroupVolume = (int)nValue;
                }


                // IS_EXTGROUP_RECORD_OFF
                nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.IS_EXTGROUP_RECORD_OFF);
                if (nValue != null)
                {
                    info.bIsExtGroupRecordOff = Convert.ToBoolean(nValue.Value);
                }

                // EXTGROUP_VOLUME
                nValue = RegistryAdapter.Read<int?>(s_category, strSubKey2, REG_AUDIO_DEVICEINFO.EXTGROUP_VOLUME);
                if (nValue != null)
                {
                    info.nExtGroupVolume = (int)nValue;
                }

                // IS_DTA_RECORD
                nValue = RegistryAdapter.Read<int?>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.IS_DTA_RECORD);
                if (nValue != null)
                {
                    info.bIsDtaRecord = Convert.ToBoolean(nValue.Value);
                }

                return info;
            }
        }

        /// <summary>
        /// SaveRegAudioDeviceInfo
        /// </summary>
        /// <param name="_strSubKey"></param>
        /// <param name="_eDevInfoAttribute"></param>
        /// <param name="_objValue"></param>
        public void SaveRegAudioDeviceInfo(string _strSubKey, string _strDisplayName, REG_AUDIO_DEVICEINFO _eDevInfoAttribute, object _objValue, bool bIsExternal = false)
        {
            // The conversion is chosen per attribute. For example, int 0 for AUDIO_MUTE stores
            // false, and the string "75" for AUDIO_VOLUME stores 75. A null _objValue becomes
            // false, an empty string or 0. Unlisted attributes write nothing.
            string strSubKey = string.Format(@"{0}\{1}\{2}", s_path, _strSubKey, SimplifyDisplayName(_strDisplayName));
            if (bIsExternal)
            {
                strSubKey = string.Format(@"{0}\{1}\{2}", s_path, "External Audio Device Control", SimplifyDisplayName(_strDisplayName));
            }

            switch (_eDevInfoAttribute)
            {
                case REG_AUDIO_DEVICEINFO.ENABLE_PREVIEW:
                case REG_AUDIO_DEVICEINFO.ENABLE_RECORD:
                case REG_AUDIO_DEVICEINFO.AUDIO_MUTE:
                case REG_AUDIO_DEVICEINFO.SAVE_MP3:
                case REG_AUDIO_DEVICEINFO.IS_EXTERNAL:
                case REG_AUDIO_DEVICEINFO.IS_INDIVIDUAL:
                case REG_AUDIO_DEVICEINFO.IS_DEFAULT_MICROPHONE:
                    {
                        RegistryAdapter.Write(s_category, strSubKey, _eDevInfoAttribute, Convert.ToBoolean(_objValue));
                    }
                    break;
                case REG_AUDIO_DEVICEINFO.DISPLAYNAME:
                case REG_AUDIO_DEVICEINFO.DEVICENAME:
                case REG_AUDIO_DEVICEINFO.AUDIO_INPUT:
                    {
                        RegistryAdapter.Write(s_category, strSubKey, _eDevInfoAttribute, Convert.ToString(_objValue));
                    }
                    break;
                case REG_AUDIO_DEVICEINFO.AUDIO_VOLUME:
                case REG_AUDIO_DEVICEINFO.AUDIO_LATENCY:
                    {
                        RegistryAdapter.Write(s_category, strSubKey, _eDevInfoAttribute, Convert.ToInt32(_objValue));
                    }
                    break;
            }
        }

        /// <summary>
        /// SaveRegAudioDeviceInfo
        /// </summary>
        /// <param name="_strSubKey"></param>
        /// <param name="_strDisplayName"></param>
        /// <param name="info"></param>
        public void SaveRegAudioDeviceInfo(string _strSubKey, string _strDisplayName, CRegAudioDeviceInfo info, bool bIsExternal = false)
        {
            // All twelve fields are written unconditionally, so any defaults still in info
            // overwrite what was stored. A null info throws.
            string strSubKey = string.Format(@"{0}\{1}\{2}", s_path, _strSubKey, SimplifyDisplayName(_strDisplayName));
            if (bIsExternal)
            {
                strSubKey = string.Format(@"{0}\{1}\{2}", s_path, "External Audio Device Control", SimplifyDisplayName(_strDisplayName));
            }

            // strDisplayName
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.DISPLAYNAME, info.strDisplayName);

            // strDeviceName
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.DEVICENAME, info.strDeviceName);

            //  strAudioInput
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.AUDIO_INPUT, info.strAudioInput);

            // bPreview
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.ENABLE_PREVIEW, info.bPreview);

            // bRecord
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.ENABLE_RECORD, info.bRecord);

            // bMute
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.AUDIO_MUTE, info.bMute);

            // nVolume
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.AUDIO_VOLUME, info.nVolume);

            // nLatency
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.AUDIO_LATENCY, info.nLatency);

            // bSaveMp3
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.SAVE_MP3, info.bSaveMp3);

            // IsExternal
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.IS_EXTERNAL, info.bIsExternal);

            // IsIndividual
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.IS_INDIVIDUAL, info.bIsIndividual);

            // IsDefaultMicrophone
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.IS_DEFAULT_MICROPHONE, info.bIsDefaultMicrophone);
        }

        /// <summary>
        /// DeleteRegAudioMixerInfo
        /// </summary>
        /// <param name="_strSubKey"></param>
        /// <param name="eKeyName"></param>
        public void DeleteRegAudioMixerInfo(string _strSubKey, REG_AUDIO_DEVICEINFO eKeyName)
        {
            if (string.IsNullOrEmpty(_strSubKey))
            {
                return;
            }

            // Removes one named value, taken from EnumHelper.GetDescription for eKeyName, rather
            // than the whole key.
            string strSubKey = string.Format(@"{0}\{1}", s_path, _strSubKey);
            RegistryAdapter.Delete(s_category, strSubKey, InfoTracker.EnumHelper.GetDescription(eKeyName));
        }

        /// <summary>
        /// ELF设置Audio设备
        /// </summary>
        /// <param name="_strSubKey"></param>
        public void SaveElfSettingAudioDevice(string _strSubKey, string strKeyName, string strName)
        {
            // The name is stored as the DEVICENAME value under base\subkey, the slot
            // GetElfSettingAudioDevice reads back.
            string strSubKey = string.Format(@"{0}\{1}", s_path, _strSubKey);
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.DEVICENAME, strName);
        }

        /// <summary>
        /// 获取ELF设置的Audio设备
        /// </summary>
        /// <returns></returns>
        public string GetElfSettingAudioDevice(string _strSubKey, string strKeyName)
        {
            // Returns an empty string, never null, when the value is missing or empty.
            string strRetvalue = string.Empty;

            string strSubKey = string.Format(@"{0}\{1}", s_path, _strSubKey);
            string strValue = RegistryAdapter.Read<string>(s_category, strSubKey, REG_AUDIO_DEVICEINFO.DEVICENAME);
            if (!string.IsNullOrEmpty(strValue))
            {
                strRetvalue = strValue;
            }

            return strRetvalue;
        }

        /// <summary>
        /// SaveRegAudioMixerInfo
        /// </summary>
        /// <param name="_strSubKey"></param>
        /// <param name="_eDevInfoAttribute"></param>
        /// <param name="_objValue"></param>
        public void SaveRegAudioMixerInfo(string _strSubKey, REG_AUDIO_DEVICEINFO _eDevInfoAttribute, object _objValue)
        {
            string strSubKey = string.Format(@"{0}\{1}", s_path, _strSubKey);
            // Each attribute is routed to the same path its reader uses: preview-off to the base
            // key, record flags to base\subkey, volumes to strSubKey2.
            string strSubKey2 = string.Format(@"{0}\", s_path);

            switch (_eDevInfoAttribute)
            {
                case REG_AUDIO_DEVICEINFO.IS_GROUP_PREVIEW_OFF:
                    {
                        RegistryAdapter.Write(s_category, s_path, _eDevInfoAttribute, Convert.ToBoolean(_objValue));
                    }
                    break;
                case REG_AUDIO_DEVICEINFO.IS_CAPGROUP_RECORD_OFF:
                case REG_AUDIO_DEVICEINFO.IS_EXTGROUP_RECORD_OFF:
                case REG_AUDIO_DEVICEINFO.IS_DTA_RECORD:
                    {
                        RegistryAdapter.Write(s_category, strSubKey, _eDevInfoAttribute, Convert.ToBoolean(_objValue));
                    }
                    break;
                case REG_AUDIO_DEVICEINFO.CAPGROUP_VOLUME:
                case REG_AUDIO_DEVICEINFO.EXTGROUP_VOLUME:
                    {
                        RegistryAdapter.Write(s_category, strSubKey2, _eDevInfoAttribute, Convert.ToInt32(_objValue));
                    }
                    break;
            }
        }

        /// <summary>
        /// SaveRegAudioMixerInfo
        /// </summary>
        /// <param name="_strSubKey"></param>
        /// <param name="info"></param>
        public void SaveRegAudioMixerInfo(string _strSubKey, CRegAudioMixerInfo info)
        {
            // Writes every mixer field at the paths GetRegAudioMixerInfo reads, so a saved record
            // round-trips through it.
            string strSubKey = string.Format(@"{0}\{1}", s_path, _strSubKey);
            string strSubKey2 = string.Format(@"{0}\", s_path);

            // IS_GROUP_PREVIEW_OFF
            RegistryAdapter.Write(s_category, s_path, REG_AUDIO_DEVICEINFO.IS_GROUP_PREVIEW_OFF, info.bIsGroupPreviewOff);

            // IS_CAPGROUP_RECORD_OFF
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.IS_CAPGROUP_RECORD_OFF, info.bIsCapGroupRecordOff);

            // CAPGROUP_VOLUME
            RegistryAdapter.Write(s_category, strSubKey2, REG_AUDIO_DEVICEINFO.CAPGROUP_VOLUME, info.nCapGroupVolume);

            // IS_EXTGROUP_RECORD_OFF
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.IS_EXTGROUP_RECORD_OFF, info.bIsExtGroupRecordOff);

            // EXTGROUP_VOLUME
            RegistryAdapter.Write(s_category, strSubKey2, REG_AUDIO_DEVICEINFO.EXTGROUP_VOLUME, info.nExtGroupVolume);

            // IS_DTA_RECORD
            RegistryAdapter.Write(s_category, strSubKey, REG_AUDIO_DEVICEINFO.IS_DTA_RECORD, info.bIsDtaRecord);
        }
    }

    /// <summary>
    /// Mixer settings record; its initial values are what GetRegAudioMixerInfo returns for settings
    /// missing from the registry.
    /// </summary>
    public class CRegAudioMixerInfo
    {
        public bool bIsGroupPreviewOff = false;
        public bool bIsCapGroupRecordOff = false;
        public int nCapGroupVolume = 100;
        /// <summary>
        /// Defaults to true, unlike the capture group's false.
        /// </summary>
        public bool bIsExtGroupRecordOff = true;
        public int nExtGroupVolume = 100;
        public bool bIsDtaRecord = false;
    }

    /// <summary>
    /// Per-device settings record; its initial values are what GetRegAudioDeviceInfo keeps for
    /// settings missing from the registry.
    /// </summary>
    public class CRegAudioDeviceInfo
    {
        public string strDisplayName = string.Empty;
        public string strDeviceName = string.Empty;
        public bool bIsExternal = false;
        public bool bIsIndividual = false;
        public bool bIsDefaultMicrophone = false;
        public string strAudioInput = string.Empty;
        /// <summary>
        /// Defaults to true, but the reader sets it false for an external device with no stored
        /// flag.
        /// </summary>
        public bool bPreview = true;
        public bool bRecord = true;
        public bool bMute = false;
        public int nVolume = 100;
        public int nLatency = 0;
        public bool bSaveMp3 = false;
    }
}
