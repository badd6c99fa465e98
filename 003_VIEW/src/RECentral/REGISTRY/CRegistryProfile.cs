/*
 * Reads and writes per-device recording, backup and streaming profiles in the current user's
 * registry hive, under s_path, through the RegistryAdapter helpers. Record and backup profiles sit
 * under the caller's device name once SimplifyDeviceName has stripped its backslashes. Many
 * stream, stream-quality and multi-stream methods use one fixed device string instead of the
 * caller's name. Many getters read each value and, when it is absent, write the default from a
 * fresh CREG_USER_PROFILE or EncoderInfo back, so reading also fills the registry. Access tokens
 * and auto-server names share one key, s_path\Stream, and their value names are built with
 * FORMAT_ACCESS_TOKE_KEY.
 */
using InfoTracker;
using Controllayer;
using System;
using System.Collections.Generic;
using System.Linq;
using Controllayer.REGISTRY;
using Controllayer.REGISTRY.STRUCTURE;
using Controllayer.REGISTRY.CONSTANCES;
using Microsoft.Win32;

namespace RECentral.REGISTRY
{
    // Declare CRegistryProfile class
    public class CRegistryProfile
    {
        /// <summary>
        /// Returns the instance held in m_profile, so callers that go through Singleton all share
        /// one object. Its only instance field is s_category, which no shown method reassigns.
        /// </summary>
        public static CRegistryProfile Singleton
        {
            get { return m_profile; }
        }
        /// <summary>
        /// Root hive for every RegistryAdapter call that takes s_category. GetStreamProfileInfo and
        /// the two GetLastSelected methods name Registry.CurrentUser directly, so changing this
        /// field alone would make those methods read a different hive from the rest.
        /// </summary>
        protected RegistryKey s_category = Registry.CurrentUser;

        /// <summary>
        /// Base key for all profile data. Each device name, with its backslashes removed, is a
        /// subkey of it. A Stream subkey placed directly under it, not under a device, holds the
        /// shared access-token and auto-server values.
        /// </summary>
        protected const string s_path = "SOFTWARE\\DorteRo\\RECentral 3\\Device";
        /// <summary>
        /// Subkey names appended after the device segment to pick a profile family.
        /// s_pathStreamQuality is also used as a value name in
        /// GetLastSelectedStreamQualityProfileName.
        /// </summary>
        protected const string s_pathRecord = "Record";
        protected const string s_pathBackup = "Backup";
        protected const string s_pathStream = "Stream";
        protected const string s_pathMultiStream = "MultiStream";
        protected const string s_pathStreamQuality = "StreamQuality";
        /// <summary>
        /// Composite value name for per-account data. The first argument is the service's
        /// GetDescription() text and the second is a user ID or the literal Auto, so description X
        /// and user u1 give X-u1.
        /// </summary>
        public const string FORMAT_ACCESS_TOKE_KEY = "{0}-{1}";
        /// <summary>
        /// Set by the static field initializer, which runs before Singleton can first be read.
        /// </summary>
        private static CRegistryProfile m_profile = new CRegistryProfile();

        // public enumeration
        public enum CATEGORY
        {
            /// <summary>
            /// record
            /// </summary>
            [System.ComponentModel.Description("Record")]
            RECORD = 0,
            /// <summary>
            /// live streaming
            /// </summary>
            [System.ComponentModel.Description("Stream")]
            STREAM,
            /// <summary>
            /// backup
            /// </summary>
            [System.ComponentModel.Description("Backup")]
            BACKUP,
            /// <summary>
            /// StreamQuality
            /// </summary>
            [System.ComponentModel.Description("StreamQuality")]
            STREAMQUALITY,
            /// <summary>
            /// MultiStream
            /// </summary>
            [System.ComponentModel.Description("MultiStream")]
            MULTI_STREAM,
        }

        /// <summary>
        /// Identifies the profile values passed to RegistryAdapter.Read and Write. The Description
        /// texts of CHANNEL_NAME, ID, PASSWORD, STREAM_SERVICE, CHANNEL_ID, REFRESH_TOKEN,
        /// TARGET_URL and FTL_MODE equal the literal value names that GetStreamProfileInfo matches
        /// in its switch.
        /// </summary>
        public enum PROFILEATTRIBUTE
        {
            /// <summary>
            /// video bitrate
            /// </summary>
            [System.ComponentModel.Description("VideoBitrate")]
            VIDEO_BIRATE = 0,
            /// <summary>
            /// audio bitrate
            /// </summary>
            [System.ComponentModel.Description("AudioBitrate")]
            AUDIO_BITRATE,
            /// <summary>
            /// format
            /// </summary>
            [System.ComponentModel.Description("Format")]
            FORMAT,
            /// <summary>
            /// video fps
            /// </summary>
            [System.ComponentModel.Description("Fps")]
            FPS,
            /// <summary>
            /// video resolution
            /// </summary>
            [System.ComponentModel.Description("Resolution")]
            RESOLUTION,
            /// <summary>
            /// video gop
            /// </summary>
            [System.ComponentModel.Description("Gop")]
            GOP,
            /// <summary>
            /// video level
            /// </summary>
            [System.ComponentModel.Description("Level")]
            LEVEL,
            /// <summary>
            /// video profile
            /// </summary>
            [System.ComponentModel.Description("H.264")]
            H264,

            /// <summary>
            /// stream account
            /// </summary>
            [System.ComponentModel.Description("StreamAccount")]
            STREAM_ACCOUNT,
            /// <summary>
            /// stream token
            /// </summary>
            [System.ComponentModel.Description("StreamToken")]
            STREAM_TOKEN,
            /// <summary>
            /// stream url
            /// </summary>
            [System.ComponentModel.Description("StreamService")]
            STREAM_SERVICE,
            /// <summary>
            /// Stream Quality V1.2
            /// </summary>
            [System.ComponentModel.Description("StreamQuality")]
            STREAM_QUALITY,
            /// <summary>
            /// OAuth(Vimeo, FB,YouTube)
            /// </summary>
            [System.ComponentModel.Description("ID")]
            ID,

            [System.ComponentModel.Description("StreamURL")]
            STREAM_URL,
            /// <summary>
            /// ustream password
            /// </summary>
            [System.ComponentModel.Description("PW")]
            PASSWORD,
            /// <summary>
            /// youtube channel name
            /// </summary>
            [System.ComponentModel.Description("ChannelName")]
            CHANNEL_NAME,

            /// <summary>
            /// Encoder
            /// </summary>
            [System.ComponentModel.Description("Encoder")]
            ENCODER,
            /// <summary>
            /// Export Profile
            /// </summary>
            [System.ComponentModel.Description("IsExportProfile")]
            IS_EXPORT_PROFILE,
            /// <summary>
            /// Uustream ID
            /// </summary>
            [System.ComponentModel.Description("AccountCode")]
            ACCOUNT_CODE,
            /// <summary>
            /// YouTube  Refresh Token
            /// </summary>
            [System.ComponentModel.Description("RefreshToken")]
            REFRESH_TOKEN,
            /// <summary>
            /// Mixer  TargetUrl (Mixer official can't get targetUrl. so we use RTMP.)
            /// </summary>
            [System.ComponentModel.Description("TargetUrl")]
            TARGET_URL,
            /// <summary>
            /// new Twitch  ChannelId
            /// </summary>
            [System.ComponentModel.Description("ChannelId")]
            CHANNEL_ID,
            /// <summary>
            /// custom quality profile
            /// </summary>
            [System.ComponentModel.Description("QualityProfile")]
            QUALITY_PROFILE,
            /// <summary>
            /// Quality.IS_FTL_MODE
            /// </summary>
            [System.ComponentModel.Description("IsFtlMode")]
            FTL_MODE,
            /// <summary>
            /// Per-entry integer under a multi-stream encoder subkey. GetMultiStreamProfileInfo
            /// keeps an entry only when both this value and STREAM_ACCOUNT are present.
            /// </summary>
            [System.ComponentModel.Description("MultiStreamState")]
            MULTI_STREAM_STATE,
            /// <summary>
            /// Stored once on each multi-stream profile key, beside that profile's numbered encoder
            /// subkeys, and seeded with the EncoderInfo container's default when missing.
            /// </summary>
            [System.ComponentModel.Description("MultiNetSpeedLimitation")]
            MULTI_NET_SPEED_LIMITATION,

            /// <summary>
            /// Codec
            /// </summary>
            [System.ComponentModel.Description("Codec")]
            CODEC_TYPE,

            /// <summary>
            /// h264 quality
            /// </summary>
            [System.ComponentModel.Description("H264Quality")]
            H264_QUALITY,
            /// <summary>
            /// nvidia quality
            /// </summary>
            [System.ComponentModel.Description("NvidiaQuality")]
            NVIDIA_QUALITY,

            /// <summary>
            /// BitDepth
            /// </summary>
            [System.ComponentModel.Description("BitDepth")]
            BIT_DEPTH,
            /// <summary>
            /// Audio Channel
            /// </summary>
            [System.ComponentModel.Description("AudioChannel")]
            AUDIO_CHANNEL,
            /// <summary>
            /// Image file path
            /// </summary>
            [System.ComponentModel.Description("ImageFilePath")]
            IMAGE_FILE_PATH,

            /// <summary>
            /// Facebook stream title
            /// </summary>
            [System.ComponentModel.Description("Title")]
            TITLE,
            /// <summary>
            /// Integer that GetProfileInfo and GetQualityProfileInfo read and, when missing, seed
            /// from the default nResolutionMode of a fresh CREG_USER_PROFILE.
            /// </summary>
            [System.ComponentModel.Description("ResolutionMode")]
            RESOLUTION_MODE,
            /// <summary>
            /// Written by SaveProfileInfo and read by GetProfileInfo only for the stream category,
            /// with no seeding when it is absent.
            /// </summary>
            [System.ComponentModel.Description("BrocastID")]
            BROCAST_ID,
            /// <summary>
            /// Integer read and seeded next to the codec and bit-depth values in both the profile
            /// and the quality-profile readers.
            /// </summary>
            [System.ComponentModel.Description("AudioFormat")]
            AUDIO_FORMAT,
        };
        /// <summary>
        /// Returns the subkey names directly under s_path, which are the stored device names. A
        /// null listing from RegistryAdapter gives an empty list, so EnsureDeviceProfileExist can
        /// loop over the result without a null check.
        /// </summary>
        private List<string> GetDeviceList()
        {
            List<string> lstDeviceList = new List<string>();
            string[] strRegistyDeviceList = null;
            strRegistyDeviceList = RegistryAdapter.ListSubKey(s_category, s_path);

            if (null != strRegistyDeviceList)
            {
                foreach (string strRegDevice in strRegistyDeviceList)
                {
                    lstDeviceList.Add(strRegDevice);
                }
            }
            return lstDeviceList;
        }

        #region stream profile info

