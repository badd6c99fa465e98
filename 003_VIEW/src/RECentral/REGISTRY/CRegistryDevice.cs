/*
 * Reads and writes per-device settings in a per-user registry tree, with one key per device named
 * by its backslash-free device name under a fixed root path. GetRegDeviceInfo(name) loads a whole
 * CREG_DEVICE_INFO in one pass. For most absent values it writes the object's own defaults back,
 * so the first load of a new device also fills its key. Stream-related values instead come from
 * one fixed moniker's key and are never seeded. SaveRegDeviceInfo and the single-attribute
 * GetRegDeviceInfo overload move one value at a time, each choosing a stored type per attribute,
 * so a read must cast to the type the matching save used. Two other methods pass a named status
 * value through an interop registry manager rather than RegistryAdapter, and return false instead
 * of throwing when it fails.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Controllayer.REGISTRY;
using Controllayer.REGISTRY.STRUCTURE;
using Microsoft.Win32;
using Newtonsoft.Json;
using RECentral;

namespace RECentral.REGISTRY 
{
    /// <summary>
    /// Holds no per-device state: every method rebuilds the key path from the device name on each
    /// call. Instances are interchangeable, and the only shared state is the root hive and root
    /// path fields below.
    /// </summary>
    public class CRegistryDevice
    {
        /// <summary>
        /// Root hive for every RegistryAdapter call in this class; since it is the current-user
        /// hive, settings are kept separately for each Windows user account.
        /// </summary>
        protected RegistryKey s_category = Registry.CurrentUser;
        /// <summary>
        /// Root key under which each device gets its own subkey; all path-building code here
        /// appends the simplified device name to it, so a device named Cam\1 maps to this path
        /// followed by \Cam1.
        /// </summary>
        protected string s_path = "SOFTWARE\\DorteRo\\RECentral 3\\Device";

        protected const string s_pathRecord = "Record";
        protected const string s_pathBackup = "Backup";
        /// <summary>
        /// Subkey name that SaveRegDeviceInfo inserts between the device (or shared stream) key and
        /// the stream profile name when a profile name is passed.
        /// </summary>
        protected const string s_pathStream = "Stream";
        protected const string s_pathStreamQuality = "StreamQuality";
        /// <summary>
        /// Value name holding a device's fallback quality; SetDefaultQuality writes it,
        /// GetDefaultQuality reads it, and GetRegDeviceInfo consults it only when RECORD_QUALITY or
        /// BACKUP_QUALITY is absent.
        /// </summary>
        public const string REG_DEFAULT_QUALITY ="DefaultQuality";        
        
        public CRegistryDevice()
        {

        }

        /// <summary>
        /// For Roll back, 11-11-2020
        /// Backslash was removed when using device moniker as name. 
        /// This caused registry confusion
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <returns></returns>
        private string SimplifyDeviceName(string _strDeviceName)
        {
            // Strips every backslash so the name forms one key segment instead of a nested key
            // path; for example A\B\C becomes ABC. Two names that differ only in backslashes
            // therefore share one key. A null name throws NullReferenceException, and no caller in
            // this class catches it.
            return _strDeviceName.Replace("\\", "");
        }

        /// <summary>
        /// 設定每個裝置的廣播碼
        /// </summary>
        /// <param name="strDisplayName"></param>
        /// <param name="strKey"></param>
        /// <param name="nValue"></param>
        /// <returns></returns>
        public bool SetDeviceServiceRegStatus(string strDisplayName, string strKey, int nValue)
        {
            // A null or empty name or key is rejected before any interop object is created, so the
            // caller gets false and nothing is logged.
            if (String.IsNullOrEmpty(strDisplayName) || String.IsNullOrEmpty(strKey))
            {
                return false;
            }

            bool bRet = false;
            try
            {
                InfoTracker.CAVerDebug.Log("[TestReg][RegDevice] Entry SetDeviceServiceRegStatus device = {0} key = {1} value = {2}", strDisplayName, strKey, nValue);

                // A new manager is built on every call and bound to the display name as given,
                // without the backslash stripping used for the RegistryAdapter paths elsewhere in
                // this class.
                Controllayer.ComInterop.CAVerREC_RegMgr DevMgr = new Controllayer.ComInterop.CAVerREC_RegMgr(strDisplayName);
                InfoTracker.CAVerDebug.Log("[TestReg] Entry SetDeviceServiceRegStatus new class", strDisplayName, strKey, nValue);

                // bRet takes the manager's own success flag; if construction or this call throws,
                // the catch below logs the exception and bRet stays false, so callers never see
                // the exception.
                bRet =  DevMgr.SetADeviceRegStat(strKey, nValue);
                InfoTracker.CAVerDebug.Log("[TestReg] Entry SetDeviceServiceRegStatus device = {0} key = {1} value = {2}", strDisplayName, strKey, nValue);
            }
            catch (System.Exception ex)
            {
                InfoTracker.CAVerDebug.Log("[TestReg][RegDevice] SetDeviceServiceRegStatus error = " + ex);
            }
            return bRet;
        }

        /// <summary>
        /// Read counterpart of SetDeviceServiceRegStatus; nValue is only meaningful when true is
        /// returned. On empty input it comes back untouched, so callers should initialise it to
        /// their own default before the call.
        /// </summary>
        public bool GetDeviceServiceRegStatus(string strDisplayName, string strKey, ref int nValue)
        {
            if(String.IsNullOrEmpty(strDisplayName) || String.IsNullOrEmpty(strKey))
            {
                return false;
            }

            bool bRet = false;
            try
            {
                InfoTracker.CAVerDebug.Log("[TestReg][RegDevice] Entry GetDeviceServiceRegStatus device = {0} key = {1}", strDisplayName, strKey);

                Controllayer.ComInterop.CAVerREC_RegMgr DevMgr = new Controllayer.ComInterop.CAVerREC_RegMgr(strDisplayName);
                // The manager writes the result straight into the caller's variable through the
                // ref parameter; the following log line records both that value and the success
                // flag.
                bRet = DevMgr.GetADeviceRegStat(strKey, ref nValue);
                InfoTracker.CAVerDebug.Log("[TestReg][RegDevice] Entry GetDeviceServiceRegStatus device = {0} key = {1} value = {2} ret = {3}", strDisplayName, strKey, nValue, bRet);
            }
            catch(System.Exception ex)
            {
                InfoTracker.CAVerDebug.Log("[TestReg][RegDevice] GetDeviceServiceRegStatus error = " + ex);
            }
            return bRet;
        }

        /// <summary>
        /// Gives callers the same key path every other method here builds internally, so they can
        /// open the device key themselves; a name X\Y yields the root path followed by \XY.
        /// </summary>
        public string GetRegDevicePath( string _strDeviceName )
        {
            return string.Format( "{0}\\{1}", s_path, SimplifyDeviceName( _strDeviceName ) );
        }

        /// <summary>
        /// Loads every stored setting of one device into a new CREG_DEVICE_INFO. For each value
        /// read from the device key, a null result counts as absent and the object's current
        /// default is written back. After one call the key therefore holds a full set of values,
        /// and later calls return the same data. Stream profile, multi-stream profile and stream
        /// dump come from the shared moniker key instead. When absent they keep the object's
        /// defaults and nothing is written for them.
        /// </summary>
        public CREG_DEVICE_INFO GetRegDeviceInfo( string _strDeviceName )
        {
            string strDevName = SimplifyDeviceName(_strDeviceName);
            string strDevicePathRoot = string.Format("{0}\\{1}", s_path, strDevName);
            string strDevicePath = strDevicePathRoot;
            // Key of one fixed device moniker shared by all devices for stream settings; its
            // backslash is stripped like any device name, so this resolves to the same key
            // SaveRegDeviceInfo uses for stream attributes when no profile name is given.
            string streamDevicePath = string.Format("{0}\\{1}", s_path, SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}"));

            CREG_DEVICE_INFO regDeviceInfo = new CREG_DEVICE_INFO();

            // Quality lookup order: the device's RECORD_QUALITY value, then its DefaultQuality
            // value, then the object's default, which is then stored as RECORD_QUALITY. With only
            // DefaultQuality = 2 stored, eQuality becomes the enum value 2 and nothing is written.
            int? nQuality = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY);
            if (nQuality == null)
            {
                nQuality = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEFAULT_QUALITY);
            }

            if (nQuality != null)
            {
                // The stored integer is cast to the quality enum without a range check, so a
                // number outside the enum's members yields an undefined enum value rather than an
                // error.
                regDeviceInfo.eQuality = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_QUALITY)Convert.ToInt32(nQuality.Value);
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY, Convert.ToInt32(regDeviceInfo.eQuality));
            }

            // A missing record quality index is taken as 0 and is not written to the registry,
            // unlike most other values read in this method.
            int? nQualityIndex = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY_INDEX);
            if (nQualityIndex == null)
            {
                nQualityIndex = 0;
            }

            if (nQualityIndex != null)
            {
                regDeviceInfo.nQualityIndex = nQualityIndex.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY_INDEX, regDeviceInfo.nQualityIndex);
            }

            // A string counts as present whenever it is non-null, so an empty stored string is
            // returned as a real value and the default is not written over it.
            string strVOName = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_DEF_VIDEO_NAME);
            if (strVOName != null)
            {
                regDeviceInfo.strDefaultVideoName = strVOName;
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_DEF_VIDEO_NAME, regDeviceInfo.strDefaultVideoName);
            }

            // Flags are stored as integers and any non-zero number reads back as true through
            // Convert.ToBoolean; the default is written back as a bool, leaving its stored form to
            // RegistryAdapter.
            int? nMicEnable = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.MIC_ENABLE);
            if (nMicEnable != null)
            {
                regDeviceInfo.bMicEnable = Convert.ToBoolean(nMicEnable.Value);
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.MIC_ENABLE, regDeviceInfo.bMicEnable);
            }

            string strMicName = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.MIC_NAME);
            if (strMicName != null)
            {
                regDeviceInfo.strMicName = strMicName;
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.MIC_NAME, regDeviceInfo.strMicName);
            }

            // Picture-back and picture time are only seeded here; SaveRegDeviceInfo ignores both
            // attributes, so SetPictureBack and SetPictureTime are the way to change them
            // afterwards.
            int? nPicBack = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PICBACK);
            if (nPicBack != null)
            {
                // The stored integer is cast to the picture-back enum; SetPictureBack writes the
                // raw int that arrives here.
                regDeviceInfo.ePictureBack = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_PICTURE_BACK)Convert.ToInt32(nPicBack);
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PICBACK, Convert.ToInt32(regDeviceInfo.ePictureBack));
            }

            int? nPicTime = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PICTIME);
            if (nPicTime != null)
            {
                regDeviceInfo.nPicTime = nPicTime.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PICTIME, Convert.ToInt32(regDeviceInfo.nPicTime));
            }

            string strRecordProfile = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PROFILE);
            if (strRecordProfile != null)
            {
                regDeviceInfo.strRecordProfile = strRecordProfile;
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PROFILE, regDeviceInfo.strRecordProfile);
            }

            // Read from the shared moniker key, where SaveRegDeviceInfo writes STREAM_PROFILE when
            // no profile name is given; when absent the object keeps its default and nothing is
            // stored.
            string strStreamProfile = RegistryAdapter.Read<string>(s_category, streamDevicePath, REG_DEVICEINFO_ATTRIBUTE.STREAM_PROFILE);
            if (strStreamProfile != null)
            {
                regDeviceInfo.strStreamProfile = strStreamProfile;
            }

            string strMultiStreamProfile = RegistryAdapter.Read<string>(s_category, streamDevicePath, REG_DEVICEINFO_ATTRIBUTE.MULTI_STREAM_PROFILE_NAME);
            if (strMultiStreamProfile != null)
            {
                regDeviceInfo.strMultiStreamProfile = strMultiStreamProfile;
            }

            // Stored as an integer flag and turned into bRecAir the same way MIC_ENABLE is
            // handled, with the bool default written back when absent.
            int? nRecAIRPage = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.REC_AIR_PAGE);
            if (nRecAIRPage != null)
            {
                regDeviceInfo.bRecAir = Convert.ToBoolean(nRecAIRPage.Value);
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.REC_AIR_PAGE, regDeviceInfo.bRecAir);
            }

            // Multi-air page value is kept as an Int32, matching the type SaveRegDeviceInfo uses
            // for REC_AIR_MULTI_AIR_PAGE.
            int? nMultiAir = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.REC_AIR_MULTI_AIR_PAGE);
            if (nMultiAir != null && nMultiAir != null)
            {
                regDeviceInfo.nRecAirMultiAir = nMultiAir.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.REC_AIR_MULTI_AIR_PAGE, Convert.ToInt32(regDeviceInfo.nRecAirMultiAir));
            }


            // Stream dump also comes from the shared moniker key, matching where SaveRegDeviceInfo
            // writes STREAM_DUMP, and is not seeded when absent.
            int? nStreamDump = RegistryAdapter.Read<int?>(s_category, streamDevicePath, REG_DEVICEINFO_ATTRIBUTE.STREAM_DUMP);
            if (nStreamDump != null)
            {
                regDeviceInfo.bStreamDump = Convert.ToBoolean(nStreamDump.Value);
            }
            // Video and audio input are read as strings and parsed with Convert.ToUInt32, so
            // stored text "3" becomes 3 before the enum cast; text that is not a decimal number
            // throws FormatException out of this method, since nothing here catches it.
            string strVideoInput = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_VIDEO_INPUT);
            if (strVideoInput != null)
            {
                regDeviceInfo.eVideoInput = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT)Convert.ToUInt32(strVideoInput);
            }
            else
            {
                // The default is written back as a UInt32, the same type SaveRegDeviceInfo uses
                // for RECORD_VIDEO_INPUT and RECORD_AUDIO_INPUT.
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_VIDEO_INPUT, Convert.ToUInt32(regDeviceInfo.eVideoInput));
            }

            string strAudioInput = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT);
            if (strAudioInput != null)
            {
                regDeviceInfo.eAudioInput = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT)Convert.ToUInt32(strAudioInput);
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT, Convert.ToUInt32(regDeviceInfo.eAudioInput));
            }

            string strAudioInputName = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT_NAME);
            if (strAudioInputName != null)
            {
                regDeviceInfo.strAudioInput = strAudioInputName;
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT_NAME, regDeviceInfo.strAudioInput);
            }

            // Live editing and instant highlight follow the MIC_ENABLE pattern: integer on read,
            // non-zero means true, bool default written back when absent.
            int? nEnableLiveEditing = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.LIVEEDITING_ENABLE);
            if (nEnableLiveEditing != null)
            {
                regDeviceInfo.EnableLiveEditing = Convert.ToBoolean(nEnableLiveEditing.Value);
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.LIVEEDITING_ENABLE, Convert.ToBoolean(regDeviceInfo.EnableLiveEditing));
            }

            int? nEnableInstantHighlight = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.INSTANTHIGHTLIGHT_ENABLE);
            if (nEnableInstantHighlight != null)
            {
                regDeviceInfo.EnableInstantHightLight = Convert.ToBoolean(nEnableInstantHighlight.Value);
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.INSTANTHIGHTLIGHT_ENABLE, Convert.ToBoolean(regDeviceInfo.EnableInstantHightLight));
            }

            // Flash-back time range is a plain Int32 copied as stored; no range is enforced here.
            int? nFlashBackTimeRange = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.FLASH_BACK_TIME_RANGE);
            if (nFlashBackTimeRange != null)
            {
                regDeviceInfo.nFlashBackTimeRange = nFlashBackTimeRange.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.FLASH_BACK_TIME_RANGE, regDeviceInfo.nFlashBackTimeRange);
            }

            // Backup quality repeats the record-quality lookup: BACKUP_QUALITY, then the same
            // DefaultQuality value, then the object's default stored as BACKUP_QUALITY. One
            // SetDefaultQuality call therefore feeds both qualities for a device that has neither
            // stored.
            int? nBackupQuality = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.BACKUP_QUALITY);
            if (nBackupQuality == null)
            {
                nBackupQuality = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEFAULT_QUALITY);
            }

            if (nBackupQuality != null)
            {
                regDeviceInfo.eQualityBackup = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_BACKUP_QUALITY)Convert.ToInt32(nBackupQuality.Value);
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.BACKUP_QUALITY, Convert.ToInt32(regDeviceInfo.eQualityBackup));
            }
            string strBackupProfile = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.BACKUP_PROFILE);
            if (strBackupProfile != null)
            {
                regDeviceInfo.strBackupProfile = strBackupProfile;
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.BACKUP_PROFILE, regDeviceInfo.strBackupProfile);
            }
            // As with the record quality index, a missing backup quality index becomes 0 and is
            // not written to the registry.
            int? nBackupQualityIndex = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.BACKUP_QUALITY_INDEX);
            if (nBackupQualityIndex == null)
            {
                nBackupQualityIndex = 0;
            }

            if (nBackupQualityIndex != null)
            {
                regDeviceInfo.nQualityBackupIndex = nBackupQualityIndex.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.BACKUP_QUALITY_INDEX, regDeviceInfo.nQualityBackupIndex);
            }

            // A fresh object is returned on each call; changing it does not touch the registry, so
            // edits must go through SaveRegDeviceInfo or the setters below.
            return regDeviceInfo;
        }

        /// <summary>
        /// Writes one attribute of one device, choosing the stored type per attribute: Int32 for
        /// qualities, indexes and counts, String for names and profiles, Boolean for on/off flags,
        /// UInt32 for inputs, volumes, formats and three flags. Attributes without a case, plus
        /// RECORD_PICBACK and RECORD_PICTIME, are ignored without error. Conversion goes through
        /// Convert, so a null value becomes 0, false or an empty string, and a value that cannot
        /// convert throws to the caller.
        /// </summary>
        public void SaveRegDeviceInfo(string _strDeviceName, REG_DEVICEINFO_ATTRIBUTE _eDevInfoAttribute, object _objValue, string strStreamProfileName = "")
        {
            // Shared stream key; the six stream attributes (stream profile, multi-stream profile
            // name, stream dump, stream quality, its index and its profile) are written here
            // rather than under the device's own key.
            string streamDevicePath = string.Format("{0}\\{1}", s_path, SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}"));
            string strDevName = SimplifyDeviceName(_strDeviceName);
            string strDevicePath = string.Format( "{0}\\{1}", s_path, strDevName );
            // A non-blank profile name moves both keys one level down into Stream\<profile>,
            // giving root\Dev\Stream\P for device Dev and profile P; both read methods in this
            // class only look at the keys without this suffix.
            if(!string.IsNullOrWhiteSpace(strStreamProfileName))
            {
                strDevicePath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, SimplifyDeviceName(_strDeviceName), s_pathStream, strStreamProfileName);
                streamDevicePath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}"), s_pathStream, strStreamProfileName);
            }
             switch ( _eDevInfoAttribute )
             {
                 case REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToInt32(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.RECORD_DEF_VIDEO_NAME:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToString(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.MIC_ENABLE:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToBoolean(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.MIC_NAME:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToString(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.RECORD_PICBACK:
                 // These two cases write nothing; SetPictureBack and SetPictureTime are the
                 // writers for these values.
                 case REG_DEVICEINFO_ATTRIBUTE.RECORD_PICTIME:
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.RECORD_PROFILE:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToString(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.STREAM_PROFILE:
                     RegistryAdapter.Write(s_category, streamDevicePath, _eDevInfoAttribute, Convert.ToString(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.MULTI_STREAM_PROFILE_NAME:
                     RegistryAdapter.Write(s_category, streamDevicePath, _eDevInfoAttribute, Convert.ToString(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.REC_AIR_PAGE:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToBoolean(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.REC_AIR_MULTI_AIR_PAGE:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToInt32(_objValue));
                     break;
                // Stored as Int32 and returned unboxed as an int by the single-attribute
                // GetRegDeviceInfo.
                case REG_DEVICEINFO_ATTRIBUTE.SPEED_TEST_RESULT:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToInt32(_objValue));
                     break;                    
                 case REG_DEVICEINFO_ATTRIBUTE.STREAM_DUMP:
                     RegistryAdapter.Write(s_category, streamDevicePath, _eDevInfoAttribute, Convert.ToBoolean(_objValue));
                     break;
                 // Inputs are stored as UInt32; both read methods read them as strings and parse
                 // them back with Convert.ToUInt32.
                 case REG_DEVICEINFO_ATTRIBUTE.RECORD_VIDEO_INPUT:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToUInt32(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToUInt32(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT_NAME:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToString(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.MIXER_MIC_VOLUME:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToUInt32(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.MIXER_AUX_VOLUME:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToUInt32(_objValue));
                     break;
                 // The three flags share one case and are stored as UInt32, so true becomes 1 and
                 // false 0; the reading overload parses them back and maps non-zero to true.
                 case REG_DEVICEINFO_ATTRIBUTE.ENABLE_BUFFER:
                 case REG_DEVICEINFO_ATTRIBUTE.ENABLE_DXVA:
                 case REG_DEVICEINFO_ATTRIBUTE.IS_AUTO_MODIFY:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToUInt32(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToString(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToInt32(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToUInt32(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT_FOR_PIP:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToUInt32(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.BACKUP_PROFILE:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToString(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.BACKUP_QUALITY:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToInt32(_objValue));
                     break;

                 // Stream quality profile, quality and quality index go to the shared stream key
                 // (or its profile subkey), not to the device key.
                 case REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_PROFILE:
                     RegistryAdapter.Write(s_category, streamDevicePath, _eDevInfoAttribute, Convert.ToString(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY:
                 case REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_INDEX: // UI Show the index offset from -1. (-1 ~ 3) indexType = 1 ~ 5
                     RegistryAdapter.Write(s_category, streamDevicePath, _eDevInfoAttribute, Convert.ToInt32(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY_INDEX: // UI Show the index offset from -1. (-1 ~ 3) indexType = 1 ~ 5
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToInt32(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.BACKUP_QUALITY_INDEX: // UI Show the index offset from -1. (-1 ~ 3) indexType = 1 ~ 5
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToInt32(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.IS_FULL_SCREEN_HIDE_RECENTRAL:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToBoolean(_objValue));
                     break;
                 // LED settings are stored as strings; the reading overload returns color select
                 // and light setting as Int32 after parsing, but color speed and custom color as
                 // the raw string.
                 case REG_DEVICEINFO_ATTRIBUTE.LED_COLOR_SPEED_SETTING:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToString(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.LED_LIGHT_SETTING:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToString(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.LED_COLOR_SELECT_SETTING:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToString(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.LED_CUSTOM_COLOR_SETTING:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToString(_objValue));
                     break;
                // LED_SETTING_VALUE is the one LED value stored as an Int32, and the reading
                // overload returns it as an int.
                case REG_DEVICEINFO_ATTRIBUTE.LED_SETTING_VALUE:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToInt32(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.MAC_COLOR_ENABLE:
                     RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToBoolean(_objValue));
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.LIVEEDITING_ENABLE:
                    RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToBoolean(_objValue));
                    break;
                case REG_DEVICEINFO_ATTRIBUTE.HDMI_COLOR_RANGE:
                    RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToInt32(_objValue));
                    break;
                 case REG_DEVICEINFO_ATTRIBUTE.INSTANTHIGHTLIGHT_ENABLE:
                    RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToBoolean(_objValue));
                    break;
                case REG_DEVICEINFO_ATTRIBUTE.FLASH_BACK_TIME_RANGE:
                    RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToInt32(_objValue));
                    break;
                // Stored as UInt32; the reading overload reads it as a string and parses it with
                // Convert.ToUInt32.
                case REG_DEVICEINFO_ATTRIBUTE.HDR_MAX_LIGHT:
                    RegistryAdapter.Write(s_category, strDevicePath, _eDevInfoAttribute, Convert.ToUInt32(_objValue));
                    break;
            }
         }

         /// <summary>
         /// Reads one attribute from the device key and returns it boxed. Callers must cast to the
         /// type this switch produces for that attribute, such as UInt32 for MIXER_MIC_VOLUME,
         /// Int32 for LED_LIGHT_SETTING or bool for MAC_COLOR_ENABLE. Absent values and attributes
         /// without a case yield null. ENABLE_BUFFER and ENABLE_DXVA instead yield true, and
         /// IS_AUTO_MODIFY falls back to the device feature table. No stream key is read.
         /// </summary>
         public object GetRegDeviceInfo( string _strDeviceName, RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE _eDevInfoAttribute )
        {
            string strDevName = SimplifyDeviceName(_strDeviceName);
            string strDevicePath = string.Format( "{0}\\{1}", s_path, strDevName );

            switch ( _eDevInfoAttribute )
            {
                 case REG_DEVICEINFO_ATTRIBUTE.MIXER_MIC_VOLUME:
                    // Several values are read as strings and parsed with Convert.ToUInt32 or
                    // Convert.ToInt32, which accept decimal text only and throw FormatException
                    // otherwise; that exception is not caught here.
                    string strMixerMicVol = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.MIXER_MIC_VOLUME);
                    if (strMixerMicVol != null)
                    {
                        return Convert.ToUInt32(strMixerMicVol);
                    }
                    break;
                case REG_DEVICEINFO_ATTRIBUTE.LED_CUSTOM_COLOR_SETTING:
                    // Custom color and color speed are returned as the raw stored string, with no
                    // parsing.
                    string strCustomColor = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.LED_CUSTOM_COLOR_SETTING);
                    if (strCustomColor != null)
                    {
                        return strCustomColor;
                    }
                    break;
                case REG_DEVICEINFO_ATTRIBUTE.LED_COLOR_SPEED_SETTING:
                    string strColorSpeed = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.LED_COLOR_SPEED_SETTING);
                    if (strColorSpeed != null)
                    {
                        return strColorSpeed;
                    }
                    break;
                case REG_DEVICEINFO_ATTRIBUTE.LED_COLOR_SELECT_SETTING:
                    string strColorSelect = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.LED_COLOR_SELECT_SETTING);
                    // Color select and LED light are saved as strings by SaveRegDeviceInfo but
                    // returned here as Int32, so callers cast to int.
                    if (strColorSelect != null)
                    {
                        return Convert.ToInt32(strColorSelect);
                    }
                    break;
                case REG_DEVICEINFO_ATTRIBUTE.LED_LIGHT_SETTING:
                    string strLedLight = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.LED_LIGHT_SETTING);
                    if (strLedLight != null)
                    {
                        return Convert.ToInt32(strLedLight);
                    }
                    break;
                 case REG_DEVICEINFO_ATTRIBUTE.MIXER_AUX_VOLUME:
                     string strMixerAuxVol = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.MIXER_AUX_VOLUME);
                     if (strMixerAuxVol != null)
                     {
                         return Convert.ToUInt32(strMixerAuxVol);
                     }
                     break;
                case REG_DEVICEINFO_ATTRIBUTE.IS_FULL_SCREEN_HIDE_RECENTRAL:
                     // Integer flags become bool through Convert.ToBoolean, so any non-zero stored
                     // number returns true.
                     int? nHideRECentralValue = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.IS_FULL_SCREEN_HIDE_RECENTRAL);
                    if (nHideRECentralValue != null)
                    {
                        return Convert.ToBoolean(nHideRECentralValue.Value);
                    }
                    break;
                case REG_DEVICEINFO_ATTRIBUTE.MAC_COLOR_ENABLE:
                    int? nMACColorEnable = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.MAC_COLOR_ENABLE);
                    if (nMACColorEnable != null)
                    {
                        return Convert.ToBoolean(nMACColorEnable.Value);
                    }

                    break;
                case REG_DEVICEINFO_ATTRIBUTE.LED_SETTING_VALUE:
                     int? nLedSettingValue = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.LED_SETTING_VALUE);
                    if (nLedSettingValue != null)
                    {
                        return nLedSettingValue.Value;
                    }

                    break;
                case REG_DEVICEINFO_ATTRIBUTE.HDMI_COLOR_RANGE:
                    int? nHDMIColorRange = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.HDMI_COLOR_RANGE);
                    if (nHDMIColorRange != null)
                    {
                        return nHDMIColorRange.Value;
                    }

                    break;
                // Speed test result is returned as an int, matching the Int32 that
                // SaveRegDeviceInfo writes.
                case REG_DEVICEINFO_ATTRIBUTE.SPEED_TEST_RESULT:
                    int? nSpeedResult = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.SPEED_TEST_RESULT);
                    if (nSpeedResult != null)
                    {
                        return nSpeedResult.Value;
                    }
                    break;                    
                 case REG_DEVICEINFO_ATTRIBUTE.RECORD_VIDEO_INPUT:
                     string strVideoInput = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_VIDEO_INPUT);
                     if (strVideoInput != null)
                     {
                         return Convert.ToUInt32(strVideoInput);
                     }
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT_FOR_PIP:
                     string strFormatPIP = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT_FOR_PIP);
                     if (strFormatPIP != null)
                     {
                         return Convert.ToUInt32(strFormatPIP);
                     }
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT:
                     string strFormat = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT);
                     if (strFormat != null)
                     {
                         return Convert.ToUInt32(strFormat);
                     }
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.HDR_MAX_LIGHT:
                    string strMaxLight = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.HDR_MAX_LIGHT);
                    if(strMaxLight != null)
                    {
                        return Convert.ToUInt32(strMaxLight);
                    }
                    break;
                case REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION:
                     string strResolution = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION);
                    // This is the only case that treats an empty string as absent, so an empty
                    // stored resolution returns null just like a missing one.
                    if (!string.IsNullOrEmpty(strResolution))
                    {
                        return strResolution;
                    }
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS:
                     // FPS is returned as an int; an absent value falls through to null rather
                     // than a default rate.
                     int? nFPS = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);
                     if (nFPS != null)
                     {
                         return nFPS.Value;
                     }
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT:
                     string strAudioInput = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT);
                     if (strAudioInput != null)
                     {
                         return Convert.ToUInt32(strAudioInput);
                     }
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT_NAME:
                     string strAudioInputName = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT_NAME);
                     if (strAudioInputName != null)
                     {
                         return strAudioInputName;
                     }
                     break;
                 case REG_DEVICEINFO_ATTRIBUTE.ENABLE_BUFFER:
                     // A missing value returns true rather than null, so an unset sample buffer
                     // counts as enabled; a stored 0 returns false and any other number true.
                     string strSampleBuffer = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.ENABLE_BUFFER);
                     if (strSampleBuffer != null)
                     {
                         UInt32 EnableSampleBuffer = Convert.ToUInt32(strSampleBuffer);
                         return Convert.ToBoolean(EnableSampleBuffer);
                     }
                     return true;
                 // Same default-on rule as ENABLE_BUFFER: absent means true, stored 0 means false.
                 case REG_DEVICEINFO_ATTRIBUTE.ENABLE_DXVA:
                     string strEnableDXVA= RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.ENABLE_DXVA);
                     if (strEnableDXVA != null)
                     {
                         UInt32 EnableDXVADecoder = Convert.ToUInt32(strEnableDXVA);
                         return Convert.ToBoolean(EnableDXVADecoder);
                     }
                     return true;
                 case REG_DEVICEINFO_ATTRIBUTE.IS_AUTO_MODIFY:
                    string strAutoModify = RegistryAdapter.Read<string>(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.IS_AUTO_MODIFY);
                    if (strAutoModify != null)
                    {
                        UInt32 AutoModify = Convert.ToUInt32(strAutoModify);
                        return Convert.ToBoolean(AutoModify);
                    }
                    else
                    {
                        // When no value is stored, the device's AutoModify feature is taken from
                        // the controller layer's feature parser, keyed by the name as passed in
                        // rather than the simplified one. It is then saved through
                        // SaveRegDeviceInfo as UInt32 1 or 0, so later calls read the stored value
                        // and skip the parser.
                        bool bAutoModify = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(_strDeviceName, Controllayer.CDeviceFeatureParser.DeviceFeature.FPARAM_AutoModify);
                        SaveRegDeviceInfo(_strDeviceName, REG_DEVICEINFO_ATTRIBUTE.IS_AUTO_MODIFY, bAutoModify);
                        return bAutoModify;
                    }
                    
            }
            // Reached when the value is absent or the attribute has no case, so callers must
            // handle null rather than an exception.
            return null;
        }

        /// <summary>
        /// Only writer of RECORD_PICBACK after the first load, since SaveRegDeviceInfo skips it;
        /// written as Int32, which GetRegDeviceInfo reads back and casts to the picture-back enum.
        /// </summary>
        public void SetPictureBack( string _strDeviceName, int _nPicBack )
        {
            string strDevName = SimplifyDeviceName(_strDeviceName);
            string strDevicePath = string.Format( "{0}\\{1}", s_path, strDevName );
            RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PICBACK, _nPicBack);
        }

        /// <summary>
        /// Only writer of RECORD_PICTIME after the first load; the int is copied into nPicTime by
        /// the next GetRegDeviceInfo call.
        /// </summary>
        public void SetPictureTime( string _strDeviceName, int _nPicTime )
        {
            string strDevName = SimplifyDeviceName(_strDeviceName);
            string strDevicePath = string.Format( "{0}\\{1}", s_path, strDevName );
            RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_PICTIME, _nPicTime);
        }

        /// <summary>
        /// Writes the DefaultQuality fallback, which GetRegDeviceInfo uses only while
        /// RECORD_QUALITY or BACKUP_QUALITY is absent; once either has been written, this value no
        /// longer affects that attribute.
        /// </summary>
        public void SetDefaultQuality( string _strDeviceName, int _nQuality )
        {
            string strDevName = SimplifyDeviceName(_strDeviceName);
            string strDevicePath = string.Format( "{0}\\{1}", s_path, strDevName );
            RegistryAdapter.Write(s_category, strDevicePath, REG_DEFAULT_QUALITY, _nQuality);
        }

        /// <summary>
        /// Writes RECORD_QUALITY_INDEX rather than the DefaultQuality value, so it sets what
        /// GetRegDeviceInfo returns as nQualityIndex.
        /// </summary>
        public void SetDefaultRecordQuality(string _strDeviceName, int _nQuality)
        {
            string strDevName = SimplifyDeviceName(_strDeviceName);
            string strDevicePath = string.Format("{0}\\{1}", s_path, strDevName);
            RegistryAdapter.Write(s_category, strDevicePath, REG_DEVICEINFO_ATTRIBUTE.RECORD_QUALITY_INDEX, _nQuality);
        }

        /// <summary>
        /// Returns the stored DefaultQuality, or 0 when it is absent; RECORD_QUALITY is not
        /// consulted, so this can differ from the eQuality that GetRegDeviceInfo returns.
        /// </summary>
        public int GetDefaultQuality(string _strDeviceName)
        {
            string strDevName = SimplifyDeviceName(_strDeviceName);
            string strDevicePath = string.Format("{0}\\{1}", s_path, strDevName);
            int? nQuality = RegistryAdapter.Read<int?>(s_category, strDevicePath, REG_DEFAULT_QUALITY);
            if (nQuality == null)
            {
                return 0;
            }
            return nQuality.Value;
        }
    }
}
