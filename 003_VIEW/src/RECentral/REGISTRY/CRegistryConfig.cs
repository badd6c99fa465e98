/*
 * Shares one instance that reads and writes registry values under the current user hive, passing
 * every call on to RegistryAdapter with a fixed root and base path. The enum overloads choose
 * between two base paths by RecVersion. The string overloads use the first path, with or without
 * an appended sub-path. The four-argument forms ignore both fields and use the caller's root and
 * path.
 */
using System;

namespace RECentral.REGISTRY
{
	public class CRegistryConfig
	{
        /// <summary>
        /// Created once when the type is initialised, and Singleton returns this same object, so
        /// every caller shares the fields below.
        /// </summary>
        static CRegistryConfig m_config = new CRegistryConfig();

		protected Microsoft.Win32.RegistryKey s_category = Microsoft.Win32.Registry.CurrentUser;
		protected string s_path = @"SOFTWARE\DorteRo\RECentral 3";
        /// <summary>
        /// Selected only when an enum overload receives RecVersion 4.
        /// </summary>
        protected string s_path_Rec4 = @"SOFTWARE\DorteRo\RECentral 4";

		public static CRegistryConfig Singleton
		{
            get { return m_config; }
		}

        /// <summary>
        /// The node (RecVersion) that holds the configuration: RECentral 3.
        /// </summary>
        public int CONFIG
        {
            // Matches the default RecVersion of the enum overloads, which select the first path.
            get { return 3; }
        }

        public T Read<T>(REG_CONFIG eKeyName, int RecVersion = 3)
        {
            // Only 4 selects the second path; 3 and any other number, such as 0 or 5, fall through
            // to the first path.
            if (RecVersion == 4)
                return RegistryAdapter.Read<T>(s_category, s_path_Rec4, eKeyName);
            else
                return RegistryAdapter.Read<T>(s_category, s_path, eKeyName);
        }

        public T Read<T>(string strKeyName)
        {
            return RegistryAdapter.Read<T>(s_category, s_path, strKeyName);
        }

        public T Read<T>(string strAdditionPath, string strKeyName)
        {
            string PathJoin = "";
            // A separator is added only when neither side supplies one: a sub-path of "Sub" is
            // appended as "\Sub", while "\Sub" is appended unchanged.
            if (!s_path.EndsWith("\\") && !strAdditionPath.StartsWith("\\"))
            {
                PathJoin = "\\";
            }

            return RegistryAdapter.Read<T>(s_category, s_path + PathJoin + strAdditionPath, strKeyName);
        }

        /// <summary>
        /// Ignores both fields, so the root and full path come only from the caller.
        /// </summary>
        public T Read<T>(Microsoft.Win32.RegistryKey rootCategory, string strPath, string strKeyName)
        {
            return RegistryAdapter.Read<T>(rootCategory, strPath, strKeyName);
        }

        public void Write(REG_CONFIG eKeyName, object value, int RecVersion = 3)
        {
            // Applies the same version rule as the enum Read, so a value written with 4 is seen
            // only by reads that also pass 4.
            if (RecVersion == 4)
                RegistryAdapter.Write(s_category, s_path_Rec4, eKeyName, value);
            else
                RegistryAdapter.Write(s_category, s_path, eKeyName, value);
        }

        public void Write(string strKeyName, object value)
        {
            RegistryAdapter.Write(s_category, s_path, strKeyName, value);
        }

        public void Write(string strAdditionPath, string strKeyName, object value)
        {
            string PathJoin = "";
            if (!s_path.EndsWith("\\") && !strAdditionPath.StartsWith("\\"))
            {
                PathJoin = "\\";
            }

            RegistryAdapter.Write(s_category, s_path + PathJoin + strAdditionPath, strKeyName, value);
        }

        public void Write(Microsoft.Win32.RegistryKey rootCategory, string strPath, string strKeyName, object value)
        {
            RegistryAdapter.Write(rootCategory, strPath, strKeyName, value);
        }
    }
}