        /// <summary>
        /// Builds a stream profile summary by listing every raw value on the profile's key, rather
        /// than reading named attributes one by one. _strDeviceName only feeds
        /// EnsureDeviceProfileExist, and the path is built from the fixed device string. A missing
        /// or empty key returns a fresh StreamProfileInfo with not even strProfileName set.
        /// </summary>
        public StreamProfileInfo GetStreamProfileInfo(string _strDeviceName, string ProfileName)
        {
            CRegistryProfile.CATEGORY category = CRegistryProfile.CATEGORY.STREAM;
            this.EnsureDeviceProfileExist(_strDeviceName, category);
            StreamProfileInfo streamInfo = new StreamProfileInfo();
            // Stripping the backslashes lets the device string form a single path segment. A name
            // like A\B becomes AB.
            string text = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");
            string text2 = string.Format("{0}\\{1}\\{2}", "SOFTWARE\\DorteRo\\RECentral 3\\Device", text, "Stream");
            List<KeyValue> keyValueList = RegistryAdapter.ListValues(Registry.CurrentUser, text2 + "\\" + ProfileName);
            if (keyValueList == null || keyValueList.Count <= 0)
            {
                // Here an absent profile is told apart only by strProfileName being unset. The ref
                // overload reports the same case by returning false.
                return streamInfo;
            }
            streamInfo.strProfileName = ProfileName;
            // Starts at UNKNOWN, so a profile with no StreamService value stays marked as
            // incomplete. GetStreamProfileInfoList drops such profiles.
            streamInfo.eStreamService = STREAM_SERVICE.UNKNOWN;
            foreach (KeyValue keyValue in keyValueList)
            {
                // Entries with a null key or value are skipped, and keys not named in the switch
                // are ignored, so extra values on the profile key do not affect the result.
                if (keyValue != null && keyValue.Value != null && keyValue.Key != null)
                {
                    switch (keyValue.Key)
                    {
                        case "ChannelName":
                            streamInfo.strChannelName = keyValue.Value.ToString();
                            continue;
                        case "ID":
                            streamInfo.strID = keyValue.Value.ToString();
                            continue;
                        case "PW":
                            streamInfo.strPW = keyValue.Value.ToString();
                            continue;
                        case "StreamService":
                            // Unboxes the stored object straight to STREAM_SERVICE. The registry
                            // value therefore has to come back boxed as the enum's underlying
                            // integer type, or the cast throws InvalidCastException.
                            streamInfo.eStreamService = (STREAM_SERVICE)keyValue.Value;
                            continue;
                        case "ChannelId":
                            streamInfo.strChannelId = keyValue.Value.ToString();
                            continue;
                        case "RefreshToken":
                            streamInfo.strRefreshToken = keyValue.Value.ToString();
                            continue;
                        case "TargetUrl":
                            streamInfo.strTargetUrl = keyValue.Value.ToString();
                            continue;
                        case "IsFtlMode":
                            // Convert.ToBoolean turns any nonzero number into true and 0 into
                            // false, and it also parses the text True or False.
                            streamInfo.bIsFtl = Convert.ToBoolean(keyValue.Value);
                            continue;
                    }
                }
            }
            return streamInfo;
        }

        /// <summary>
        /// Does the same parsing as the overload above but fills Info and returns false when the
        /// profile key has no values. Info is reset to its default first, so after a false return
        /// it holds nothing from the caller.
        /// </summary>
        public bool GetStreamProfileInfo(string _strDeviceName, string ProfileName, ref StreamProfileInfo Info)
        {
            Info = default(StreamProfileInfo);
            CRegistryProfile.CATEGORY category = CRegistryProfile.CATEGORY.STREAM;
            this.EnsureDeviceProfileExist(_strDeviceName, category);
            string text = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");
            string text2 = string.Format("{0}\\{1}\\{2}", "SOFTWARE\\DorteRo\\RECentral 3\\Device", text, "Stream");
            List<KeyValue> list = RegistryAdapter.ListValues(Registry.CurrentUser, text2 + "\\" + ProfileName);
            if (list == null || list.Count <= 0)
            {
                return false;
            }
            Info.strProfileName = ProfileName;
            Info.eStreamService = STREAM_SERVICE.UNKNOWN;
            foreach (KeyValue keyValue in list)
            {
                if (keyValue != null && keyValue.Value != null && keyValue.Key != null)
                {
                    switch (keyValue.Key)
                    {
                        case "ChannelName":
                            Info.strChannelName = keyValue.Value.ToString();
                            continue;
                        case "ID":
                            Info.strID = keyValue.Value.ToString();
                            continue;
                        case "PW":
                            Info.strPW = keyValue.Value.ToString();
                            continue;
                        case "StreamService":
                            Info.eStreamService = (STREAM_SERVICE)keyValue.Value;
                            continue;
                        case "ChannelId":
                            Info.strChannelId = keyValue.Value.ToString();
                            continue;
                        case "RefreshToken":
                            Info.strRefreshToken = keyValue.Value.ToString();
                            continue;
                        case "TargetUrl":
                            Info.strTargetUrl = keyValue.Value.ToString();
                            continue;
                        case "IsFtlMode":
                            Info.bIsFtl = Convert.ToBoolean(keyValue.Value);
                            continue;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Get all stream network profiles (see GetProfileNameList()) which match to _strDeviceName
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <returns></returns>
        public List<StreamProfileInfo> GetStreamProfileInfoList(string _strDeviceName)
        {
            // Ensures the stream device exists before listing. For STREAM this only checks and
            // never creates a profile.
            CRegistryProfile.CATEGORY category = CRegistryProfile.CATEGORY.STREAM;
            this.EnsureDeviceProfileExist(_strDeviceName, category);

            List<StreamProfileInfo> lstStreamInfo = new List<StreamProfileInfo>();
            string strDeviceName = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");
            string strFullRegPath = string.Format("{0}\\{1}\\{2}", s_path, strDeviceName, s_pathStream);
            // Each subkey name under the fixed device's Stream key is one stream profile name.
            string[] regAllProfileName = RegistryAdapter.ListSubKey(s_category, strFullRegPath);

            foreach (string ProfileName in regAllProfileName)
            {
                // Values are listed here only to skip empty keys early. The ref overload lists
                // them again and reruns EnsureDeviceProfileExist for every profile.
                List<KeyValue> lstKeyValue = RegistryAdapter.ListValues(Registry.CurrentUser, strFullRegPath + @"\" + ProfileName);
                if (lstKeyValue != null && lstKeyValue.Count > 0)
                {
                    StreamProfileInfo streamInfo = new StreamProfileInfo();
                    if (GetStreamProfileInfo(_strDeviceName, ProfileName, ref streamInfo))
                    {
                        // A profile is kept only when its StreamService value was found and its
                        // name is not blank. Because strProfileName is the subkey name, a
                        // whitespace-only subkey is dropped.
                        if (STREAM_SERVICE.UNKNOWN != streamInfo.eStreamService 
                            && !String.IsNullOrWhiteSpace(streamInfo.strProfileName))
                        {
                            lstStreamInfo.Add(streamInfo);
                        }
                    }
                }
            }

            return lstStreamInfo;
        }

        #endregion

        /// <summary>
        /// Get the record or stream network profile list.
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="_category"></param>
        /// <returns></returns>
        public List<string> GetProfileNameList(string _strDeviceName, CRegistryProfile.CATEGORY _category = CRegistryProfile.CATEGORY.RECORD)
        {
            // Runs first, so a record device with no profiles gets its Default Profile before the
            // listing. For the other categories it only checks.
            this.EnsureDeviceProfileExist(_strDeviceName, _category);
            List<string> lstProfile = new List<string>();
            string strDevice = this.SimplifyDeviceName(_strDeviceName);

            // Stream and multi-stream profiles live under the fixed device string, so the caller's
            // device name is replaced for those two categories.
            if (CATEGORY.STREAM == _category || CATEGORY.MULTI_STREAM == _category)
            {
                strDevice = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");
            }

            string strFullRegPath = string.Empty;
            // Only RECORD, BACKUP, STREAM and MULTI_STREAM choose a subkey here.
            if (CATEGORY.RECORD == _category)
            {
                strFullRegPath = string.Format("{0}\\{1}\\{2}", s_path, strDevice, s_pathRecord);
            }
            else if (CATEGORY.BACKUP == _category)
            {
                strFullRegPath = string.Format("{0}\\{1}\\{2}", s_path, strDevice, s_pathBackup);
            }
            else if (CATEGORY.STREAM == _category)
            {
                strFullRegPath = string.Format("{0}\\{1}\\{2}", s_path, strDevice, s_pathStream);
            }
            else if (CATEGORY.MULTI_STREAM == _category) {
                strFullRegPath = string.Format("{0}\\{1}\\{2}", s_path, strDevice, s_pathMultiStream);
            }

            // Names come back in the order RegistryAdapter.ListSubKey returns them, and the list
            // is copied as is, with no sorting or de-duplication.
            string[] regAllProfileName = RegistryAdapter.ListSubKey(s_category, strFullRegPath);
            foreach (string ProfileName in regAllProfileName)
            {
                lstProfile.Add(ProfileName);
            }
            return lstProfile;
        }

        /// <summary>
        /// 讀取quality
        /// </summary>
        /// <param name="strDeviceName"></param>
        /// <returns></returns>
        public List<string> GetStreamQualityProfileNameList(string _strDeviceName, string strProfileName)
        {
            // EnsureDeviceProfileExist treats STREAMQUALITY like STREAM, so this checks the fixed
            // device's Stream key and never seeds anything.
            this.EnsureDeviceProfileExist(_strDeviceName, CATEGORY.STREAMQUALITY);
            List<string> lstProfile = new List<string>();
            string strDevice = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");

            string strFullRegPath = string.Empty;
            // Quality profiles are subkeys of a stream profile's QualityProfile key. The path runs
            // from s_path through the fixed device, Stream and the stream profile name to
            // QualityProfile.
            strFullRegPath = String.Format("{0}\\{1}\\{2}\\{3}\\{4}", CRegistryProfile.s_path, strDevice, CRegistryProfile.s_pathStream, strProfileName,"QualityProfile");

            string[] regAllProfileName = RegistryAdapter.ListSubKey(s_category, strFullRegPath);
            foreach (string ProfileName in regAllProfileName)
            {
                lstProfile.Add(ProfileName);
            }
            return lstProfile;
        }

        /// <summary>
        /// 上一次已存起，使用記錄
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="_category"></param>
        /// <returns></returns>
        public string GetLastSelectedProfileName(string _strDeviceName, CRegistryProfile.CATEGORY _category = CRegistryProfile.CATEGORY.RECORD)
        {
            // Starts empty, so every early exit, logged exception or category without a branch
            // returns an empty string.
            string strLastUsedName = "";
            try
            {
                this.EnsureDeviceProfileExist(_strDeviceName, _category);
                List<string> lstProfile = new List<string>();
                string strDevice = this.SimplifyDeviceName(_strDeviceName);

                if (CATEGORY.STREAM == _category || CATEGORY.MULTI_STREAM == _category)
                {
                    strDevice = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");
                }

                string strFullRegPath = string.Empty;
                strFullRegPath = string.Format("{0}\\{1}", s_path, strDevice);

                // Opens the device key read-only. The last-used name is a value on the device key
                // itself, not on a profile subkey, and the using block closes the key even on the
                // early returns.
                using (Microsoft.Win32.RegistryKey writekey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strFullRegPath, false))
                {
                    if (CATEGORY.RECORD == _category)
                    {
                        if (null == writekey)
                        {
                            // A missing device key is reported only through the log in the catch
                            // below, after which the method returns an empty string.
                            throw new System.Exception("key not found");
                        }
                        // RecQuality gates the lookup. A stored integer below 3 returns empty
                        // before RecProfile is read, so 2 gives empty while 3 returns the
                        // RecProfile text. A missing RecQuality skips the gate, and non-numeric
                        // text makes int.Parse throw, which is logged and also gives empty.
                        object quality = writekey.GetValue("RecQuality");
                        if (quality != null)
                        {
                            int itype = int.Parse(quality.ToString());
                            if (itype < 3)
                            {
                                return "";
                            }
                        }
                        object ob = writekey.GetValue("RecProfile");
                        if (ob == null)
                        {
                            strLastUsedName = "";
                        }
                        else
                        {
                            strLastUsedName = ob.ToString();
                        }
                    }
                    else if (CATEGORY.STREAM == _category)
                    {
                        //串流已不使用此欄位记录最后使用profile名稱
                    }
                    else if (CATEGORY.BACKUP == _category)
                    {
                        if (null == writekey)
                        {
                            throw new System.Exception("key not found");
                        }
                        // Applies the same gate as for recording, but BackupQuality must be at
                        // least 2, so a value of 1 returns empty and 2 reads BackupProfile.
                        object quality = writekey.GetValue("BackupQuality");
                        if (quality != null)
                        {
                            int itype = int.Parse(quality.ToString());
                            if (itype < 2)
                            {
                                return "";
                            }
                        }
                        object ob = writekey.GetValue("BackupProfile");
                        if (ob == null)
                        {
                            strLastUsedName = "";
                        }
                        else
                        {
                            strLastUsedName = ob.ToString();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Only the exception message is logged, and the method still returns whatever
                // strLastUsedName held.
                InfoTracker.CAVerDebug.Log(ex.Message);
            }
            return strLastUsedName;
        }

        /// <summary>
        /// 讀取最後選擇quality 名稱
        /// (串流quality)
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="strStreamProfileName"></param>
        /// <returns></returns>
        public string GetLastSelectedStreamQualityProfileName(string _strDeviceName, string strStreamProfileName)
        {
            string strLastUsedName = "";
            try
            {
                List<string> lstProfile = new List<string>();
                // Unlike most stream readers, the path uses the caller's device name with
                // backslashes removed, not the fixed device string, and EnsureDeviceProfileExist
                // is not called.
                string strDevice = this.SimplifyDeviceName(_strDeviceName);

                string strFullRegPath = string.Empty;
                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathStream, strStreamProfileName);

                using (Microsoft.Win32.RegistryKey writekey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strFullRegPath, false))
                {
                    if (null == writekey)
                    {
                        throw new System.Exception("key not found");
                    }
                    // The value named by s_pathStreamQuality gates the lookup the way RecQuality
                    // does. A value below 3 returns empty, and a missing value skips the check.
                    object quality = writekey.GetValue(s_pathStreamQuality);
                    if (quality != null)
                    {
                        int itype = int.Parse(quality.ToString());
                        if (itype < 3)
                        {
                            return "";
                        }
                    }
                    object ob = writekey.GetValue("StreamQualityProfile");
                    if (ob == null)
                    {
                        strLastUsedName = "";
                    }
                    else
                    {
                        strLastUsedName = ob.ToString();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A missing key or unparsable number ends here, after logging, with an empty
                // result.
                InfoTracker.CAVerDebug.Log(ex.Message);
            }
            return strLastUsedName;
        }

        /// <summary>
        /// 是否為匯出記錄,目前只有串流才會判斷
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="_strProfileName"></param>
        /// <param name="_category"></param>
        /// <returns></returns>
        public bool IsExportProfile(string _strDeviceName, string _strProfileName, CRegistryProfile.CATEGORY _category = CRegistryProfile.CATEGORY.STREAM)
        {
            bool bExport = false;

            // The stream path is built from the caller's device name with backslashes removed.
            string strDevice = this.SimplifyDeviceName(_strDeviceName);

            string strFullRegPath = string.Empty;
            string strStreamQualityPath = string.Empty;
            strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, CRegistryProfile.s_pathStream, _strProfileName);

            // Only a stored integer greater than 0 counts as an export. A missing value, 0 or a
            // negative number gives false.
            int? iItem = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.IS_EXPORT_PROFILE);
            if (iItem.HasValue)
            {
                if (iItem.Value > 0)
                {
                    bExport = true;
                }
            }
            return bExport;
        }

        /// <summary>
        /// 是否為匯出記錄,目前只有串流才會也必須加入
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="_strProfileName"></param>
        /// <param name="_category"></param>
        /// <returns></returns>
        public void SetAsExportProfile(string _strDeviceName, string _strProfileName, bool _bImport, CRegistryProfile.CATEGORY _category = CRegistryProfile.CATEGORY.STREAM)
        {
            string strDevice = this.SimplifyDeviceName(_strDeviceName);

            string strFullRegPath = string.Empty;
            string strStreamQualityPath = string.Empty;
            strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, CRegistryProfile.s_pathStream, _strProfileName);

            // Writes just this one boolean on the stream profile key under the caller's device,
            // leaving every other value alone.
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.IS_EXPORT_PROFILE, _bImport);
            return;
        }

        /// <summary>
        /// Reads the FTL flag of one profile and defaults the category to RECORD, so stream callers
        /// must pass STREAM to reach the Stream subkey. The caller's device name is used for every
        /// category.
        /// </summary>
        public bool GetStreamFtlMode(string _strDeviceName, string _strProfileName, CRegistryProfile.CATEGORY _category = CRegistryProfile.CATEGORY.RECORD)
        {
            bool bIsFtl = false;
            try
            {
                string strDevice = this.SimplifyDeviceName(_strDeviceName);

                string strFullRegPath = string.Empty;
                string strStreamQualityPath = string.Empty;
                string strQualityName = string.Empty;
                
                if (_category == CRegistryProfile.CATEGORY.RECORD)
                {

                    strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, CRegistryProfile.s_pathRecord, _strProfileName);
                }
                else if (CRegistryProfile.CATEGORY.BACKUP == _category)
                {
                    strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, CRegistryProfile.s_pathBackup, _strProfileName);
                }
                else if (CRegistryProfile.CATEGORY.STREAM == _category)
                {
                    strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, CRegistryProfile.s_pathStream, _strProfileName);

                    strStreamQualityPath = string.Format("{0}\\{1}", s_path, CRegistryProfile.s_pathStream);
                }

                bool? bReadCheck = new bool?(false);
                // A missing value is seeded with false, so later calls and GetProfileInfo find it
                // stored.
                bReadCheck = RegistryAdapter.Read<bool?>(s_category, strFullRegPath, PROFILEATTRIBUTE.FTL_MODE);
                if (bReadCheck.HasValue)
                {
                    bIsFtl = bReadCheck.Value;
                }
                else
                {
                    bIsFtl = false;
                    RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.FTL_MODE, false);
                }
            }
            catch (Exception ex)
            {

            }
            // Any exception while reading or writing is swallowed by the empty catch, and the
            // method then returns false.
            return bIsFtl;
        }

