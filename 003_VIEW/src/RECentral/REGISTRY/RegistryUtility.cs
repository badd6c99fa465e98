/*
 * Wraps Microsoft.Win32 registry access in static helpers that read, write, list, delete and copy
 * values and keys. Most operations come in layers. Enum names become value names through
 * EnumHelper.GetDescription, and short forms fill in the default root and base path from the
 * static fields. Sub-path forms append to that base path, and every layer ends in an overload that
 * takes an explicit root and path and does the work. The read, list, write and delete workers
 * catch exceptions, log them through CAVerDebug.Log and return a default value, false or an empty
 * collection instead; CopyTree does not catch.
 */
using Microsoft.Win32;
using InfoTracker;
using System;

namespace RECentral.REGISTRY
{
    internal class RegistryAdapter
    {
        /// <summary>
        /// Exposed for callers that pass an explicit root; the short overloads use s_category
        /// instead.
        /// </summary>
        public static readonly RegistryKey LocalMachine = Registry.LocalMachine;
        public static readonly RegistryKey CurrentUser = Registry.CurrentUser;
        /// <summary>
        /// The default root and base path for every overload that takes no RegistryKey; the base
        /// path is the same string as the first path in CRegistryConfig.
        /// </summary>
        protected static RegistryKey s_category = Registry.CurrentUser;
        protected static string s_path = @"SOFTWARE\DorteRo\RECentral 3";

        public RegistryAdapter()
        {
        }

        /// <summary>
        /// Turns the enum member into a value name, then reads it under the default root and base
        /// path.
        /// </summary>
        public static T Read<T>(Enum eKeyName)
		{
            return Read<T>(EnumHelper.GetDescription(eKeyName));
        }

        public static T Read<T>(string strKeyName)
		{
            return Read<T>(s_category, s_path, strKeyName);
		}

        public static T Read<T>(string strAdditionPath, string strKeyName)
		{
            string PathJoin = "";
            // A separator is inserted only when neither part has one: "Sub" becomes base + "\Sub",
            // and "\Sub" is appended as given.
            if (!s_path.EndsWith("\\") && !strAdditionPath.StartsWith("\\"))
			{
                PathJoin = "\\";
			}

            return Read<T>(s_category, s_path + PathJoin + strAdditionPath, strKeyName);
		}

        public static T Read<T>(string strAdditionPath, Enum eKeyName)
        {
            return Read<T>(strAdditionPath, EnumHelper.GetDescription(eKeyName));
        }

        public static T Read<T>(RegistryKey rootCategory, string strPath, string strKeyName)
		{
            try
            {
                RegistryKey key = rootCategory.OpenSubKey(strPath, false);
                // default(T) is boxed so that its runtime type can pick the branch below: a boxed
                // 0 for int, a boxed false for bool, and null for string, other reference types
                // and nullables.
                object value = default(T);
                Type t = typeof(T);
                // String and bool? have a null default, so they get placeholders whose types send
                // them into the string and bool branches; other null defaults use the plain
                // GetValue branch.
                if (value == null && typeof(string) == t)
                    value = "";
                else if (value == null && typeof(Nullable<bool>) == t)
                    value = false;

                // A missing key is raised as an exception so that it reaches the shared
                // log-and-default path.
                if (key == null)
                    throw new Exception("key not found");

                // Convert.ToBoolean gives false for a missing value and true for any non-zero
                // DWORD, so a bool that Write stored as 1 reads back as true. A string value such
                // as "1" cannot be parsed and ends in the catch.
                if (value != null && typeof(bool) == value.GetType())
                    value = Convert.ToBoolean(key.GetValue(strKeyName));
                else if (value != null && typeof(string) == value.GetType())
                {
                    // Any stored kind is turned into text here. A missing value throws, so the
                    // caller gets default(T), which for string is null rather than the empty
                    // placeholder.
                    object obj = key.GetValue(strKeyName);
                    if(obj != null)
						value = obj.ToString();
                    else
						throw new Exception("no this key");
                }
                else
                    value = key.GetValue(strKeyName);
                key.Close();

                // Reached by the plain branch when the value name does not exist.
                if (value == null)
                    throw new Exception("no this key");

                // The unboxing needs the stored type to match T exactly. A DWORD read as int
                // works, but read as long it throws InvalidCastException, which is logged and
                // yields default(T). For bool?, the boxed bool unboxes into the nullable.
                return (T)value;
            }
            catch (Exception e)
            {
                // Logs the full root, path and value name, then falls through to default(T).
                CAVerDebug.Log("Error: {0} when reading key [{1}].", e,
                                (rootCategory.ToString() + "\\" + strPath + "\\" + strKeyName));
            }

            return default(T);
        }

        public static T Read<T>(RegistryKey rootCategory, string strPath, Enum eKeyName)
        {
            return Read<T>(rootCategory, strPath, EnumHelper.GetDescription(eKeyName));
        }

