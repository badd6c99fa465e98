/*
 * Stores per-profile YouTube stream settings under HKEY_CURRENT_USER, at a key built from a fixed
 * device ID string and the profile name. GetU2beInfo first calls CheckDefault, which uses IsExist
 * to look for a title value and, if none is found, writes a full default set through the
 * whole-object SaveU2beInfo. GetU2beInfo then reads every field back into a new info object. A
 * second SaveU2beInfo overload writes one text or numeric attribute. When the profile name is
 * exactly "Youtube Live", the profile's key is deleted after its values have been read.
 */
using System;
using Microsoft.Win32;
using InfoTracker;

namespace RECentral.REGISTRY
{
    public class CRegistryStreamYoutube
    {
        /// <summary>
        /// Root hive for every read, write and delete here; all paths below are relative to it.
        /// </summary>
        protected RegistryKey m_category = Registry.CurrentUser;

        public CRegistryStreamYoutube()
        {

        }

        /// <summary>
        /// Judges existence only by the title value: a key that has a title but lacks other values
        /// still counts as existing.
        /// </summary>
        private bool IsExist(string _strDeviceDisplayName, string _strProfileName)
        {
            bool bRet = false;
            // The device segment of the path is this fixed string, not the display-name parameter,
            // so every display name maps to the same set of profile keys.
            string strDeviceID = "@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}";

            string strPath = string.Format(m_path, strDeviceID, _strProfileName);

            string ret = RegistryAdapter.Read<string>(
                m_category,
                strPath,
                EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.TITLE));

            // A non-null read means a title value is stored, even an empty string.
            if (ret != null)
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Writes defaults only when IsExist finds no title value, so existing values are never
        /// overwritten and missing non-title values are not filled in.
        /// </summary>
        private void CheckDefault(string _strDeviceDisplayName, string _strProfileName)
        {
            bool bIsExist = IsExist(_strDeviceDisplayName, _strProfileName);

            if (!bIsExist)
            {
                CRegStreamYoutubeInfo U2beInfo = new CRegStreamYoutubeInfo();
                U2beInfo.Title = "YouTube Streaming";
                U2beInfo.Description = "YouTube Streaming Description";
                U2beInfo.Tags = "";
                U2beInfo.Category = 20;
                U2beInfo.Privacy = 1;

                //3.2.3
                U2beInfo.bIsEnableLowLatency = 0;
                U2beInfo.bIsEnableDvr = 1;
                U2beInfo.bIsEnableEmbed = 1;
                U2beInfo.bIsRecordFromStart = 1;

                //4.2
                U2beInfo.bEnableYoutube2UpdateTitleDescription = false;

                // Writes the whole default set in one call, after which GetU2beInfo's reads find a
                // stored title.
                SaveU2beInfo(_strDeviceDisplayName, _strProfileName, U2beInfo);
            }
        }

        

        /// <summary>
        /// {0} is the device ID and {1} the profile name. The path ends in "\Setting", and
        /// GetU2beInfo strips exactly those 8 characters to reach the profile key, so changing this
        /// tail breaks that deletion.
        /// </summary>
        protected const string m_path = @"SOFTWARE\DorteRo\RECentral 3\Device\{0}\Stream\{1}\Setting";

        /// <summary>
        /// Writes the ten fields as separate values under the same key, one call each, with nothing
        /// grouping them into a single operation. The nullable flags are passed through as they
        /// are.
        /// </summary>
        public void SaveU2beInfo(string _strDeviceDisplayName, string _strProfileName, CRegStreamYoutubeInfo _U2beInfo)
        {
            string strDeviceID = "@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}";

            string strPath = string.Format(m_path, strDeviceID, _strProfileName);
            RegistryAdapter.Write(
                m_category,
                strPath,
                STREAMYOUTUBEATTRIBUTE.TITLE,
                _U2beInfo.Title);

            RegistryAdapter.Write(
                m_category,
                strPath,
                STREAMYOUTUBEATTRIBUTE.DESCRIPTION,
                _U2beInfo.Description);
            RegistryAdapter.Write(
                m_category,
                strPath,
                STREAMYOUTUBEATTRIBUTE.TAG,
                _U2beInfo.Tags);
            RegistryAdapter.Write(
                m_category,
                strPath,
                STREAMYOUTUBEATTRIBUTE.CATEGORY,
                _U2beInfo.Category);
            RegistryAdapter.Write(
                m_category,
                strPath,
                STREAMYOUTUBEATTRIBUTE.PRIVACY,
                _U2beInfo.Privacy);

            //3.2.3
            RegistryAdapter.Write(
               m_category,
               strPath,
               STREAMYOUTUBEATTRIBUTE.ENABLE_LOW_LATENCY,
               _U2beInfo.bIsEnableLowLatency);
            RegistryAdapter.Write(
               m_category,
               strPath,
               STREAMYOUTUBEATTRIBUTE.ENABLE_EMBED,
               _U2beInfo.bIsEnableEmbed);
            RegistryAdapter.Write(
               m_category,
               strPath,
               STREAMYOUTUBEATTRIBUTE.ENABLE_DVR,
               _U2beInfo.bIsEnableDvr);
            RegistryAdapter.Write(
               m_category,
               strPath,
               STREAMYOUTUBEATTRIBUTE.RECORD_FROM_START,
               _U2beInfo.bIsRecordFromStart);

            //4.2
            RegistryAdapter.Write(
               m_category,
               strPath,
               STREAMYOUTUBEATTRIBUTE.ENABLE_U2B_2_UPDATE_TITLE_DESCRIPTION,
               _U2beInfo.bEnableYoutube2UpdateTitleDescription);
        }