        /// <summary>
        /// Get all profile information which match to _strDeviceName and _strProfileName
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="_strProfileName"></param>
        /// <param name="_category"></param>
        /// <returns></returns>
        public CREG_USER_PROFILE GetProfileInfo(string _strDeviceName, string _strProfileName, CRegistryProfile.CATEGORY _category = CRegistryProfile.CATEGORY.RECORD)
        {
            // Loads a full profile by reading each attribute. When a value is missing, the default
            // from CREG_USER_PROFILE(false) is written back, so a repeat call returns the same
            // data. Record and backup keys use the caller's device and stream keys use the fixed
            // device. Only the stream branch adds service, account, token and quality-profile
            // data.
            string strDevice = this.SimplifyDeviceName(_strDeviceName);

            string strFullRegPath = string.Empty;
            string strStreamQualityPath = string.Empty;
            string strQualityName = string.Empty;

            if (CATEGORY.RECORD == _category)
            {
                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathRecord, _strProfileName);
            }
            else if (CATEGORY.BACKUP == _category)
            {
                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathBackup, _strProfileName);
            }
            else if (CATEGORY.STREAM == _category)
            {
                // Stream profiles are read from the fixed device's key. strStreamQualityPath
                // points at s_path\Stream, where the shared per-account tokens live.
                strDevice = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");
                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathStream, _strProfileName);

                strStreamQualityPath = string.Format("{0}\\{1}", s_path, CRegistryProfile.s_pathStream);
            }

            // Any field not found in the registry keeps the value this constructor set, and that
            // value is also what gets written back.
            CREG_USER_PROFILE userPro = new CREG_USER_PROFILE(false);
            {
                userPro.strProfileName = _strProfileName;
            }
            //video bitrate
            int? bitrate = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.VIDEO_BIRATE);
            // If VideoBitrate exists, its value wins. Otherwise the constructor default is
            // written, so after one call the key holds every attribute handled this way. The
            // blocks below repeat the pattern.
            if (bitrate.HasValue)
            {
                userPro.nVideoBitrate = bitrate.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.VIDEO_BIRATE, userPro.nVideoBitrate);
            }

            //audio channel
            int? aralChannel = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_CHANNEL);
            if (aralChannel.HasValue)
            {
                userPro.nAudioChannel = aralChannel.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_CHANNEL, userPro.nAudioChannel);
            }

            // 主音訊位元速率
            int? audiobitrate = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_BITRATE);
            if (audiobitrate.HasValue)
            {
                userPro.nAudioBitrate = audiobitrate.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_BITRATE, userPro.nAudioBitrate);
            }

            string strRefreshToken = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.REFRESH_TOKEN);
            if (null != strRefreshToken)
            {
                userPro.strRefreshToken = strRefreshToken;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.REFRESH_TOKEN, userPro.strRefreshToken);
            }

            string strTargetUrl = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.TARGET_URL);
            if (null != strTargetUrl)
            {
                userPro.strTargetUrl = strTargetUrl;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.TARGET_URL, userPro.strTargetUrl);
            }

            string strChannelId = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.CHANNEL_ID);
            if (null != strChannelId)
            {
                userPro.strChannelId = strChannelId;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.CHANNEL_ID, userPro.strChannelId);
            }

            //format
            int? iFormat = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.FORMAT);

            // Format is seeded only for RECORD. For backup and stream profiles a missing value
            // just leaves eFormat at its default.
            if (iFormat.HasValue)
            {
                userPro.eFormat = (GARVIDEX_PROFILE_RECORD_FORMAT)Convert.ToInt32(iFormat.Value);
            }
            else if (!iFormat.HasValue && CATEGORY.RECORD == _category)
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.FORMAT, Convert.ToInt32(userPro.eFormat));
            }

            // Resolution mode
            int? resolutionMode = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.RESOLUTION_MODE);
            if (resolutionMode.HasValue)
            {
                userPro.nResolutionMode = resolutionMode.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.RESOLUTION_MODE, userPro.nResolutionMode);
            }

            //video resolution
            string resolution = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.RESOLUTION);
            if (null != resolution)
            {
                userPro.strResolution = resolution;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.RESOLUTION, userPro.strResolution);
            }

            //video fps
            int? fps = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.FPS);
            if (fps.HasValue)
            {
                userPro.nFPS = fps.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.FPS, userPro.nFPS);
            }

            //stream profile
            string h264 = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.H264);
            if (null != h264)
            {
                // H264, H264Quality, NvidiaQuality, Level and Encoder are read as text and parsed
                // with Convert.ToUInt64 before the enum cast, and their defaults are written back
                // as UInt32. Text that is not a non-negative integer throws out of this method,
                // because no try block surrounds it.
                userPro.eH264Profile = (GARVIDEX_PROFILE_H264_PROFILE)Convert.ToUInt64(h264);
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.H264, Convert.ToUInt32(userPro.eH264Profile));
            }

            //h264 Quality
            string sH264_Quality = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.H264_QUALITY);
            if (null != sH264_Quality)
            {
                userPro.eH264Quality = (GARVIDEX_PROFILE_H264_QUALITY)Convert.ToUInt64(sH264_Quality);
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.H264_QUALITY, Convert.ToUInt32(userPro.eH264Quality));
            }

            //nvidia Quality
            string sNvidia_Quality = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.NVIDIA_QUALITY);
            if (null != sNvidia_Quality)
            {
                userPro.eNvidiaQuality = (GARVIDEX_PROFILE_NVIDIA_QUALITY)Convert.ToUInt64(sNvidia_Quality);
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.NVIDIA_QUALITY, Convert.ToUInt32(userPro.eNvidiaQuality));
            }

            //video level
            string level = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.LEVEL);
            if (null != level)
            {
                userPro.eH264Level = (GARVIDEX_PROFILE_H264_LEVEL)Convert.ToUInt64(level);
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.LEVEL, Convert.ToUInt32(userPro.eH264Level));
            }

            //video gop
            int? gop = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.GOP);
            if (gop.HasValue)
            {
                userPro.nVideoGOP = gop.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.GOP, userPro.nVideoGOP);
            }
            // audio format
            int? iAudioFormat = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_FORMAT);
            if (iAudioFormat.HasValue)
            {
                userPro.nAudioFormat = iAudioFormat.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_FORMAT, userPro.nAudioFormat);
            }
            // codecType
            int? iCodec = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.CODEC_TYPE);
            if (iCodec.HasValue)
            {
                userPro.nCodecType = iCodec.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.CODEC_TYPE, userPro.nCodecType);
            }
            // bitDepth
            int? iBitDepth = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.BIT_DEPTH);
            if (iBitDepth.HasValue)
            {
                userPro.nBitDepth = iBitDepth.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.BIT_DEPTH, userPro.nBitDepth);
            }
            //encoder
            string encoder = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.ENCODER);
            if (null != encoder)
            {
                userPro.eEncoder = (GARVIDEX_ENCODE_TYPE)Convert.ToUInt64(encoder);
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.ENCODER, Convert.ToUInt32(userPro.eEncoder));
            }

            //stream
            if (CATEGORY.STREAM == _category)
            {
                // Only the stream category reaches this block. A missing StreamService or
                // STREAM_QUALITY keeps the constructor value and is not seeded.
                int? progressStreamService = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.STREAM_SERVICE);
                if (progressStreamService.HasValue)
                {
                    userPro.eStreamService = (STREAM_SERVICE)Convert.ToInt32(progressStreamService.Value);
                }
                //quality         
                int? progressStreamQuality = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.STREAM_QUALITY);
                if (progressStreamQuality.HasValue)
                {
                    userPro.eStreamQuality = (STREAM_QUALITY)Convert.ToInt32(progressStreamQuality.Value);                    
                }
                
                // FTL mode
                bool? bStrKey_FTL_Mode = new bool?(false);
                // FTL mode is seeded with false when missing, the same rule GetStreamFtlMode
                // applies.
                bStrKey_FTL_Mode =RegistryAdapter.Read<bool?>(s_category, strFullRegPath, PROFILEATTRIBUTE.FTL_MODE);
                if (bStrKey_FTL_Mode.HasValue)
                {
                    userPro.bFtlMode = bStrKey_FTL_Mode.Value;
                }
                else
                {
                    userPro.bFtlMode = false;
                    RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.FTL_MODE,false);
                }
                //image file path
                string strStrKey_ImageFilePath = string.Empty;
                strStrKey_ImageFilePath = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.IMAGE_FILE_PATH);
                if (null != strStrKey_ImageFilePath)
                {
                    userPro.strImageFilePath = strStrKey_ImageFilePath;
                }

                // FB title
                string strStrKey_Title = string.Empty;
                strStrKey_Title = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.TITLE);
                if (null != strStrKey_Title)
                {
                    userPro.strTitle = strStrKey_Title;
                }

                //user account
                string userID = string.Empty;
                userID = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.ID);
                if (null != userID)
                {
                    userPro.strUserID = userID;
                }


                // User Brocast ID
                string strStrKey_BrocastID = string.Empty;
                strStrKey_BrocastID = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.BROCAST_ID);
                if (null != strStrKey_BrocastID)
                {
                    userPro.strUserBrocastID = strStrKey_BrocastID;
                }
                // User Target ID
                string strStrKey_StreamID = string.Empty;
                // STREAMID and TARGETTYPE come from a Setting subkey below the profile key and are
                // named with STREAM_FACEBOOK_ATTRIBUTE rather than PROFILEATTRIBUTE.
                strStrKey_StreamID = RegistryAdapter.Read<string>(s_category, strFullRegPath + "\\" + "Setting", STREAM_FACEBOOK_ATTRIBUTE.STREAMID);
                if (null != strStrKey_StreamID)
                {
                    userPro.strUserTargetCode = strStrKey_StreamID;
                }

                string strStrKey_ID = string.Empty;
                strStrKey_ID = RegistryAdapter.Read<string>(s_category, strFullRegPath,PROFILEATTRIBUTE.ACCOUNT_CODE);
                if (null != strStrKey_ID)
                {
                    userPro.strUserAccountCode = strStrKey_ID;
                }
                // TargetType
                string strStrType = string.Empty;
                // TARGETTYPE is read as a non-nullable int and stored as its decimal text, so 2
                // becomes "2".
                strStrType = RegistryAdapter.Read<int>(s_category, strFullRegPath + @"\Setting", STREAM_FACEBOOK_ATTRIBUTE.TARGETTYPE ).ToString();
                if (null != strStrType)
                {
                    userPro.strStreamType = strStrType;
                }
                //access token(facebook,youtube.vimeo,twitch,periscope)
                switch (userPro.eStreamService)
                {
                    // These services keep their token in the shared s_path\Stream key under the
                    // service description joined to the ID read above. A null ID leaves the user
                    // part empty, giving X- for description X.
                    case STREAM_SERVICE.FACEBOOK:
                    case STREAM_SERVICE.VIMEO:
                    case STREAM_SERVICE.TWITCH:
                    case STREAM_SERVICE.PERISCOPE:
                    case STREAM_SERVICE.LINKEDIN:
                    case STREAM_SERVICE.IVS:
                    {
                        string strAccessToken = string.Empty;
                        string strKey = string.Format(FORMAT_ACCESS_TOKE_KEY, userPro.eStreamService.GetDescription().ToString(), userID);
                        strAccessToken = RegistryAdapter.Read<string>(s_category, strStreamQualityPath, strKey);
                        if (null != strAccessToken)
                        {
                            userPro.strAccessToken = strAccessToken;
                        }

                        }
                        break;
                    // YOUTUBE rereads ID and looks up a token only when the ID is not blank, so a
                    // profile without an account gets no token.
                    case STREAM_SERVICE.YOUTUBE:
                        {
                            string strAccessToken = string.Empty;
                            string strUserID = string.Empty;
                            strUserID = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.ID);
                            if (!String.IsNullOrWhiteSpace(strUserID))
                            {
                                string strKey = string.Format(FORMAT_ACCESS_TOKE_KEY, userPro.eStreamService.GetDescription().ToString(), strUserID);
                                strAccessToken = RegistryAdapter.Read<string>(s_category, strStreamQualityPath, strKey);
                                if (null != strAccessToken)
                                {
                                    userPro.strAccessToken = strAccessToken;
                                }
                            }
                        }
                        break;
                        // These services keep a password on the profile key instead of a shared
                        // token. A missing password is seeded with the default strUserPW.
                        case STREAM_SERVICE.USTREAM:
                        case STREAM_SERVICE.CUSTOM_RTMP:
                        case STREAM_SERVICE.SRTPULL:
                        {
                            string strUserPW = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.PASSWORD);
                            if (null != strUserPW)
                            {
                                userPro.strUserPW = strUserPW;
                            }
                            else
                            {
                                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.PASSWORD, userPro.strUserPW);
                            }
                        }
                        break;
                }

                //channel name
                string strChannelName = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.CHANNEL_NAME);
                if (null != strChannelName)
                {
                    userPro.strChannelName = strChannelName;
                }
                else
                {
                    RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.CHANNEL_NAME, userPro.strChannelName);
                }
                //Is Export Profile
                int? iExport = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.IS_EXPORT_PROFILE);
                if (iExport.HasValue)
                {
                    // Convert.ToBoolean on the boxed integer gives true for any nonzero value and
                    // false for 0.
                    userPro.bIsExportProfile = Convert.ToBoolean(iExport);
                }

                #region Quality profile system.
                //For quality
                string strStreamQualityName;
                // Holds the name of the stream profile's selected quality profile. When it is
                // absent, the quality value, its index and the name are written as 0, 0 and empty.
                strStreamQualityName = RegistryAdapter.Read<string>(s_category, strFullRegPath, REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_PROFILE);
                if (null != strStreamQualityName)
                {
                    userPro.strStreamQualityProfile = strStreamQualityName;
                }
                else
                {
                    RegistryAdapter.Write(s_category, strFullRegPath, REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY, 0);
                    RegistryAdapter.Write(s_category, strFullRegPath, REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_INDEX, 0);
                    RegistryAdapter.Write(s_category, strFullRegPath, REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_PROFILE, "");
                }

                // A non-null strStreamQualityProfile, even an empty one, makes
                // GetQualityProfileInfo overlay that quality profile's encoding values and read
                // the quality type and index. Because userPro is passed in, its strProfileName
                // stays the stream profile name.
                if (userPro.strStreamQualityProfile != null)
                {
                    userPro = GetQualityProfileInfo(_strDeviceName, userPro.strProfileName, userPro.strStreamQualityProfile, userPro);
                }
                else
                {
                    RegistryAdapter.Write(s_category, strFullRegPath, REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY, 0);
                    RegistryAdapter.Write(s_category, strFullRegPath, REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_INDEX, 0);
                    RegistryAdapter.Write(s_category, strFullRegPath, REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_PROFILE, "");
                }

                #endregion
            }
            return userPro;
        }

        /// <summary>
        /// 'Default Profile'的quality type
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="_strProfileName"></param>
        /// <returns></returns>
        public CREG_USER_PROFILE GetQualityType(string _strDeviceName, string _strStreamProfileName)
        {
            // Reads only a stream profile's service and quality selection under the fixed device.
            // Encoding fields keep their constructor defaults, and nothing is written.
            string strDevice = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");
            string strFullRegPath = string.Empty;
            CREG_USER_PROFILE userPro = new CREG_USER_PROFILE(false);
            {
                userPro.strProfileName = _strStreamProfileName;
            }
            strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathStream, _strStreamProfileName);
            //streamservice
            int? progressStreamService = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.STREAM_SERVICE);
            if (progressStreamService.HasValue)
            {
                userPro.eStreamService = (STREAM_SERVICE)Convert.ToInt32(progressStreamService.Value);
            }
            //streamquality
            int? progressStreamQuality = RegistryAdapter.Read<int?>(s_category, strFullRegPath, REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY);
            // Falls back to the DefaultQuality value when STREAM_QUALITY is missing. If both are
            // missing, eStreamQuality keeps its default.
            if (!progressStreamQuality.HasValue)
            {
                progressStreamQuality = RegistryAdapter.Read<int?>(s_category, strFullRegPath,"DefaultQuality");
            }
            if (progressStreamQuality.HasValue)
            {
                userPro.eStreamQuality = (STREAM_QUALITY)Convert.ToInt32(progressStreamQuality.Value);
            }
            //QualityIndex
            int? progressStreamQualityIndex = RegistryAdapter.Read<int?>(s_category, strFullRegPath,REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_INDEX);
            // A missing index is treated as 0, so nStreamQualityIndex is always set by this
            // method.
            if (!progressStreamQualityIndex.HasValue)
            {
                progressStreamQualityIndex = 0;
            }
            if (progressStreamQualityIndex.HasValue)
            {
                userPro.nStreamQualityIndex = progressStreamQualityIndex.Value;
            }

            return userPro;
        }

        /// <summary>
        /// 'quality' setting profile
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="_strProfileName"></param>
        /// <returns></returns>
        public CREG_USER_PROFILE GetQualityProfileInfo(string _strDeviceName, string _strStreamProfileName, string _strProfileName, CREG_USER_PROFILE userPro = null)
        {
            // Reads a custom quality profile and seeds its missing values, then reads the service
            // and quality selection from the stream profile key. A passed userPro is overlaid in
            // place, while null creates a new one named after the quality profile.
            string strDevice = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");

            string strFullRegPath = string.Empty;
            // A new object takes the quality profile name, but an overlaid one keeps the caller's
            // strProfileName.
            if (null == userPro) userPro = new CREG_USER_PROFILE(false) { strProfileName = _strProfileName };

            strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}\\{4}\\{5}", s_path, strDevice, s_pathStream, _strStreamProfileName, "QualityProfile", _strProfileName);

            //video bitrate
            int? bitrate = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.VIDEO_BIRATE);
            // The path here runs six levels down: s_path, the fixed device, Stream, the stream
            // profile, QualityProfile and the quality name. Missing values are written there with
            // userPro's current values, which may already come from the stream profile.
            if (bitrate.HasValue)
            {
                userPro.nVideoBitrate = bitrate.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.VIDEO_BIRATE, userPro.nVideoBitrate);
            }

            //audio channel
            int? aralChannel = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_CHANNEL);
            if (aralChannel.HasValue)
            {
                userPro.nAudioChannel = aralChannel.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_CHANNEL, userPro.nAudioChannel);
            }

            // 主音訊位元速率
            int? audiobitrate = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_BITRATE);
            if (audiobitrate.HasValue)
            {
                userPro.nAudioBitrate = audiobitrate.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_BITRATE, userPro.nAudioBitrate);
            }

            // Resolution mode
            int? resolutionMode = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.RESOLUTION_MODE);
            if (resolutionMode.HasValue)
            {
                userPro.nResolutionMode = resolutionMode.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.RESOLUTION_MODE, userPro.nResolutionMode);
            }

            //video resolution
            string resolution = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.RESOLUTION);
            if (null != resolution)
            {
                userPro.strResolution = resolution;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.RESOLUTION, userPro.strResolution);
            }

            //video fps
            int? fps = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.FPS);
            if (fps.HasValue)
            {
                userPro.nFPS = fps.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.FPS, userPro.nFPS);
            }

            //stream profile
            string h264 = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.H264);
            if (null != h264)
            {
                userPro.eH264Profile = (GARVIDEX_PROFILE_H264_PROFILE)Convert.ToUInt64(h264);
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.H264, Convert.ToUInt32(userPro.eH264Profile));
            }

            //h264 Quality
            string sH264_Quality = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.H264_QUALITY);
            if (null != sH264_Quality)
            {
                userPro.eH264Quality = (GARVIDEX_PROFILE_H264_QUALITY)Convert.ToUInt64(sH264_Quality);
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.H264_QUALITY, Convert.ToUInt32(userPro.eH264Quality));
            }

            //nvidia Quality
            string sNvidia_Quality = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.NVIDIA_QUALITY);
            if (null != sNvidia_Quality)
            {
                userPro.eNvidiaQuality = (GARVIDEX_PROFILE_NVIDIA_QUALITY)Convert.ToUInt64(sNvidia_Quality);
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.NVIDIA_QUALITY, Convert.ToUInt32(userPro.eNvidiaQuality));
            }

            //video level
            string level = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.LEVEL);
            if (null != level)
            {
                userPro.eH264Level = (GARVIDEX_PROFILE_H264_LEVEL)Convert.ToUInt64(level);
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.LEVEL, Convert.ToUInt32(userPro.eH264Level));
            }

            //video gop
            int? gop = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.GOP);
            if (gop.HasValue)
            {
                userPro.nVideoGOP = gop.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.GOP, userPro.nVideoGOP);
            }

            // audio format
            int? iAudioFormat = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_FORMAT);
            if (iAudioFormat.HasValue)
            {
                userPro.nAudioFormat = iAudioFormat.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_FORMAT, userPro.nAudioFormat);
            }

            //encoder
            int? encoder = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.ENCODER);
            // Encoder is read here as an int and cast through UInt32, while GetProfileInfo reads
            // the same attribute as text. The default is written back as the enum value itself.
            if (encoder.HasValue)
            {
                userPro.eEncoder = (GARVIDEX_ENCODE_TYPE)((System.UInt32)encoder.Value);
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.ENCODER, userPro.eEncoder);
            }

            // codecType
            int? iCodec = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.CODEC_TYPE);
            if (iCodec.HasValue)
            {
                userPro.nCodecType = iCodec.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.CODEC_TYPE, userPro.nCodecType);
            }
            // bitDepth
            int? iBitDepth = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.BIT_DEPTH);
            if (iBitDepth.HasValue)
            {
                userPro.nBitDepth = iBitDepth.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.BIT_DEPTH, userPro.nBitDepth);
            }

            // In the second phase, service, quality and index come from the stream profile key,
            // not the quality subkey, and are read without seeding.
            strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathStream, _strStreamProfileName);
            //streamservice
            int? progressStreamService = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.STREAM_SERVICE);
            if (progressStreamService.HasValue)
            {
                userPro.eStreamService = (STREAM_SERVICE)Convert.ToInt32(progressStreamService.Value);
            }
            //streamquality
            int? progressStreamQuality = RegistryAdapter.Read<int?>(s_category, strFullRegPath, REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY);
            if (!progressStreamQuality.HasValue)
            {
                // Uses the same DefaultQuality fallback as GetQualityType, so both methods agree
                // on a profile's quality.
                progressStreamQuality = RegistryAdapter.Read<int?>(s_category, strFullRegPath, "DefaultQuality");
            }
            if (progressStreamQuality.HasValue)
            {
                userPro.eStreamQuality = (STREAM_QUALITY)Convert.ToInt32(progressStreamQuality.Value);
            }
            //QualityIndex
            int? progressStreamQualityIndex = RegistryAdapter.Read<int?>(s_category, strFullRegPath, REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_INDEX);
            if (!progressStreamQualityIndex.HasValue)
            {
                progressStreamQualityIndex = 0;
            }
            if (progressStreamQualityIndex.HasValue)
            {
                userPro.nStreamQualityIndex = progressStreamQualityIndex.Value;
            }
            return userPro;
        }

        /// <summary>
        /// Returns one attribute without seeding. ENCODER comes back as a boxed
        /// GARVIDEX_ENCODE_TYPE and CHANNEL_NAME as a string, and any other attribute or a missing
        /// value returns null. Every category uses the caller's device name.
        /// </summary>
        public object GetProfileAttributeInfo(string _strDeviceName, string _strProfileName, CRegistryProfile.PROFILEATTRIBUTE _eProfileAttribute, CRegistryProfile.CATEGORY _category = CRegistryProfile.CATEGORY.RECORD)
        {
            string strDevice = this.SimplifyDeviceName(_strDeviceName);

            string strFullRegPath = string.Empty;
            string strStreamQualityPath = string.Empty;
            string strQualityName = string.Empty;

            if (CATEGORY.RECORD == _category)
            {
                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathRecord, _strProfileName);
            }
            else if (CATEGORY.BACKUP == _category)
            {
                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathBackup, _strProfileName);
            }
            else if (CATEGORY.STREAM == _category)
            {
                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathStream, _strProfileName);

                strStreamQualityPath = string.Format("{0}\\{1}", s_path, CRegistryProfile.s_pathStream);
            }

            switch (_eProfileAttribute)
            {
                case PROFILEATTRIBUTE.ENCODER:
                    {
                        //encoder
                        string encoder = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.ENCODER);
                        if (null != encoder)
                        {
                            return (GARVIDEX_ENCODE_TYPE)Convert.ToUInt64(encoder);
                        }
                    }
                    break;
                case PROFILEATTRIBUTE.CHANNEL_NAME:
                    {
                        string strChannelName = RegistryAdapter.Read<string>(s_category, strFullRegPath, PROFILEATTRIBUTE.CHANNEL_NAME);
                        if (null != strChannelName)
                        {
                            return strChannelName;
                        }
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// 檢查所有multistream 底下特定名稱帳號是否存在，用來判斷是否顯示錯誤訊息用。
        /// </summary>
        /// <param name="strCurDeleteProfileName"></param>
        /// <returns></returns>
        public bool IsExistCurDelStreamProfile(string strCurDeleteProfileName)
        {
            var Result = false;
            try
            {
                // The device string is passed with its backslashes because
                // ListMultiStreamProfileName strips them itself.
                string strDevice = "@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}";
                var lstMultiStreamProfileName = ListMultiStreamProfileName(strDevice);
                if (lstMultiStreamProfileName != null && lstMultiStreamProfileName.Count > 0)
                {
                    foreach (var strMultiStreamProfileName in lstMultiStreamProfileName)
                    {
                        var oMultiStreamProfileInfo = GetMultiStreamProfileInfo(strDevice, strMultiStreamProfileName);
                        if (oMultiStreamProfileInfo != null && oMultiStreamProfileInfo.oEncoderList != null &&
                            oMultiStreamProfileInfo.oEncoderList.Count > 0)
                        {
                            var lstEncoderInfo = oMultiStreamProfileInfo.oEncoderList;
                            // Compares StreamAccountID with string.Equals, which is ordinal and
                            // case-sensitive, and stops at the first multi-stream profile with a
                            // match.
                            if (lstEncoderInfo.Exists(x => x != null && x.StreamProfileInfoList != null &&
                                                           x.StreamProfileInfoList.Count > 0 && x.StreamProfileInfoList
                                                               .Exists(y => y != null &&
                                                                            !string.IsNullOrWhiteSpace(y
                                                                                .StreamAccountID) &&
                                                                            y.StreamAccountID.Equals(
                                                                                strCurDeleteProfileName))))
                            {
                                Result = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            // An exception during the scan is swallowed, and the method reports false.
            return Result;
        }

        public void DeleteCurStreamProfileInMultiProfile(string strCurDeleteProfileName)
        {
            // Removes every reference to the given account from all multi-stream profiles under
            // the fixed device, then writes each profile back.
            try
            {
                string strDevice = "@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}";
                var lstMultiStreamProfileName = ListMultiStreamProfileName(strDevice);
                if (lstMultiStreamProfileName != null && lstMultiStreamProfileName.Count > 0)
                {
                    foreach (var strMultiStreamProfileName in lstMultiStreamProfileName)
                    {
                        var oMultiStreamProfileInfo = GetMultiStreamProfileInfo(strDevice, strMultiStreamProfileName);
                        if (oMultiStreamProfileInfo != null && oMultiStreamProfileInfo.oEncoderList != null &&
                            oMultiStreamProfileInfo.oEncoderList.Count > 0)
                        {
                            foreach (var oEncoder in oMultiStreamProfileInfo.oEncoderList)
                            {
                                if (oEncoder != null && oEncoder.StreamProfileInfoList != null &&
                                    oEncoder.StreamProfileInfoList.Count > 0)
                                {
                                    // Removes all entries for the account in this encoder, not
                                    // just the first one.
                                    oEncoder.StreamProfileInfoList.RemoveAll(y => y != null &&
                                                                                  !string.IsNullOrWhiteSpace(y
                                                                                      .StreamAccountID) && y
                                                                                      .StreamAccountID.Equals(
                                                                                          strCurDeleteProfileName));
                                }
                            }

                            // Encoders left with an empty entry list are dropped, but an encoder
                            // whose list is null is kept.
                            oMultiStreamProfileInfo.oEncoderList.RemoveAll(x =>
                                x != null && x.StreamProfileInfoList != null &&
                                x.StreamProfileInfoList.Count <= 0);
                        }

                        // Every profile is saved, including unchanged ones. The save deletes and
                        // rewrites the tree, so the remaining encoders and entries are renumbered
                        // from 0. A profile with no encoder subkeys has a null oEncoderList, and
                        // the save returns without touching it.
                        SaveMultiStreamProfileInfo(strDevice, oMultiStreamProfileInfo);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Multi Stream
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <returns></returns>
        public List<string> ListMultiStreamProfileName(string _strDeviceName)
        {
            List<string> lstProfile = new List<string>();
            try
            {
                string strFullRegPath = string.Empty;
                // Backslashes are stripped here, so callers may pass the raw device string.
                string strDevice = this.SimplifyDeviceName(_strDeviceName);                

                strFullRegPath = string.Format("{0}\\{1}\\{2}", s_path, strDevice, s_pathMultiStream);

                string[] regAllProfileName = RegistryAdapter.ListSubKey(s_category, strFullRegPath);
                // A null or empty listing, or any exception, leaves the empty list, so callers
                // never get null.
                if (null != regAllProfileName && regAllProfileName.Count() > 0)
                {
                    lstProfile = regAllProfileName.ToList();
                }
            }
            catch (Exception ex)
            {

            }
            return lstProfile;
        }

        /// <summary>
        /// Multi stream profile
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="_strStreamProfileName"></param>
        /// <returns></returns>
        public CREG_MULTI_STREAM_INFO GetMultiStreamProfileInfo(string _strDeviceName, string _strStreamProfileName)
        {
            // Loads a multi-stream profile from the fixed device string.
            string strDevice = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");

            string strFullRegPath = string.Empty;
            CREG_MULTI_STREAM_INFO multiInfo = new CREG_MULTI_STREAM_INFO();
            // Layout: the profile key holds MULTI_NET_SPEED_LIMITATION and numbered encoder
            // subkeys 0, 1 and so on. Each encoder subkey in turn holds numbered entry subkeys
            // with STREAM_ACCOUNT and MULTI_STREAM_STATE.
            strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathMultiStream, _strStreamProfileName);

            string[] regAllProfileName = RegistryAdapter.ListSubKey(s_category, strFullRegPath);
            if (null == regAllProfileName || regAllProfileName.Count() <= 0)  // 沒有任何一個串流設定檔
            {
                // With no encoder subkeys, the result has a null oEncoderList and no
                // strMultiStreamProfileName.
                return multiInfo;
            }
            multiInfo.oEncoderList = new List<EncoderInfo>();
            int? iSpeedLimitation = RegistryAdapter.Read<int?>(s_category, strFullRegPath, PROFILEATTRIBUTE.MULTI_NET_SPEED_LIMITATION);
            if (iSpeedLimitation.HasValue)
            {
                multiInfo.nNetLimitation = iSpeedLimitation.Value;
            }
            else
            {
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.MULTI_NET_SPEED_LIMITATION, multiInfo.nNetLimitation);
            }

            // Encoder subkeys are read by index from 0 to count-1, not by their listed names, so
            // three subkeys are read as 0, 1 and 2. This depends on the numbering
            // SaveMultiStreamProfileInfo writes.
            for (int i = 0; i < regAllProfileName.Count(); i++)
            {
                EncoderInfo encoder = new EncoderInfo();
                string strFullRegPathIdiff = string.Format("{0}\\{1}", strFullRegPath, i);
                //video bitrate
                int? bitrate = RegistryAdapter.Read<int?>(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.VIDEO_BIRATE);
                if (bitrate.HasValue)
                {
                    encoder.nVideoBitrate = bitrate.Value;
                }
                else
                {
                    RegistryAdapter.Write(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.VIDEO_BIRATE, encoder.nVideoBitrate);
                }

                //audio channel
                int? aralChannel = RegistryAdapter.Read<int?>(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.AUDIO_CHANNEL);
                if (aralChannel.HasValue)
                {
                    encoder.nAudioChannel = aralChannel.Value;
                }
                else
                {
                    RegistryAdapter.Write(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.AUDIO_CHANNEL, encoder.nAudioChannel);
                }

                // 主音訊位元速率
                int? audiobitrate = RegistryAdapter.Read<int?>(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.AUDIO_BITRATE);
                if (audiobitrate.HasValue)
                {
                    encoder.nAudioBitrate = audiobitrate.Value;
                }
                else
                {
                    RegistryAdapter.Write(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.AUDIO_BITRATE, encoder.nAudioBitrate);
                }

                //video resolution
                string resolution = RegistryAdapter.Read<string>(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.RESOLUTION);
                if (null != resolution)
                {
                    encoder.strResolution = resolution;
                }
                else
                {
                    RegistryAdapter.Write(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.RESOLUTION, encoder.strResolution);
                }

                //video fps
                int? fps = RegistryAdapter.Read<int?>(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.FPS);
                if (fps.HasValue)
                {
                    encoder.nFPS = fps.Value;
                }
                else
                {
                    // Unlike the other fields, a missing FPS defaults to 60. The assignment inside
                    // the call sets encoder.nFPS and writes the same value.
                    RegistryAdapter.Write(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.FPS, encoder.nFPS = 60);
                }

                //stream profile
                string h264 = RegistryAdapter.Read<string>(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.H264);
                if (null != h264)
                {
                    encoder.eH264Type = (GARVIDEX_PROFILE_H264_PROFILE)Convert.ToUInt64(h264);
                }
                else
                {
                    RegistryAdapter.Write(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.H264, Convert.ToUInt32(encoder.eH264Type));
                }

                //h264 Quality
                string sH264_Quality = RegistryAdapter.Read<string>(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.H264_QUALITY);
                if (null != sH264_Quality)
                {
                    encoder.eH264Quality = (GARVIDEX_PROFILE_H264_QUALITY)Convert.ToUInt64(sH264_Quality);
                }
                else
                {
                    RegistryAdapter.Write(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.H264_QUALITY, Convert.ToUInt32(encoder.eH264Quality));
                }

                //nvidia Quality
                string sNvidia_Quality = RegistryAdapter.Read<string>(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.NVIDIA_QUALITY);
                if (null != sNvidia_Quality)
                {
                    encoder.eNvidiaQuality = (GARVIDEX_PROFILE_NVIDIA_QUALITY)Convert.ToUInt64(sNvidia_Quality);
                }
                else
                {
                    RegistryAdapter.Write(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.NVIDIA_QUALITY, Convert.ToUInt32(encoder.eNvidiaQuality));
                }

                //video level
                string level = RegistryAdapter.Read<string>(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.LEVEL);
                if (null != level)
                {
                    encoder.eLevel = (GARVIDEX_PROFILE_H264_LEVEL)Convert.ToUInt64(level);
                }
                else
                {
                    RegistryAdapter.Write(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.LEVEL, Convert.ToUInt32(encoder.eLevel));
                }

                //video gop
                int? gop = RegistryAdapter.Read<int?>(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.GOP);
                if (gop.HasValue)
                {
                    encoder.nGop = gop.Value;
                }
                else
                {
                    RegistryAdapter.Write(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.GOP, encoder.nGop);
                }

                //Encoder
                string encoderType = RegistryAdapter.Read<string>(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.ENCODER);
                if (null != encoderType)
                {
                    encoder.eEncodeType = (GARVIDEX_ENCODE_TYPE)Convert.ToUInt64(encoderType);
                }
                else
                {
                    RegistryAdapter.Write(s_category, strFullRegPathIdiff, PROFILEATTRIBUTE.ENCODER, Convert.ToUInt32(encoder.eEncodeType));
                }

                //里面還有一層多頻道串流設定
                string[] regInnerMulti = RegistryAdapter.ListSubKey(s_category, strFullRegPathIdiff);
                // An encoder is added only when it has at least one entry subkey. Encoders without
                // entries are read and seeded but left out of the result.
                if (null != regInnerMulti && regInnerMulti.Count() > 0)
                {
                    encoder.StreamProfileInfoList = new List<RegStreamInfo>();
                    for (int j = 0; j < regInnerMulti.Count(); j++)
                    {
                        RegStreamInfo oStreamInfo = new RegStreamInfo();
                        string strRegMultiPathIdiff = string.Format("{0}\\{1}", strFullRegPathIdiff, j);
                        string strAccountName = RegistryAdapter.Read<string>(s_category, strRegMultiPathIdiff, PROFILEATTRIBUTE.STREAM_ACCOUNT);
                        // An entry counts only when both its account and its state exist.
                        // Otherwise it is skipped and the loop moves on to the next index.
                        if (null != strAccountName)
                        {
                            oStreamInfo.StreamAccountID = strAccountName;
                            int? iState = RegistryAdapter.Read<int?>(s_category, strRegMultiPathIdiff, PROFILEATTRIBUTE.MULTI_STREAM_STATE);
                            if (iState.HasValue)
                            {
                                oStreamInfo.nState = iState.Value;
                                encoder.StreamProfileInfoList.Add(oStreamInfo);
                            }
                        }
                    }
                    multiInfo.oEncoderList.Add(encoder);
                }
            }
            // The name is set only on this path, after all encoders have been read.
            multiInfo.strMultiStreamProfileName = _strStreamProfileName;
            return multiInfo;
        }

        /// <summary>
        /// Save multi stream profile
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="_StreamProfile"></param>
        public void SaveMultiStreamProfileInfo(string _strDeviceName, CREG_MULTI_STREAM_INFO _StreamProfile)
        {
            try
            {
                string strDevice = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");
                string strFullRegPath = string.Empty;
                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathMultiStream, _StreamProfile.strMultiStreamProfileName);
                if (null == _StreamProfile || null == _StreamProfile.oEncoderList) return;
                // The whole profile tree is deleted before writing, so removed encoders and
                // entries disappear and subkeys are renumbered from the list order.
                RegistryAdapter.DeleteTree(s_category, strFullRegPath);
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.MULTI_NET_SPEED_LIMITATION, _StreamProfile.nNetLimitation);
                for (int i = 0; i < _StreamProfile.oEncoderList.Count; i++)
                {
                    // A null encoder writes nothing, and later encoders still use their own list
                    // index as the subkey name.
                    if (null != _StreamProfile.oEncoderList[i])
                    {
                        string strPathIdiff = string.Format("{0}\\{1}", strFullRegPath, i);
                        RegistryAdapter.Write(s_category, strPathIdiff, PROFILEATTRIBUTE.VIDEO_BIRATE, _StreamProfile.oEncoderList[i].nVideoBitrate);
                        RegistryAdapter.Write(s_category, strPathIdiff, PROFILEATTRIBUTE.AUDIO_CHANNEL, _StreamProfile.oEncoderList[i].nAudioChannel);
                        RegistryAdapter.Write(s_category, strPathIdiff, PROFILEATTRIBUTE.AUDIO_BITRATE, _StreamProfile.oEncoderList[i].nAudioBitrate);
                        RegistryAdapter.Write(s_category, strPathIdiff, PROFILEATTRIBUTE.RESOLUTION, _StreamProfile.oEncoderList[i].strResolution);
                        RegistryAdapter.Write(s_category, strPathIdiff, PROFILEATTRIBUTE.FPS, _StreamProfile.oEncoderList[i].nFPS);
                        // Enum fields are converted with Convert.ToUInt64 and GOP with
                        // Convert.ToInt32 before writing.
                        RegistryAdapter.Write(s_category, strPathIdiff, PROFILEATTRIBUTE.H264, Convert.ToUInt64(_StreamProfile.oEncoderList[i].eH264Type));
                        RegistryAdapter.Write(s_category, strPathIdiff, PROFILEATTRIBUTE.H264_QUALITY, Convert.ToUInt64(_StreamProfile.oEncoderList[i].eH264Quality));
                        RegistryAdapter.Write(s_category, strPathIdiff, PROFILEATTRIBUTE.NVIDIA_QUALITY, Convert.ToUInt64(_StreamProfile.oEncoderList[i].eNvidiaQuality));
                        RegistryAdapter.Write(s_category, strPathIdiff, PROFILEATTRIBUTE.LEVEL, Convert.ToUInt64(_StreamProfile.oEncoderList[i].eLevel));
                        RegistryAdapter.Write(s_category, strPathIdiff, PROFILEATTRIBUTE.GOP, Convert.ToInt32(_StreamProfile.oEncoderList[i].nGop));
                        RegistryAdapter.Write(s_category, strPathIdiff, PROFILEATTRIBUTE.ENCODER, Convert.ToUInt64(_StreamProfile.oEncoderList[i].eEncodeType));
                        // Entries are numbered from 0 within each encoder, which matches the
                        // index-based read in GetMultiStreamProfileInfo.
                        for (int j = 0; j < _StreamProfile.oEncoderList[i].StreamProfileInfoList.Count; j++)
                        {
                            string strPathMIdiff = string.Format("{0}\\{1}", strPathIdiff, j);
                            RegistryAdapter.Write(s_category, strPathMIdiff, PROFILEATTRIBUTE.STREAM_ACCOUNT, _StreamProfile.oEncoderList[i].StreamProfileInfoList[j].StreamAccountID);
                            RegistryAdapter.Write(s_category, strPathMIdiff, PROFILEATTRIBUTE.MULTI_STREAM_STATE, _StreamProfile.oEncoderList[i].StreamProfileInfoList[j].nState);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Update access token when web access token expire and refresh access token
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="eStreamService"></param>
        /// <param name="strUserName"></param>
        /// <param name="strAccessToken"></param>
        public void UpdateAccessToken(string _strDeviceName, STREAM_SERVICE eStreamService, string strProfileName,
            string strUserName, string strAccessToken, string strRefreshToken, string strUserPW)
        {
            string strDevice = this.SimplifyDeviceName(_strDeviceName);
            // The stream key always uses the fixed device string, so this replaces the result of
            // the line above.
            strDevice = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");

            string strFullRegPath = string.Empty;
            string strStreamQualityPath = string.Empty;

            //streamkey 走後機設定
            strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathStream, strProfileName);
            // Shared token key for every stream profile, not a per-profile subkey.
            strStreamQualityPath = string.Format("{0}\\{1}", s_path, CRegistryProfile.s_pathStream);

            //一定要 refresh token
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.REFRESH_TOKEN, strRefreshToken);

            // By this point the refresh token has already been written to the profile key for
            // every service, including any service not listed below.
            switch (eStreamService)
            {
                case STREAM_SERVICE.FACEBOOK:
                case STREAM_SERVICE.YOUTUBE:
                case STREAM_SERVICE.VIMEO:
                case STREAM_SERVICE.TWITCH:
                case STREAM_SERVICE.PERISCOPE:
                case STREAM_SERVICE.LINKEDIN:
                case STREAM_SERVICE.IVS:
                {
                    // With description X and user u1 the token goes to X-u1 in s_path\Stream, so
                    // every profile with the same service and user reads the new token.
                    string strKey = string.Format(FORMAT_ACCESS_TOKE_KEY, eStreamService.GetDescription(), strUserName);
                    RegistryAdapter.Write(s_category, strStreamQualityPath, strKey, strAccessToken);
                }
                    break;
                case STREAM_SERVICE.USTREAM:
                case STREAM_SERVICE.CUSTOM_RTMP:
                case STREAM_SERVICE.SRTPULL:
                    {
                        // Password-based services keep the secret on the profile key, so only this
                        // profile changes.
                        RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.PASSWORD, strUserPW);
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes every attribute of _userPro without reading first, overwriting what is stored.
        /// Record and backup go under the caller's device and stream under the fixed device.
        /// EnsureDeviceProfileExist also calls this to create Default Profile.
        /// </summary>
        public void SaveProfileInfo(string _strDeviceName, CREG_USER_PROFILE _userPro, CRegistryProfile.CATEGORY _category = CRegistryProfile.CATEGORY.RECORD)
        {
            string strDevice = this.SimplifyDeviceName(_strDeviceName);

            string strFullRegPath = string.Empty;
            string strStreamQualityPath = string.Empty;

            if (CATEGORY.RECORD == _category)
            {
                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathRecord, _userPro.strProfileName);
            }
            else if (CATEGORY.BACKUP == _category)
            {
                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathBackup, _userPro.strProfileName);
            }
            else if (CATEGORY.STREAM == _category)
            {
                strDevice = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");

                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathStream, _userPro.strProfileName);
                //quality information
                strStreamQualityPath = string.Format("{0}\\{1}", s_path, CRegistryProfile.s_pathStream);
            }
            //video bitrate
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.VIDEO_BIRATE, _userPro.nVideoBitrate);

            //audio channel
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_CHANNEL, _userPro.nAudioChannel);

            // 主音訊位元速率
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_BITRATE, _userPro.nAudioBitrate);

            //refresh token
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.REFRESH_TOKEN, _userPro.strRefreshToken);

            //target url
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.TARGET_URL, _userPro.strTargetUrl);


            //channel id
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.CHANNEL_ID, _userPro.strChannelId);

            //format
            if (CATEGORY.RECORD == _category)
            {
                // Format is written only for RECORD, which matches the seeding rule in
                // GetProfileInfo.
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.FORMAT, Convert.ToInt32(_userPro.eFormat));
            }

            //video resolution
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.RESOLUTION, _userPro.strResolution);
            
            // Resolution mode
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.RESOLUTION_MODE, _userPro.nResolutionMode);

            //video fps
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.FPS, _userPro.nFPS);

            //stream profile
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.H264, Convert.ToUInt64(_userPro.eH264Profile));

            //h264 quality
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.H264_QUALITY, Convert.ToUInt64(_userPro.eH264Quality));

            //nvidia quality
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.NVIDIA_QUALITY, Convert.ToUInt64(_userPro.eNvidiaQuality));

            //video level
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.LEVEL, Convert.ToUInt64(_userPro.eH264Level));

            //video gop
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.GOP, Convert.ToInt32(_userPro.nVideoGOP));

            // audio format
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_FORMAT, Convert.ToInt32(_userPro.nAudioFormat));

            // codecType
           RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.CODEC_TYPE, Convert.ToInt32(_userPro.nCodecType));
            // bitDepth
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.BIT_DEPTH, Convert.ToInt32(_userPro.nBitDepth));

            //encoder
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.ENCODER, Convert.ToUInt64(_userPro.eEncoder));

            //stream
            if (CATEGORY.STREAM == _category)
            {
                // streamservice
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.STREAM_SERVICE, Convert.ToInt32(_userPro.eStreamService));

                // quality 
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.STREAM_QUALITY, Convert.ToInt32(_userPro.eStreamQuality));


                // user account

                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.ID, _userPro.strUserID);

                // Brocast ID 增加 for Fb server scheduler create. 
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.BROCAST_ID, _userPro.strUserBrocastID);


                // FTL mode
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.FTL_MODE, _userPro.bFtlMode);


                // 背景jpg檔案路徑
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.IMAGE_FILE_PATH, _userPro.strImageFilePath);

                // FB直播標題
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.TITLE, _userPro.strTitle);

                //access token(facebook,youtube.vimeo,twitch,periscope)
                switch (_userPro.eStreamService)
                {
                    // The token key uses strUserID, and GetProfileInfo rebuilds it from the stored
                    // ID value. Both must hold the same ID for the token to be found.
                    case STREAM_SERVICE.FACEBOOK:
                    case STREAM_SERVICE.YOUTUBE:
                    case STREAM_SERVICE.VIMEO:
                    case STREAM_SERVICE.TWITCH:
                    case STREAM_SERVICE.PERISCOPE:
                    case STREAM_SERVICE.LINKEDIN:
                    case STREAM_SERVICE.IVS:
                    {
                        string strKey = string.Format(FORMAT_ACCESS_TOKE_KEY, _userPro.eStreamService.GetDescription().ToString(), _userPro.strUserID);
                        RegistryAdapter.Write(s_category, strStreamQualityPath, strKey, _userPro.strAccessToken);
                    }
                        break;
                    case STREAM_SERVICE.USTREAM:
                    case STREAM_SERVICE.CUSTOM_RTMP:
                    case STREAM_SERVICE.SRTPULL:
                        {
                            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.PASSWORD, _userPro.strUserPW);
                        }
                        break;
                }

                //channel name

                // 當勾選讀取(IsExportProfile)，跳出選單時判定是否轉匯入該檔，條件: 勾選IsExportProfile 且 AccessTokenisNull Or AccessTokenExpired
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.CHANNEL_NAME, _userPro.strChannelName);
                // This flag is read back by IsExportProfile and GetProfileInfo.
                RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.IS_EXPORT_PROFILE, _userPro.bIsExportProfile);
            }
        }

        /// <summary>
        /// 儲存'quality' setting profile
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="_userQualityPro"></param>
        public void SaveQualityProfileInfo(string _strDeviceName, string strStreamProfileName, CREG_USER_PROFILE _userQualityPro)
        {
            // Writes a custom quality profile under the stream profile's QualityProfile key, and
            // always under the fixed device.
            string strDevice = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");

            string strFullRegPath = string.Empty;
            strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}\\{4}\\{5}", s_path, strDevice, s_pathStream, strStreamProfileName, "QualityProfile", _userQualityPro.strProfileName);
            //video bitrate
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.VIDEO_BIRATE, _userQualityPro.nVideoBitrate);

            //audio channel
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_CHANNEL, _userQualityPro.nAudioChannel);

            // 主音訊位元速率
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_BITRATE, _userQualityPro.nAudioBitrate);

            //video resolution
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.RESOLUTION, _userQualityPro.strResolution);
            
            // Resolution mode
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.RESOLUTION_MODE, _userQualityPro.nResolutionMode);

            //video fps
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.FPS, _userQualityPro.nFPS);

            //stream profile
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.H264, Convert.ToUInt64(_userQualityPro.eH264Profile));

            //h264 quality
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.H264_QUALITY, Convert.ToUInt64(_userQualityPro.eH264Quality));

            //nvidia quality
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.NVIDIA_QUALITY, Convert.ToUInt64(_userQualityPro.eNvidiaQuality));

            //video level
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.LEVEL, Convert.ToUInt64(_userQualityPro.eH264Level));

            //video gop
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.GOP, Convert.ToInt32(_userQualityPro.nVideoGOP));

            // audio format
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.AUDIO_FORMAT, Convert.ToInt32(_userQualityPro.nAudioFormat));

            // codecType
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.CODEC_TYPE, Convert.ToInt32(_userQualityPro.nCodecType));
            // bitDepth
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.BIT_DEPTH, Convert.ToInt32(_userQualityPro.nBitDepth));

            //encoder
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.ENCODER, Convert.ToInt32(_userQualityPro.eEncoder));

            // quality 
            // 讀取"串流使用"的 quality，在 streamprofile 底下
            strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathStream, strStreamProfileName);
            // After the quality subkey is written, the quality name is recorded as the stream
            // profile's QUALITY_PROFILE value.
            RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.QUALITY_PROFILE, _userQualityPro.strProfileName);             
        }

        /// <summary>
        /// Get custom'quality' setting profile Name.
        /// </summary>
        public List<string> GetCustomQualityProfileNameList(string _strDeviceName, string _strProfileName)
        {
            List<string> lstProfile = new List<string>();
            // Uses the caller's device name with backslashes removed, not the fixed string used by
            // GetStreamQualityProfileNameList.
            string strDevice = this.SimplifyDeviceName(_strDeviceName);

            string strFullRegPath = string.Empty;

            // A blank profile name returns the empty list before any registry access.
            if (String.IsNullOrWhiteSpace(_strProfileName)) return lstProfile;

            strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}\\{4}", s_path, strDevice, s_pathStream, _strProfileName, "QualityProfile");
            string[] regAllProfileName = RegistryAdapter.ListSubKey(s_category, strFullRegPath);
            foreach (string ProfileName in regAllProfileName)
            {
                lstProfile.Add(ProfileName);
            }
            return lstProfile;
        }

        /// <summary>
        /// Remove 'quality' setting profile
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="_userQualityPro"></param>
        public bool RemoveQualityProfileInfo(string _strDeviceName, string _strProfileName, string _strQualityName)
        {
            string strDevice = this.SimplifyDeviceName(_strDeviceName);

            string strFullRegPath = string.Empty;

            // A blank stream profile name or quality name returns false without touching the
            // registry.
            if (String.IsNullOrWhiteSpace(_strProfileName)) return false;
            if (String.IsNullOrWhiteSpace(_strQualityName)) return false;

            strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}\\{4}\\{5}", s_path, strDevice, s_pathStream, _strProfileName, "QualityProfile", _strQualityName);

            try
            {
                // Deletes the quality subkey and everything below it. Any exception is reported as
                // false.
                RegistryAdapter.DeleteTree(s_category, strFullRegPath);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 僅單一修改registry的單一attribute
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="_strProfileName"></param>
        /// <param name="_eProfileAttribute"></param>
        /// <param name="_objValue"></param>
        /// <param name="_category"></param>
        public void SaveProfileAttributeInfo(string _strDeviceName, string _strProfileName, CRegistryProfile.PROFILEATTRIBUTE _eProfileAttribute, object _objValue, CRegistryProfile.CATEGORY _category = CRegistryProfile.CATEGORY.RECORD)
        {
            string strDevice = this.SimplifyDeviceName(_strDeviceName);

            string strFullRegPath = string.Empty;
            string strStreamQualityPath = string.Empty;
            string strQualityName = string.Empty;

            if (CATEGORY.RECORD == _category)
            {
                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathRecord, _strProfileName);
            }
            else if (CATEGORY.BACKUP == _category)
            {
                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathBackup, _strProfileName);
            }
            else if (CATEGORY.STREAM == _category)
            {
                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathStream, _strProfileName);

                strStreamQualityPath = string.Format("{0}\\{1}", s_path, CRegistryProfile.s_pathStream);
            }

            switch (_eProfileAttribute)
            {
                // Only ENCODER is written, converted with Convert.ToUInt64, which accepts a boxed
                // enum or numeric text. Every other attribute is ignored without error.
                case PROFILEATTRIBUTE.ENCODER:
                    {
                        //encoder
                        RegistryAdapter.Write(s_category, strFullRegPath, PROFILEATTRIBUTE.ENCODER, Convert.ToUInt64(_objValue));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Stores the server name per service under the literal user part Auto, so description X
        /// becomes X-Auto in s_path\Stream next to the access tokens.
        /// </summary>
        public void SaveAutoServer(STREAM_SERVICE ePlatform, string strServerName)
        {
            string strFullRegPath = string.Format("{0}\\{1}", s_path, CRegistryProfile.s_pathStream);
            string strKey = string.Format(FORMAT_ACCESS_TOKE_KEY, ePlatform.GetDescription(), "Auto");
            RegistryAdapter.Write(s_category, strFullRegPath, strKey, strServerName);
        }
        /// <summary>
        /// Returns whatever Read gives for a missing value, and seeds no default.
        /// </summary>
        public string GetAutoServer(STREAM_SERVICE ePlatform)
        {
            string strFullRegPath = string.Format("{0}\\{1}", s_path, CRegistryProfile.s_pathStream);
            string strKey = string.Format(FORMAT_ACCESS_TOKE_KEY, ePlatform.GetDescription(), "Auto");
            return RegistryAdapter.Read<string>(s_category, strFullRegPath, strKey);   
        }

        /// <summary>
        /// 隨意刪除除了premature設定的,如果是quality則強制指定strStreamQualityProfileName
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="_strProfileName"></param>
        /// <param name="_category"></param>
        /// <param name="strStreamQualityProfileName"></param>
        /// <returns></returns>
        public bool RemoveProfileInfo(string _strDeviceName, string _strProfileName, CRegistryProfile.CATEGORY _category = CRegistryProfile.CATEGORY.RECORD, string strStreamQualityProfileName = "")
        {
            // Record and backup use the caller's device, while stream, multi-stream and
            // stream-quality use the fixed device.
            string strDevice = this.SimplifyDeviceName(_strDeviceName);

            string strFullRegPath = string.Empty;

            if (CATEGORY.RECORD == _category)
            {
                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathRecord, _strProfileName);
            }
            else if (CATEGORY.BACKUP == _category)
            {
                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathBackup, _strProfileName);
            }
            else if (CATEGORY.STREAM == _category)
            {
                strDevice = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");

                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathStream, _strProfileName);
            }
            else if (CATEGORY.MULTI_STREAM == _category)
            {
                strDevice = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");

                strFullRegPath = string.Format("{0}\\{1}\\{2}\\{3}", s_path, strDevice, s_pathMultiStream, _strProfileName);
            }
            else if (CATEGORY.STREAMQUALITY == _category)
            {
                //串流quality刪除
                strDevice = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");

                // For STREAMQUALITY the target is a single quality subkey, named by
                // strStreamQualityProfileName, under the stream profile.
                strFullRegPath = String.Format("{0}\\{1}\\{2}\\{3}\\{4}\\{5}", CRegistryProfile.s_path, strDevice, CRegistryProfile.s_pathStream, _strProfileName, "QualityProfile", strStreamQualityProfileName);
            }

            try
            {
                // Deletes the whole subtree, including any quality profiles below a stream
                // profile. Exceptions are reported as false.
                RegistryAdapter.DeleteTree(s_category, strFullRegPath);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判別 & 修正_strDeviceName
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="_category"></param>
        private void EnsureDeviceProfileExist(string _strDeviceName, CRegistryProfile.CATEGORY _category)
        {
            // Checks that the device is stored and has at least one profile in the category's
            // subkey. For RECORD alone it creates a Default Profile when either check fails.
            List<string> lstDevice = this.GetDeviceList();

            bool bExistDevice = false;
            string strDevice = this.SimplifyDeviceName(_strDeviceName);

            // STREAM and STREAMQUALITY are checked against the fixed device string, so a stream
            // check never looks at the caller's device.
            if (CATEGORY.STREAM == _category || CATEGORY.STREAMQUALITY == _category)
            {
                strDevice = this.SimplifyDeviceName("@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");
            }


            foreach (string strDev in lstDevice)
            {
                // string.Compare here is case-sensitive and culture-aware, so a device stored with
                // different casing counts as missing.
                if (string.Compare(strDev, strDevice) == 0)
                {
                    bExistDevice = true;
                    break;
                }

            }
            if (bExistDevice)
            {
                bExistDevice = false;
                string strFullRegPath = string.Empty;

                // Only RECORD and the stream categories pick a subkey whose profiles are counted.
                if (CATEGORY.RECORD == _category)
                {
                    strFullRegPath = string.Format("{0}\\{1}\\{2}", s_path, strDevice, s_pathRecord);
                }
                else if (CATEGORY.STREAM == _category || CATEGORY.STREAMQUALITY == _category)
                {
                    strFullRegPath = string.Format("{0}\\{1}\\{2}", s_path, strDevice, s_pathStream);
                }

                string[] regAllProfileName = RegistryAdapter.ListSubKey(s_category, strFullRegPath);

                // A device key with no profile subkeys is treated like a missing device.
                if (regAllProfileName.Count() != 0)
                {
                    bExistDevice = true;
                }
            }

            // Other categories never create anything here, so for them this method only reads.
            if (!bExistDevice && CATEGORY.RECORD == _category)
            {
                //新增device 至少要有一个default profile

                CREG_USER_PROFILE oUserProfile = new CREG_USER_PROFILE(false);
                oUserProfile.strProfileName = "Default Profile";
                // strDevice is already stripped, and SaveProfileInfo strips it again with no
                // effect. The new profile gets every CREG_USER_PROFILE(false) default.
                this.SaveProfileInfo(strDevice, oUserProfile, _category);
            }
        }

        /// <summary>
        /// 要去掉 '\'
        /// </summary>
        /// <param name="_strReplace"></param>
        /// <returns></returns>
        private string SimplifyDeviceName(string _strReplace)
        {
            // Removes every backslash, so A\B\C becomes ABC and fits in one registry path segment.
            // Names that differ only by backslashes map to the same key, and a null argument
            // throws NullReferenceException.
            string strDevice = _strReplace.Replace(@"\", "");

            return strDevice;
        }

        /// <summary>
        /// Remove Reg access token.
        /// </summary>
        /// <param name="_strDeviceName"></param>
        /// <param name="_userList"></param>
        /// <param name="_category"></param>
        /// <returns></returns>
        public bool RemoveRegOauthKey(string _strDeviceDisplayName, CREG_USER_PROFILE _cUserProfile, CATEGORY _eCategory)
        {
            bool bResult = false;
            string strDevice = this.SimplifyDeviceName(_strDeviceDisplayName);

            string strRegPath = string.Empty;
            // Only a non-null profile with the STREAM category deletes anything. Every other call
            // returns false.
            if (null != _cUserProfile && CATEGORY.STREAM == _eCategory)
            {
                strRegPath = string.Format("{0}\\{1}", CRegistryProfile.s_path, CRegistryProfile.s_pathStream);
                try
                {
                    // Deletes the shared token value for this service and user ID, so every
                    // profile of that account loses its token.
                    string strKey = string.Format(FORMAT_ACCESS_TOKE_KEY, _cUserProfile.eStreamService.GetDescription(), _cUserProfile.strUserID);
                    // Returns what RegistryAdapter.Delete reports, and an exception gives false.
                    bResult = RegistryAdapter.Delete(s_category, strRegPath, strKey);
                }
                catch (Exception ex)
                {
                    return false;
                }
            }                
            return bResult;
        }
    }
}