        public static string[] ListSubKey()
		{
            return ListSubKey(s_category, s_path);
		}

        public static string[] ListSubKey(string strAdditionPath)
        {
            string PathJoin = "";
            if (!s_path.EndsWith("\\") && !strAdditionPath.StartsWith("\\"))
            {
                PathJoin = "\\";
            }

            return ListSubKey(s_category, s_path + PathJoin + strAdditionPath);
        }

		/// <summary>
		/// Returns an empty array when the key is missing or cannot be read, so callers always get
		/// an array to iterate.
		/// </summary>
		public static string[] ListSubKey(RegistryKey rootCategory, string strPath)
		{
            string[] subKeyNames = new string[] { };

            try
			{
                RegistryKey key = rootCategory.OpenSubKey(strPath, false);

                if (key == null)
                    throw new Exception("key not found");

                subKeyNames = key.GetSubKeyNames();
                key.Close();

                if (subKeyNames == null)
                    throw new Exception("no this subKey");
            }
            catch (Exception e)
			{
                CAVerDebug.Log("Error: {0} when reading key [{1}].", e,
                                (rootCategory.ToString() + "\\" + strPath));
            }

            return subKeyNames;
        }


        public static System.Collections.Generic.List<KeyValue> ListValues()
        {
            return ListValues(s_category, s_path);
        }

        public static System.Collections.Generic.List<KeyValue> ListValues(string strAdditionPath)
        {
            string PathJoin = "";
            if (!s_path.EndsWith("\\") && !strAdditionPath.StartsWith("\\"))
            {
                PathJoin = "\\";
            }

            return ListValues(s_category, s_path + PathJoin + strAdditionPath);
        }

        public static System.Collections.Generic.List<KeyValue> ListValues(RegistryKey rootCategory, string strPath)
		{
            // Pairs are added in the order GetValueNames reports them. A missing key gives an
            // empty list, and an exception partway through returns only the pairs already added.
            System.Collections.Generic.List<KeyValue> keyValues = new System.Collections.Generic.List<KeyValue>();
            string[] subKeyNames = null;

            try
            {
                RegistryKey key = rootCategory.OpenSubKey(strPath, false);

                if (key == null)
                    throw new Exception("key not found");

                subKeyNames = key.GetValueNames();

                if (subKeyNames == null)
				{
                    key.Close();
                    throw new Exception("no this subKey");
                }

                for (int i = 0; i < subKeyNames.Length; ++i)
				{
                    keyValues.Add(new KeyValue(subKeyNames[i], key.GetValue(subKeyNames[i])));
				}
                key.Close();
            }
            catch (Exception e)
            {
                CAVerDebug.Log("Error: {0} when reading key [{1}].", e,
                                (rootCategory.ToString() + "\\" + strPath));
            }

            return keyValues;
        }

        public static void Write(Enum eKeyName, object value)
		{
            Write(EnumHelper.GetDescription(eKeyName), value);
		}

        public static void Write(string strKeyName, object value)
        {
            Write(s_category, s_path, strKeyName, value);
        }

        public static void Write(string strAdditionPath, string strKeyName, object value)
        {
            string PathJoin = "";
            if (!s_path.EndsWith("\\") && !strAdditionPath.StartsWith("\\"))
            {
                PathJoin = "\\";
            }

            Write(s_category, s_path + PathJoin +strAdditionPath, strKeyName, value);
        }

        public static void Write(string strAdditionPath, Enum eKeyName, object value)
        {
            Write(strAdditionPath, EnumHelper.GetDescription(eKeyName), value);
        }

        /// <summary>
        /// Picks the registry kind from the runtime type: int and bool become DWORD (true as 1,
        /// false as 0), long becomes QWORD, and every other type is stored as a string. A null
        /// value returns at once and writes nothing.
        /// </summary>
        public static void Write(RegistryKey rootCategory, string strPath, string strKeyName, object value)
		{
            if (value == null)
                return;

            if (value is int)
            {
                Write(rootCategory, strPath, strKeyName, value, RegistryValueKind.DWord);
                return;
            }
            else if (value is Int64)
            {
                Write(rootCategory, strPath, strKeyName, value, RegistryValueKind.QWord);
                return;
            }
            else if (value is bool)
            {
                Write(rootCategory, strPath, strKeyName, ((bool)value ? (Int32)1 : 0), RegistryValueKind.DWord);
                return;
            }
            else if (value is double)
            {
                // The invariant culture fixes the decimal point, so 2.5 is stored as "2.5" even
                // under a culture that would format it as "2,5".
                string val = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                Write(rootCategory, strPath, strKeyName, val, RegistryValueKind.String);
                return;
            }
            
            // Types not matched above, including short, float and enums, are stored with String
            // kind.
            Write(rootCategory, strPath, strKeyName, value, RegistryValueKind.String);
            return;
        }

