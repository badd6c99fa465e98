/*
 * Keeps the ending-tail settings in the current user's registry through one shared instance
 * exposed by Singleton. The enabled flag and the current profile index sit directly on the
 * EndingProfile key. Each profile is a subkey named after the profile, holding its image path and
 * its reset flag. GetProfile lists those subkeys, and RemoveEndingTailProfileInfo deletes one of
 * them with its whole tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Win32;

namespace RECentral.REGISTRY
{
    public class CRegistryEndingTailProfile
    {
        protected const string s_path = "SOFTWARE\\DorteRo\\RECentral 3\\Setting\\EndingProfile";
        protected RegistryKey s_category = Registry.CurrentUser;
        /// <summary>
        /// Created once during type initialization; every caller of Singleton shares this instance.
        /// </summary>
        private static CRegistryEndingTailProfile m_profile = new CRegistryEndingTailProfile();

        public static CRegistryEndingTailProfile Singleton
        {
            get
            {
                return m_profile;
            }
        }

        public enum ENDINGATTRIBUTE
        {
            [Description("ProfileName")] PROFILE_NAME = 0,
            [Description("ImagePath")] IMAGE_PATH = 1,
            [Description("EndingTailEnabled")] ENDING_TAIL_ENABLED = 2,
            [Description("CurrentProfileIndex")] CURRENT_PROFILE_INDEX = 3,
            [Description("ImagePathReset")] IMAGE_PATH_RESET = 4,
        }

        public void SaveProfileInfo(string strPathFile, string strProfileName)
        {
            // The profile name becomes a subkey, so a name containing a backslash would produce
            // nested keys rather than one profile.
            string str = string.Format("{0}\\{1}", s_path, strProfileName);
            RegistryAdapter.Write(s_category, str, ENDINGATTRIBUTE.IMAGE_PATH, strPathFile);
        }

        public void SetProfileIsReset(bool Reset, string strProfileName)
        {
            string str = string.Format("{0}\\{1}", s_path, strProfileName);
            RegistryAdapter.Write(s_category, str, ENDINGATTRIBUTE.IMAGE_PATH_RESET, Reset);
        }

        /// <summary>
        /// A missing value counts as enabled and is written back as true so that later reads find
        /// it. Any stored nonzero integer reads as true and zero as false.
        /// </summary>
        public bool GetEndingTailEnabled()
        {
            string strKeyPath = string.Empty;
            strKeyPath = s_path;

            int? nEnabled = RegistryAdapter.Read<int?>(s_category, strKeyPath, ENDINGATTRIBUTE.ENDING_TAIL_ENABLED);
            if (nEnabled != null)
            {
                return Convert.ToBoolean(nEnabled.Value);
            }
            else
            {
                RegistryAdapter.Write(s_category, s_path, ENDINGATTRIBUTE.ENDING_TAIL_ENABLED, true);
            }

            return true;
        }

        public void SetEndingTailEnabled(bool status)
        {
            RegistryAdapter.Write(s_category, s_path, ENDINGATTRIBUTE.ENDING_TAIL_ENABLED, status);
        }

        /// <summary>
        /// Returns the subkey names in the order the adapter gives them; a null result from
        /// ListSubKey yields an empty list rather than null.
        /// </summary>
        public List<string> GetProfile()
        {
            List<string> listReturn = new List<string>();

            string strKeyPath = string.Empty;
            strKeyPath = s_path;
            string[] listSubKey = RegistryAdapter.ListSubKey(s_category, strKeyPath);
            if (listSubKey != null)
            {
                foreach (string strSubKey in listSubKey)
                {
                    listReturn.Add(strSubKey);
                }
            }

            return listReturn;
        }

        public int GetCurrentIndex()
        {
            string strKeyPath = string.Empty;
            strKeyPath = s_path;
            return RegistryAdapter.Read<int>(s_category, strKeyPath, ENDINGATTRIBUTE.CURRENT_PROFILE_INDEX);
        }


        /// <summary>
        /// Null and empty stored paths both come back as "", so callers never receive null.
        /// </summary>
        public string GetCurrentFilePath(string _strProfileName)
        {
            string strKeyPath = string.Empty;
            strKeyPath = string.Format("{0}\\{1}", s_path, _strProfileName);
            string strPath = RegistryAdapter.Read<string>(s_category, strKeyPath, ENDINGATTRIBUTE.IMAGE_PATH);
            if (!String.IsNullOrEmpty(strPath))
            {
                return strPath;
            }
            return "";
        }
        public bool GetCurrentFilePathIsReset(string _strProfileName)
        {
            string strKeyPath = string.Empty;
            strKeyPath = string.Format("{0}\\{1}", s_path, _strProfileName);
            return RegistryAdapter.Read<bool>(s_category, strKeyPath, ENDINGATTRIBUTE.IMAGE_PATH_RESET);
        }
        public void SetCurrentIndex(int nProfileIndex)
        {
            RegistryAdapter.Write(s_category, s_path, ENDINGATTRIBUTE.CURRENT_PROFILE_INDEX, nProfileIndex);
        }

        /// <summary>
        /// Any exception from DeleteTree is swallowed and reported as false; true only means the
        /// call returned without throwing.
        /// </summary>
        public bool RemoveEndingTailProfileInfo(string _strProfileName)
        {
            string strKeyPath = string.Empty;
            strKeyPath = string.Format("{0}\\{1}", s_path, _strProfileName);
            try
            {
                RegistryAdapter.DeleteTree(s_category, strKeyPath);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

    }
}
