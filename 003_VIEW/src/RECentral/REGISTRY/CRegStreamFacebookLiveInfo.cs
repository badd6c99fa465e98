/*
 * Stores a Facebook live-stream profile's settings as registry values under the current user and
 * reads them back into a CRegStreamFacebookLiveInfo. Every method builds its key from m_path using
 * a fixed device string, with its backslashes removed, plus the profile name. The device display
 * name argument only decides whether GetFbInfo reads anything and is not part of the path.
 * GetFbInfo first calls CheckDefault to seed a missing profile, then reads every field, and for
 * the profile named exactly "Facebook" deletes that profile's key tree afterwards.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;

namespace RECentral.REGISTRY
{
    public class CRegistryStreamFacebook
    {
        /// <summary>
        /// {0} is the device segment, which must hold no backslash (see SimplifyDeviceName), and
        /// {1} is the profile name. The trailing "\Setting" is exactly 8 characters, which
        /// GetFbInfo relies on when it trims back to the profile key.
        /// </summary>
        protected const string m_path = "SOFTWARE\\DorteRo\\RECentral 3\\Device\\{0}\\Stream\\{1}\\Setting";
        protected RegistryKey m_category = Registry.CurrentUser;

        /// <summary>
        /// A profile counts as present when its Title value reads as non-null. An existing but
        /// empty Title still counts, so only a missing Title leads to defaults.
        /// </summary>
        private bool IsExist(string _strDeviceDisplayName, string _strProfileName)
        {
            bool bExist = false;
            string SDen = SimplifyDeviceName(@"@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");
            string strKeyPath = String.Format(m_path, SDen, _strProfileName);
            string strTitle = RegistryAdapter.Read<string>(m_category, strKeyPath, InfoTracker.EnumHelper.GetDescription(STREAM_FACEBOOK_ATTRIBUTE.TITLE));
            if (null != strTitle)
            {
                bExist = true;
            }
            return bExist;
        }

        /// <summary>
        /// Seeds a missing profile with empty strings, Privacy 3 and zero for SelectedEnum and
        /// LevelUp. Because only Title is tested, a profile that has a Title but lacks other values
        /// is left as it is.
        /// </summary>
        private void CheckDefault(string _strDeviceDisplayName, string _strProfileName)
        {
            bool isExist = IsExist(_strDeviceDisplayName, _strProfileName);
            if (!isExist)
            {
                CRegStreamFacebookLiveInfo aSlide = new CRegStreamFacebookLiveInfo();
                aSlide.Title = "";
                aSlide.Description = "";
                aSlide.Privacy = 3;
                aSlide.SelectedStreamId = "";
                aSlide.SelectedEnum = 0;
                aSlide.SelectedName = "";
                aSlide.LevelUp = 0;

                SaveFbInfo(_strDeviceDisplayName, _strProfileName, aSlide);
            }
        }

        /// <summary>
        /// Writes all seven stored fields in one pass; strTargetId is not persisted. Privacy is
        /// written as int here, while the attribute overload below writes it as UInt32.
        /// </summary>
        public void SaveFbInfo(string _strDeviceDisplayName, string _strProfileName, CRegStreamFacebookLiveInfo _U2beInfo)
        {
            string SDen = SimplifyDeviceName(@"@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");
            string strKeyPath = String.Format(m_path, SDen, _strProfileName);
            RegistryAdapter.Write(m_category, strKeyPath, STREAM_FACEBOOK_ATTRIBUTE.TITLE, _U2beInfo.Title);
            RegistryAdapter.Write(m_category, strKeyPath, STREAM_FACEBOOK_ATTRIBUTE.DESCRIPTION, _U2beInfo.Description);
            RegistryAdapter.Write(m_category, strKeyPath, STREAM_FACEBOOK_ATTRIBUTE.PRIVACY, _U2beInfo.Privacy);
            RegistryAdapter.Write(m_category, strKeyPath, STREAM_FACEBOOK_ATTRIBUTE.STREAMID, _U2beInfo.SelectedStreamId);
            RegistryAdapter.Write(m_category, strKeyPath, STREAM_FACEBOOK_ATTRIBUTE.STREAMNAME, _U2beInfo.SelectedName);
            RegistryAdapter.Write(m_category, strKeyPath, STREAM_FACEBOOK_ATTRIBUTE.TARGETTYPE, _U2beInfo.SelectedEnum);
            RegistryAdapter.Write(m_category, strKeyPath, STREAM_FACEBOOK_ATTRIBUTE.USERSELFCHECKEDLEVELUP, _U2beInfo.LevelUp);
        }

        /// <summary>
        /// Only Title, Description and Privacy are handled; any other attribute falls through the
        /// switch and nothing is written. Privacy goes through Convert.ToUInt32, so a negative or
        /// non-numeric value throws before the write.
        /// </summary>
        public void SaveFbInfo(string _strDeviceDisplayName, string _strProfileName, STREAM_FACEBOOK_ATTRIBUTE _Attribute, object _objVal)
        {
            string SDen = SimplifyDeviceName(@"@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");
            string strKeyPath = String.Format(m_path, SDen, _strProfileName);
            switch (_Attribute)
            {
                case STREAM_FACEBOOK_ATTRIBUTE.TITLE:
                case STREAM_FACEBOOK_ATTRIBUTE.DESCRIPTION:
                    RegistryAdapter.Write(m_category, strKeyPath, _Attribute, Convert.ToString(_objVal));
                    break;
                case STREAM_FACEBOOK_ATTRIBUTE.PRIVACY:
                    RegistryAdapter.Write(m_category, strKeyPath, _Attribute, Convert.ToUInt32(_objVal));
                    break;
            }
        }

        /// <summary>
        /// Returns null when the display name is null or empty. Otherwise CheckDefault runs before
        /// the reads, so the first read of a new profile returns the seeded defaults.
        /// </summary>
        public CRegStreamFacebookLiveInfo GetFbInfo(string _strDeviceDisplayName, string _strProfileName)
        {
            CRegStreamFacebookLiveInfo xU2beInfo = null;
            string SDen = SimplifyDeviceName(@"@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}");
            string strKeyPath = String.Format(m_path, SDen, _strProfileName);
            if (!String.IsNullOrEmpty(_strDeviceDisplayName))
            {
                CheckDefault(_strDeviceDisplayName, _strProfileName);
                xU2beInfo = new CRegStreamFacebookLiveInfo();
                // Reads pass the attribute's Description text as the value name, while the writes
                // in SaveFbInfo pass the enum member itself.
                xU2beInfo.Title = RegistryAdapter.Read<string>(m_category, strKeyPath, InfoTracker.EnumHelper.GetDescription(STREAM_FACEBOOK_ATTRIBUTE.TITLE));
                xU2beInfo.Description = RegistryAdapter.Read<string>(m_category, strKeyPath, InfoTracker.EnumHelper.GetDescription(STREAM_FACEBOOK_ATTRIBUTE.DESCRIPTION));
                xU2beInfo.Privacy = RegistryAdapter.Read<int>(m_category, strKeyPath, InfoTracker.EnumHelper.GetDescription(STREAM_FACEBOOK_ATTRIBUTE.PRIVACY));
                xU2beInfo.SelectedStreamId = RegistryAdapter.Read<string>(m_category, strKeyPath, InfoTracker.EnumHelper.GetDescription(STREAM_FACEBOOK_ATTRIBUTE.STREAMID));
                xU2beInfo.SelectedName = RegistryAdapter.Read<string>(m_category, strKeyPath, InfoTracker.EnumHelper.GetDescription(STREAM_FACEBOOK_ATTRIBUTE.STREAMNAME));
                xU2beInfo.SelectedEnum = RegistryAdapter.Read<int>(m_category, strKeyPath, InfoTracker.EnumHelper.GetDescription(STREAM_FACEBOOK_ATTRIBUTE.TARGETTYPE));
                xU2beInfo.LevelUp = RegistryAdapter.Read<int>(m_category, strKeyPath, InfoTracker.EnumHelper.GetDescription(STREAM_FACEBOOK_ATTRIBUTE.USERSELFCHECKEDLEVELUP));

                // String.Compare without options is case-sensitive, so only the exact name
                // "Facebook" triggers the deletion, and it runs after every value has been copied
                // into xU2beInfo.
                if (String.Compare(_strProfileName, "Facebook") == 0)
                {
                    // Drops the trailing "\Setting". A path ending "\Stream\Facebook\Setting"
                    // becomes one ending "\Stream\Facebook", so DeleteTree removes the whole
                    // profile key, and the next call finds no Title and seeds defaults again.
                    strKeyPath = strKeyPath.Substring(0, strKeyPath.Length - 8);
                    RegistryAdapter.DeleteTree(m_category, strKeyPath);
                }
            }
            return xU2beInfo;
        }

        /// <summary>
        /// Removes every backslash so the string forms one key segment instead of nested subkeys;
        /// null input throws NullReferenceException.
        /// </summary>
        private string SimplifyDeviceName(string _strReplace)
        {
            return _strReplace.Replace(@"\", "");
        }
    }

    /// <summary>
    /// Plain field container passed between CRegistryStreamFacebook and its callers; strTargetId is
    /// neither written nor read by that class.
    /// </summary>
    public class CRegStreamFacebookLiveInfo
    {
        public int SelectedEnum = 0;
        public string SelectedName;
        public string SelectedStreamId;
        public string Title;
        public string Description;
        public int Privacy;
        public string strTargetId;
        public int LevelUp = 0;

        public CRegStreamFacebookLiveInfo()
        { }
    }
}