        public static void Write(RegistryKey rootCategory, string strPath, Enum eKeyName, object value)
        {
            Write(rootCategory, strPath, EnumHelper.GetDescription(eKeyName), value);
        }

        public static void Write(RegistryKey rootCategory, string strPath, string strKeyName, object value, RegistryValueKind kind)
        {
            try
            {
                // CreateSubKey opens the path for writing and creates any missing keys along it,
                // so a write does not need the key to exist beforehand.
                RegistryKey key = rootCategory.CreateSubKey(strPath);
                key.SetValue(strKeyName, value, kind);
                key.Close();
            }
            catch (Exception)
            {
                // Only the value and the full path are logged, not the exception itself.
                CAVerDebug.Log("Error: can't write value({0}) into key [{1}].", value,
                                (rootCategory.ToString() + "\\" + strPath + "\\" + strKeyName));
            }
        }

        public static void Write(RegistryKey rootCategory, string strPath, Enum eKeyName, object value, RegistryValueKind kind)
        {
            Write(rootCategory, strPath, EnumHelper.GetDescription(eKeyName), value, kind);
        }

        public static bool Delete(string strKeyName)
		{
            return Delete(s_category, s_path, strKeyName);
        }

        public static bool Delete(string strAdditionPath, string strKeyName)
        {
            string PathJoin = "";
            if (!s_path.EndsWith("\\") && !strAdditionPath.StartsWith("\\"))
            {
                PathJoin = "\\";
            }

            return Delete(s_category, s_path + PathJoin + strAdditionPath, strKeyName);
        }

        public static bool Delete(RegistryKey rootCategory, string strPath, string strKeyName)
        {
            try
            {
                // A missing key leaves key null, so the next call throws, and a missing value name
                // makes DeleteValue throw; both cases are reported as false.
                RegistryKey key = rootCategory.OpenSubKey(strPath, true);
                key.DeleteValue(strKeyName);
                key.Close();
            }
            catch (Exception)
            {
                CAVerDebug.Log("Warning: can't delete key [{0}].",
                                (rootCategory.ToString() + "\\" + strPath + "\\" + strKeyName));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both short forms discard the bool result of the worker overload.
        /// </summary>
        public static void DeleteTree()
        {
            DeleteTree(s_category, s_path);
        }

        public static void DeleteTree(string strAdditionPath)
        {
            string PathJoin = "";
            if (!s_path.EndsWith("\\") && !strAdditionPath.StartsWith("\\"))
            {
                PathJoin = "\\";
            }

            DeleteTree(s_category, s_path + PathJoin + strAdditionPath);
        }

        public static bool DeleteTree(RegistryKey rootCategory, string strPath)
        {
            try
            {
                // Removes the key together with all its subkeys and values; a missing path throws
                // and is reported as false.
                rootCategory.DeleteSubKeyTree(strPath);
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("Warning: can't delete tree [{0}].", (rootCategory.ToString() + "\\" + strPath));
                CAVerDebug.Log(ex.Message);
                return false;
            }

            return true;
        }

        public static bool CopyTree(RegistryKey rootCategory, string strPath, string strNewPath)
        {
            // The destination is created before the source is checked, so a missing source still
            // leaves an empty destination key behind and returns false. Exceptions from either
            // call are not caught here.
            RegistryKey NewKey = rootCategory.CreateSubKey(strNewPath);
            RegistryKey OldKey = rootCategory.OpenSubKey(strPath);

            if (OldKey == null)
                return false;

            RecursiveCopyKey(OldKey, NewKey);

            return true;
        }

        private static void RecursiveCopyKey(RegistryKey regSrcKey, RegistryKey regDesKey)
        {
            // Values are copied first, each with its original kind. Then each subkey is created
            // under the destination and filled the same way, depth first, so the whole tree below
            // the source is reproduced.
            foreach (string valueName in regSrcKey.GetValueNames())
            {
                object objValue = regSrcKey.GetValue(valueName);
                RegistryValueKind valKind = regSrcKey.GetValueKind(valueName);
                regDesKey.SetValue(valueName, objValue, valKind);
            }
 
            foreach (string sSubKeyName in regSrcKey.GetSubKeyNames())
            {
                RegistryKey regSrcSubKey = regSrcKey.OpenSubKey(sSubKeyName);
                RegistryKey regDesSubKey = regDesKey.CreateSubKey(sSubKeyName);
                RecursiveCopyKey(regSrcSubKey, regDesSubKey);
            }
        }
    }

    /// <summary>
    /// Holds one value name and its data as returned by ListValues; both properties are set only
    /// through the constructor.
    /// </summary>
    class KeyValue
    {
        public KeyValue(string key, object value)
        {
            Key = key;
            Value = value;
        }
        public string Key
        {
            get;
            private set;
        }

        public object Value
        {
            get;
            private set;
        }
    }
}
