/*
 * Stores media profiles under the current user's registry hive, with one subkey per profile below
 * s_path and the profile's fields as named values inside it. GetMediaProfileList enumerates the
 * subkeys and rebuilds a CMediaProfile from each. SaveProfile writes the fields through Write,
 * IsProfileExist checks the NAME value through Read, and DeleteProfile removes the whole subkey.
 * Read and Write turn a REG_MEDIA_PROFILE member into a value name through its description.
 * Callers reach it through a lazily created singleton.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using InfoTracker;

namespace RECentral.REGISTRY
{
    public class CRegistryMediaProfile
    {
        public static CRegistryMediaProfile Singleton
        {
            get
            {
                //
                // Don't put anything in lock body !!!
                //
                if (null == m_objInstance)
                {
                    // The outer check skips the lock once the instance exists; this inner check
                    // stops two threads that both passed the outer check from creating two
                    // instances.
                    lock (m_objInstanceLock)
                    {
                        if (null == m_objInstance)
                        {
                            m_objInstance = new CRegistryMediaProfile();
                        }
                    }
                }
                return m_objInstance;
            }
        }

        //
        // I/O Method
        //
        public List<CMediaProfile> GetMediaProfileList()
        {
            List<CMediaProfile> list = new List<CMediaProfile>();
            // Each subkey name becomes the profile's Name, and the stored NAME value is not
            // consulted here.
            string[] subkeyList = RegistryAdapter.ListSubKey(s_category,s_path);
            foreach (var subkey in subkeyList)
            {
                List<KeyValue> kvListInProfile = RegistryAdapter.ListValues(s_category, System.IO.Path.Combine(s_path, subkey));

                string title = "";
                string description = "";
                string tag = "";
                string category = "";
                // Value names are matched exactly and other names are ignored. Missing values stay
                // "", so a subkey holding only TITLE yields a profile with empty description, tag
                // and category.
                foreach (KeyValue kv in kvListInProfile)
                {
                    switch (kv.Key)
                    {
                        case "TITLE":
                            title = kv.Value.ToString();
                            break;
                        case "DESCRIPTION":
                            description = kv.Value.ToString();
                            break;
                        case "TAG":
                            tag = kv.Value.ToString();
                            break;
                        case "CATEGORY":
                            category = kv.Value.ToString();
                            break;
                        default:
                            break;
                    }
                }
                CMediaProfile pf = new CMediaProfile(subkey, title, description, tag, category);
                list.Add(pf);
            }
            return list;
        }

        /// <summary>
        /// A null profile writes nothing. Values go to the subkey named after profile.Name.
        /// </summary>
        public void SaveProfile(CMediaProfile profile, bool bOverWriht = true)
        {
            if (profile != null)
            {
                // NAME is written so that IsProfileExist can later find the profile.
                this.Write(profile.Name, REG_MEDIA_PROFILE.NAME, profile.Name);
                this.Write(profile.Name, REG_MEDIA_PROFILE.TITLE, profile.Title);
                this.Write(profile.Name, REG_MEDIA_PROFILE.TAG, profile.Tag);
                this.Write(profile.Name, REG_MEDIA_PROFILE.DESCRIPTION, profile.Description);
                this.Write(profile.Name, REG_MEDIA_PROFILE.CATEGORY, profile.Category);
            }
        }

        public bool DeleteProfile(string strProfileName)
        {
            bool bRet = false;
            // Removes the profile's subkey together with all its values; the result is whatever
            // RegistryAdapter.DeleteTree reports.
            bRet = RegistryAdapter.DeleteTree(s_category,System.IO.Path.Combine(s_path, strProfileName));
            return bRet;
        }

        public bool IsProfileExist(string strProfileName)
        {
            bool bRet = false;
            // A profile counts as present only when its NAME value is non-empty, so a subkey
            // without NAME is treated as absent.
            string profileName = this.Read<string>(strProfileName, REG_MEDIA_PROFILE.NAME);
            if (profileName != null && "" != profileName)
            {
                bRet = true;
            }
            return bRet;
        }
        //
        // Helper Method
        //
        private T Read<T>(string strProfileName, REG_MEDIA_PROFILE eKeyName)
        {
            // The enum's description supplies the value name. For a round trip it has to equal the
            // literal names that GetMediaProfileList matches, such as TITLE.
            return RegistryAdapter.Read<T>(s_category, System.IO.Path.Combine(s_path, strProfileName), InfoTracker.EnumHelper.GetDescription(eKeyName));
        }

        private void Write(string strProfileName, REG_MEDIA_PROFILE eKeyName, object value)
        {
            // The profile name is joined to s_path as a child key, so a profile named Intro is
            // written under s_path\Intro.
            RegistryAdapter.Write(s_category, System.IO.Path.Combine(s_path, strProfileName), InfoTracker.EnumHelper.GetDescription(eKeyName), value);
        }

        //
        // Member
        //
        protected RegistryKey s_category = Microsoft.Win32.Registry.CurrentUser;
        /// <summary>
        /// The root is CurrentUser, so each Windows user sees their own profiles.
        /// </summary>
        protected string s_path = @"SOFTWARE\DorteRo\RECentral 3\MediaProfile";

        // for singleton instance
        private static volatile CRegistryMediaProfile m_objInstance = null;
        /// <summary>
        /// Serves only as the lock for lazy creation in Singleton.
        /// </summary>
        private static object m_objInstanceLock = new object();
    }
}
