/*
 * Persists the file-list sort choice, a sort key string and an increase/decrease string, as two
 * registry values through one shared instance, using the RegistryAdapter overloads that take only
 * a path. GetSearchKeyProfile fills missing values with defaults and writes them back.
 * SaveSearchProfile writes both values, and RemoveSearchProfile deletes both.
 */
using System;
using Microsoft.Win32;
using System.ComponentModel;

namespace RECentral.REGISTRY
{
    public class RegistrySearchFile
    {
        protected RegistryKey s_category = Registry.CurrentUser;
        protected string s_path = "\\FileManagement";
        private static RegistrySearchFile m_profile = new RegistrySearchFile();
        
        public static RegistrySearchFile Singleton
        {
            get
            {
                return m_profile;
            }
        }
        public enum SearchKey
        {
            [Description("Sort.Date")] Sort_Date=0,
            [Description("Sort.Name")] Sort_Name = 1,
            [Description("Sort.Type")] Sort_Type = 2,
            [Description("Sort.Size")] Sort_Size = 3,
            [Description("Sort.Length")] Sort_Length = 4,
            [Description("Increase")] Increase = 5,
            [Description("Decrease")] Decrease = 6,
        }
        public class CREG_SearchFile_PROFILE
        {
            public string strSearchKey { get; set; }
            public string Increase_Decrease { get; set; }
            public CREG_SearchFile_PROFILE()
            {
                DefaultValue();             
            }
            ~CREG_SearchFile_PROFILE() { }
            public void DefaultValue()
            {
                strSearchKey = "";
            }
        }

        public CREG_SearchFile_PROFILE GetSearchKeyProfile()
        {
            CREG_SearchFile_PROFILE data = new CREG_SearchFile_PROFILE();

            // The value names end in a space. Reads, writes and deletes all use "SearchKey " and
            // "Increase_Decrease " with that space, so any new access must match them exactly.
            string registryStr = RegistryAdapter.Read<string>(s_path, "SearchKey ");
            if (null != registryStr)
            {
                data.strSearchKey = registryStr;
            }
            else
            {
                // When the value is missing, the default "" set by DefaultValue is written back so
                // that it exists on the next read.
                RegistryAdapter.Write(s_path, "SearchKey ", data.strSearchKey);
            }
            string registryIncreaseorDecrease = RegistryAdapter.Read<string>(s_path, "Increase_Decrease ");
            if (null != registryIncreaseorDecrease)
            {
                data.Increase_Decrease = registryIncreaseorDecrease;
            }
            else
            {
                // DefaultValue sets no Increase_Decrease, so the value written back here is null.
                RegistryAdapter.Write(s_path, "Increase_Decrease ", data.Increase_Decrease);
            }
            return data;
        }

        public void SaveSearchProfile(object _iProfile)
        {
            // Any argument that is not a CREG_SearchFile_PROFILE, including null, is ignored and
            // nothing is written.
            if (_iProfile is CREG_SearchFile_PROFILE)
            {
                RegistryAdapter.Write(s_path, "SearchKey ", (_iProfile as CREG_SearchFile_PROFILE).strSearchKey);
                RegistryAdapter.Write(s_path, "Increase_Decrease ", (_iProfile as CREG_SearchFile_PROFILE).Increase_Decrease);
            }
        }
        public bool RemoveSearchProfile()
        {
            bool bState = false;
            try
            {
                // bState is overwritten by the second Delete, so the returned value reflects only
                // the SearchKey deletion; an exception from either call returns false.
                bState = RegistryAdapter.Delete(s_path, "Increase_Decrease ");
                bState = RegistryAdapter.Delete(s_path, "SearchKey ");
            }
            catch (Exception)
            {
                return false;
            }
            return bState;
        }
    }
}