        /// <summary>
        /// Handles only text attributes (title, description, tag), written as strings, and numeric
        /// ones (category, privacy), written as UInt32. Any other attribute matches no case and
        /// nothing is written.
        /// </summary>
        public void SaveU2beInfo(string _strDeviceDisplayName, string _strProfileName, STREAMYOUTUBEATTRIBUTE _Attribute, Object _objVal)
        {
            string strDeviceID = "@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}";

            string strPath = string.Format(m_path, strDeviceID, _strProfileName);

            switch (_Attribute)
            {
                case STREAMYOUTUBEATTRIBUTE.TITLE:
                case STREAMYOUTUBEATTRIBUTE.DESCRIPTION:
                case STREAMYOUTUBEATTRIBUTE.TAG:
                    // Convert.ToString turns a null object into an empty string, so passing null
                    // stores "" rather than skipping the write.
                    RegistryAdapter.Write(
                        m_category,
                        strPath,
                        _Attribute,
                        Convert.ToString(_objVal));
                    break;
                case STREAMYOUTUBEATTRIBUTE.CATEGORY:
                case STREAMYOUTUBEATTRIBUTE.PRIVACY:
                    // Convert.ToUInt32 accepts values such as the string "20" or the int 20 and
                    // throws on negative or non-numeric input.
                    RegistryAdapter.Write(
                        m_category,
                        strPath,
                        _Attribute,
                        Convert.ToUInt32(_objVal));
                    break;
            }
        }

        /// <summary>
        /// Removes every backslash, for example "A\B\C" becomes "ABC".
        /// </summary>
        private string SimplifyDeviceName(string _strReplace)
        {
            string strPath_Modified = _strReplace.Replace("\\", "");

            return strPath_Modified;
        }

        /// <summary>
        /// Returns null without touching the registry when the display name is null or empty.
        /// Otherwise it makes sure defaults exist, then reads each value back using the same value
        /// names the saves use.
        /// </summary>
        public CRegStreamYoutubeInfo GetU2beInfo(string _strDeviceDisplayName, string _strProfileName)
        {
            CRegStreamYoutubeInfo CU2beInfo = null;
            string strDeviceID = "@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}";

            string strPath = string.Format(m_path, strDeviceID, _strProfileName);

            if (!string.IsNullOrEmpty(_strDeviceDisplayName))
            {
                // Must run before the reads, so that a profile with no stored title is read back
                // with the defaults.
                CheckDefault(_strDeviceDisplayName, _strProfileName);

                CU2beInfo = new CRegStreamYoutubeInfo();
                CU2beInfo.Title = RegistryAdapter.Read<string>(
                    m_category,
                    strPath,
                    EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.TITLE));

                CU2beInfo.Description = RegistryAdapter.Read<string>(
                    m_category,
                    strPath,
                    EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.DESCRIPTION));

                CU2beInfo.Tags = RegistryAdapter.Read<string>(
                    m_category,
                    strPath,
                    EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.TAG));

                CU2beInfo.Category = RegistryAdapter.Read<int>(
                    m_category,
                    strPath,
                    EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.CATEGORY));

                CU2beInfo.Privacy = RegistryAdapter.Read<int>(
                    m_category,
                    strPath,
                    EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.PRIVACY));

                //3.2.3
                CU2beInfo.bIsEnableLowLatency = RegistryAdapter.Read<int?>(
                    m_category,
                    strPath,
                    EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.ENABLE_LOW_LATENCY));

                CU2beInfo.bIsEnableEmbed = RegistryAdapter.Read<int?>(
                    m_category,
                    strPath,
                    EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.ENABLE_EMBED));

                CU2beInfo.bIsEnableDvr = RegistryAdapter.Read<int?>(
                    m_category,
                    strPath,
                    EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.ENABLE_DVR));


                CU2beInfo.bIsRecordFromStart = RegistryAdapter.Read<int?>(
                    m_category,
                    strPath,
                    EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.RECORD_FROM_START));

                //4.2
                CU2beInfo.bEnableYoutube2UpdateTitleDescription = RegistryAdapter.Read<bool>(
                    m_category,
                    strPath,
                    EnumHelper.GetDescription(STREAMYOUTUBEATTRIBUTE.ENABLE_U2B_2_UPDATE_TITLE_DESCRIPTION));

                // String.Compare here is case-sensitive, so only the exact spelling "Youtube Live"
                // triggers the deletion.
                if (0 == String.Compare(_strProfileName, "Youtube Live"))
                {
                    // Example: "...\Stream\Youtube Live\Setting" loses its last 8 characters,
                    // "\Setting", and becomes "...\Stream\Youtube Live". The whole profile key is
                    // then deleted, and the values just read survive only in CU2beInfo.
                    strPath = strPath.Substring(0, strPath.Length - 8);
                    RegistryAdapter.DeleteTree(m_category, strPath);
                }
            }

            return CU2beInfo;
        }
    }
}
