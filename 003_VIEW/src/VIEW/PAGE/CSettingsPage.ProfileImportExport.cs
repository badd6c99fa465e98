/*
 * Imports and exports device profiles as Windows registry (.reg) files stored under
 * m_strDeviceProfilePath in HKEY_CURRENT_USER, driven by file dialogs and external regedit, reg
 * and cmd processes. On import, profile names already in the registry are renamed inside a
 * temporary copy of the chosen file, by appending or raising a "(n)" suffix, so regedit /s merges
 * the file without replacing existing profiles. Export writes a batch file of "reg export"
 * commands, runs it, then merges the numbered ProfileTmp_i.reg outputs into the chosen file.
 * Temporary files go in the process's current directory, which must stay the same from creation to
 * cleanup. Errors are mostly logged through CAVerDebug and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using VIEWMODELS.VMPARAMETER;
using VIEW.WINDOW;
using InfoTracker;
using Controllayer;
using RECentral;
using VIEWMODELS.VIEWMODEL;
using Microsoft.Win32;

namespace VIEW.PAGE
{
    public partial class CSettingsPage : Page
    {
        /// <summary>
        /// Imports a .reg file only when its first bracketed key names the given device; otherwise
        /// an error dialog is shown and nothing is imported.
        /// </summary>
        private void ImportProfile(string strDisplayName)
        {
            // Backslashes are stripped the same way the registry key names are built elsewhere in
            // this class, so the comparison with the file's device name lines up.
            string strCompareName = strDisplayName.Replace("\\", "");
            string strPath = "";
            List<string> listData = new List<string>();

            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "Files (*.reg)|*.reg";
            bool? bDia = fileDialog.ShowDialog();
            string name;
            if (bDia == true)
            {
                strPath = fileDialog.FileName;
                listData = GetDeviceNameAndSubkey(strPath);
                // An empty or key-less file yields an empty name, which fails the comparison below
                // unless the display name is also empty after stripping.
                name = listData.Count > 0 ? listData[0] : "";

                if (name == strCompareName)
                {
                    try
                    {

                        // CheckRepeat also replaces listData with only the names that already
                        // exist in the registry, which RewriteRegFile then renames.
                        if (!CheckRepeat(ref listData))
                        {
                            Process p = Process.Start("regedit.exe", "/s \"" + strPath + "\"");
                            p.WaitForExit();
                        }
                        else
                        {
                            // The chosen file is copied so that the renaming never touches the
                            // user's own file.
                            string strTmpPath = Path.Combine(Directory.GetCurrentDirectory(), "Profiletmp.reg");
                            File.Copy(strPath, strTmpPath, true);
                            // Clashing profile keys in the copy get a "(n)" suffix before the
                            // import runs.
                            RewriteRegFile(strTmpPath, ref listData);
                            Process p = Process.Start("regedit.exe", "/s \"" + strTmpPath + "\"");
                            p.WaitForExit();
                            File.Delete(strTmpPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        CAVerDebug.Log(ex.Message);

                    }
                }
                else
                {
                    // Reached when the file's device key does not match the current device.
                    MessageWindow msgWindow = new MessageWindow(MessageWindow.MessageType.ERROR);
                    msgWindow.SetTitle(TryFindResource("LAB_IMPORT_FAILED") as string);
                    msgWindow.SetMessageContent(TryFindResource("LAB_INCORRECT_FILE_FORMAT") as string, "");
                    msgWindow.SetBtn(MessageWindow.ButtonNum.ONE
                        , TryFindResource("LAB_OK") as string
                        , "", "");
                    msgWindow.Owner = App.Current.MainWindow;
                    msgWindow.Focus();
                    msgWindow.ShowDialog();
                }
            }
        }

        // PIP case
        bool ImportProfileWithPip(out bool bMulti, out bool bSingle)
        {
            // Both flags start true, but every path that returns true sets them from the file:
            // bSingle when a key matches the current device's PnP id, bMulti when the PIP device
            // key is present. Returns false on cancel, on a rejected file, or when an exception is
            // logged.
            bMulti = bSingle = true;
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "Files (*.reg)|*.reg";

            bool? bDia = fileDialog.ShowDialog();
            if (!bDia.HasValue || bDia.Value == false)
            {
                // user close dialog
                return false;
            }

            string strPath = fileDialog.FileName;
            
            // check register file data
            List<string> listKeyPath = GetAllKeyPath(strPath);

            // current mep
            string curMepKey = $"HKEY_CURRENT_USER\\{m_strDeviceProfilePath}{CRecMain.Singleton.DeviceManager.CurDevDisplayName.Replace("\\", "")}";
            // With no current display name, the first listed device view model supplies the key,
            // but only if the device count reported for AVer webcams is above zero.
            if (string.IsNullOrWhiteSpace(CRecMain.Singleton.DeviceManager.CurDevDisplayName))
            {
                int nDeviceCount = CRecMain.Singleton.DeviceManager.GetDevInfoContainAVerWebcamCount();
                if (nDeviceCount > 0)
                {
                    DeviceInfoViewModel devInfo = CRecMain.Singleton.DeviceManager.GetListDevInfoViewModel().FirstOrDefault();
                    if (devInfo != null)
                    {
                        curMepKey = $"HKEY_CURRENT_USER\\{m_strDeviceProfilePath}{devInfo.DeviceDisplayName.Replace("\\", "")}";
                    }
                }
            }
            
            // Key path where the picture-in-picture device's profiles are expected in the file.
            string strPipRegKey = $"HKEY_CURRENT_USER\\{m_strDeviceProfilePath}{CRecMain.Singleton.DeviceManager.PipDevDisplayName.Replace("\\", "")}";

            // Extracts an id of two 8-character word groups joined by '&' that follows "pnp:?",
            // three letters and '#'; when the key has no such pattern the id stays empty.
            var match = new System.Text.RegularExpressions.Regex(@"pnp:\?[A-Z|a-z]{3}#(?<id>\w{8}&\w{8})").Match(curMepKey);
            var groups = match.Groups;
            var strPnpID = string.IsNullOrEmpty(groups[0].Value) ? string.Empty : groups["id"].Value;
            // Lazy query; it is re-evaluated each time Count or First is called below, always
            // against the unchanged listKeyPath.
            var enumerable = listKeyPath.Where(key => key != null && key.Contains(strPnpID));
            // A file with no key for the current device is still accepted if its first key is
            // exactly the PIP device key.
            if (string.IsNullOrEmpty(strPnpID) || enumerable.Count() == 0)
            {
                if (listKeyPath.Count <= 0 || !listKeyPath.First().Equals(strPipRegKey))
                {
                    MessageWindow msgWindow = new MessageWindow(MessageWindow.MessageType.ERROR);
                    msgWindow.SetTitle(TryFindResource("LAB_IMPORT_FAILED") as string);
                    msgWindow.SetMessageContent(TryFindResource("LAB_INCORRECT_FILE_FORMAT") as string, "");
                    msgWindow.SetBtn(MessageWindow.ButtonNum.ONE
                        , TryFindResource("LAB_OK") as string
                        , "", "");
                    msgWindow.Owner = Application.Current.MainWindow;
                    msgWindow.Focus();
                    msgWindow.ShowDialog();
                    return false;
                }
            }

            try
            {
                // Relative path, so the copy lands in the current directory; regedit below is
                // given the same name joined to Directory.GetCurrentDirectory().
                File.Copy(strPath, "ProfileTmp.reg", true);
                strPath = "ProfileTmp.reg";

                // replace reg key to cur mep
                if (0 < enumerable.Count() && !enumerable.First().Equals(curMepKey))
                {
                    // Overwrite mode treats the list as (old, new) pairs and replaces every
                    // occurrence of the file's first matching key path, so its child keys move
                    // under the current device key too.
                    RewriteRegFile(strPath, new List<string>(new[] {
                        enumerable.First(), curMepKey
                    }), true);
                }

                if (enumerable.Count() > 0)
                {
                    bSingle = true;
                }
                else
                {
                    bSingle = false;
                }

                // Keys before the PIP key are treated as single-device profiles and the rest as
                // PIP profiles.
                int nPipKeyPathIndex = listKeyPath.FindIndex(key => key != null && key.Equals(strPipRegKey));

                if (nPipKeyPathIndex >= 0)
                {
                    bMulti = true;
                }
                else
                {
                    bMulti = false;
                }
                // Not found (-1) or found at index 0 both make the whole list one single-device
                // range, so GetRange below never gets a negative count.
                if (0 >= nPipKeyPathIndex)
                {
                    nPipKeyPathIndex = listKeyPath.Count;                    
                }

                // single mep
                List<string> keys = GetRepeatKeyPath(listKeyPath.GetRange(0, nPipKeyPathIndex));
                // GetRepeatKeyPath returns null when nothing clashes, so no rewrite runs then.
                if (keys != null)
                {
                    RewriteRegFile(strPath, keys);
                    keys.Clear();
                }

                // multi mep
                if (nPipKeyPathIndex < listKeyPath.Count)
                {
                    // The PIP range starts at the PIP key itself, so GetRepeatKeyPath uses that
                    // key as the registry base for its clash checks.
                    keys = GetRepeatKeyPath(listKeyPath.GetRange(nPipKeyPathIndex, listKeyPath.Count - nPipKeyPathIndex));
                    if (keys != null)
                    {
                        RewriteRegFile(strPath, keys);
                    }
                }

                Process p = new Process();
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.RedirectStandardOutput = false;
                // The "runas" verb with UseShellExecute true asks Windows to start regedit
                // elevated.
                p.StartInfo.Verb = "runas";
                p.StartInfo.FileName = "regedit.exe";
                // "/s" merges the file silently without a confirmation prompt.
                p.StartInfo.Arguments = "/s \"" + $"{Directory.GetCurrentDirectory()}\\{strPath}" + "\"";
                p.Start();
                p.WaitForExit();
                p.Dispose();

                if (File.Exists(strPath))
                {
                    File.Delete(strPath);
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("error: " + ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the bracketed key paths of a .reg file in file order, leaving out keys whose
        /// last segment is Record or Stream (any case).
        /// </summary>
        List<string> GetAllKeyPath(string strFilePath)
        {
            List<string> listKeyPath = new List<string>();
            // Greedy match from the first '[' to the last ']' on a line; lines without brackets
            // add nothing.
            var regex = new System.Text.RegularExpressions.Regex(@"(\[(?<key>.*)\])");

            using (StreamReader sr = File.OpenText(strFilePath))
            {
                // get all device name and subkey
                string s = string.Empty;
                while ((s = sr.ReadLine()) != null)
                {
                    var match = regex.Match(s);
                    var groups = match.Groups;
                    if (!string.IsNullOrEmpty(groups[0].Value))
                    {
                        listKeyPath.Add(groups["key"].Value);
                    }
                }
            }

            // Iterates backwards so RemoveAt does not shift entries not yet checked.
            for (int i = listKeyPath.Count - 1; i >= 0; i--)
            {
                string strLastKey = listKeyPath[i].Split('\\').Last();
                if (strLastKey.Equals(@"Record", StringComparison.OrdinalIgnoreCase) || strLastKey.Equals(@"Stream", StringComparison.OrdinalIgnoreCase))
                {
                    listKeyPath.RemoveAt(i);
                }
            }

            return listKeyPath;
        }
        /// <summary>
        /// Returns the paths from the list whose last segment already exists as a subkey of Record,
        /// Stream or MultiStream under the first path's key, or null when none do. The list must
        /// not be empty, because its first entry gives the base key.
        /// </summary>
        List<string> GetRepeatKeyPath(List<string> listKeyPath)
        {
            List<string> listRepeat = new List<string>();
            // Assumes the first path begins with HKEY_CURRENT_USER\; the prefix is cut off to get
            // a path relative to Registry.CurrentUser.
            string subKeyPath = listKeyPath[0].Substring(@"HKEY_CURRENT_USER\".Length);

            // data log
            using (RegistryKey recordKey = Registry.CurrentUser.CreateSubKey($@"{subKeyPath}\Record"))
            {
                // CreateSubKey opens the key or creates it if missing, so these lookups also
                // create empty Record, Stream and MultiStream keys.
                if (recordKey != null)
                {
                    var subKeys = recordKey.GetSubKeyNames();
                    foreach (string path in listKeyPath)
                    {
                        string strLastKey = path.Split('\\').Last();
                        // "Default Profile" is exempt only for Record; the Stream and MultiStream
                        // checks below do not skip it.
                        if (strLastKey.Equals("Default Profile", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        // Case-insensitive match on the last segment only; a path matching in
                        // several containers is added once for each.
                        var enumerable = subKeys.Where(str => str.Equals(strLastKey, StringComparison.OrdinalIgnoreCase));
                        if (enumerable.Count() != 0)
                        {
                            listRepeat.Add(path);
                        }
                    }
                }
            }

            // on claud
            using (RegistryKey streamKey = Registry.CurrentUser.CreateSubKey($@"{subKeyPath}\Stream"))
            {
                if (streamKey != null)
                {
                    // Same check against the Stream container.
                    var subKeys = streamKey.GetSubKeyNames();
                    foreach (string path in listKeyPath)
                    {
                        string strLastKey = path.Split('\\').Last();
                        var enumerable = subKeys.Where(str => str.Equals(strLastKey, StringComparison.OrdinalIgnoreCase));
                        if (enumerable.Count() != 0)
                        {
                            listRepeat.Add(path);
                        }
                    }
                }
            }

            // Same check against the MultiStream container.
            using (RegistryKey multiKey = Registry.CurrentUser.CreateSubKey($@"{subKeyPath}\MultiStream"))
            {
                if (multiKey != null)
                {
                    var subKeys = multiKey.GetSubKeyNames();
                    foreach (string path in listKeyPath)
                    {
                        string strLastKey = path.Split('\\').Last();
                        var enumerable = subKeys.Where(str => str.Equals(strLastKey, StringComparison.OrdinalIgnoreCase));
                        if (enumerable.Count() != 0)
                        {
                            listRepeat.Add(path);
                        }
                    }
                }
            }

            return listRepeat.Count == 0 ? null : listRepeat;
        }

        /// <summary>
        /// Rewrites the file in place. With bOverwrite, listData holds (old, new) pairs and an odd
        /// trailing entry is ignored; otherwise each path is replaced by its free "(n)" name from
        /// GetReplaceLineEx. Exceptions are logged, leaving the file unchanged if the write never
        /// happens.
        /// </summary>
        void RewriteRegFile(string strFilePath, List<string> listData, bool bOverwrite = false)
        {
            try
            {
                // replace all key path
                string fileContent = File.ReadAllText(strFilePath);
                if (bOverwrite)
                {
                    // overwrite reg key path and value
                    for (int i = 0, n = listData.Count / 2; i < n; i++)
                    {
                        fileContent = fileContent.Replace(listData[i * 2], listData[i * 2 + 1]);
                    }
                }
                else
                {
                    foreach (string path in listData)
                    {
                        // Replace acts on the raw text, so every occurrence of the path changes,
                        // including child keys that start with it.
                        string strReplaceLine = GetReplaceLineEx(path);
                        fileContent = fileContent.Replace(path, strReplaceLine);
                    }
                }
                // Written as UTF-16 (Encoding.Unicode) whatever the input encoding was.
                File.WriteAllText(strFilePath, fileContent, Encoding.Unicode);
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("error: " + ex);
            }
        }
        /// <summary>
        /// Takes a full key path without brackets and returns it with the first "(n)" suffix that
        /// is free among its sibling keys in HKEY_CURRENT_USER.
        /// </summary>
        string GetReplaceLineEx(string strLine)
        {
            string[] keys = strLine.Split('\\');
            string strLastKey = keys.Last();
            // Drops the hive (first segment) and the last segment, e.g.
            // "HKEY_CURRENT_USER\A\B\Record\Indoor" gives parent "A\B\Record".
            string strParentKey = String.Join(@"\", keys.Take(keys.Length - 1).Skip(1));

            // Plain names start at 2, so "Indoor" becomes "Indoor(2)" when that is free.
            int strNumber = 2;
            // Greedy: spans from the first '(' to the last ')' in the last segment.
            var regex = new System.Text.RegularExpressions.Regex(@"(\((?<num>.*)\))");
            var match = regex.Match(strLastKey);
            var groups = match.Groups;

            // strLine has GroupCollection
            if (!string.IsNullOrEmpty(groups[0].Value))
            {
                // e.g. "Indoor(2)" parses 2, becomes 3, and the "(2)" is cut from both the line
                // and the base name; text that is not a number keeps the whole name and starts at
                // 2, so "My (test)" becomes "My (test)(2)".
                if (int.TryParse(groups["num"].Value, out strNumber))
                {
                    strNumber++;
                    strLine = strLine.Substring(0, strLine.LastIndexOf('('));
                    strLastKey = strLastKey.Substring(0, strLastKey.LastIndexOf('('));
                }
                else
                {
                    strNumber = 2;
                }
            }

            // Opens the parent key, creating it if missing, to list existing sibling names.
            using (RegistryKey recordKey = Registry.CurrentUser.CreateSubKey(strParentKey))
            {
                if (recordKey != null)
                {
                    var listSubKeyName = recordKey.GetSubKeyNames();
                    bool bExistOnRegistry = false;
                    // Raises the number until no sibling matches, e.g. with Indoor(3) and
                    // Indoor(4) present, "Indoor(2)" ends as "Indoor(5)". The comparison is
                    // case-sensitive.
                    while (true)
                    {
                        string strCheckName = $"{strLastKey}({strNumber})";
                        bExistOnRegistry = listSubKeyName.Any(n => n != null && n.Equals(strCheckName));                        
                        if (!bExistOnRegistry)
                        {
                            break;
                        }
                        strNumber++;
                    }
                }
            }

            // If the parent key could not be opened, the number from parsing is used without
            // checking.
            return $"{strLine}({strNumber})";
        }

        /// <summary>
        /// Imports any chosen .reg file without checking its device name, using a temporary copy
        /// for both the clash check and the import.
        /// </summary>
        private void ImportProfile()
        {
            string strPath = "";

            List<string> listData = new List<string>();

            OpenFileDialog fileDialog = new OpenFileDialog();
            
            fileDialog.Filter = "Files (*.reg)|*.reg";
            bool? bDia = fileDialog.ShowDialog();
            if (bDia == true)
            {
                strPath = fileDialog.FileName;

                // Copy goes into the current directory and is the file actually imported.
                string strcurrentDirectory = Path.Combine(Directory.GetCurrentDirectory(), "Profiletmp.reg");
                File.Copy(strPath, strcurrentDirectory, true);
                try
                {
                    // The first entry is taken as the device name and used by CheckRepeat as the
                    // registry base.
                    listData = GetDeviceNameAndSubkey(strcurrentDirectory);

                    // Throws inside the try when the list is empty and the data-log option is
                    // checked, which ends in the catch log.
                    if (!CheckRepeat(ref listData))
                    {
                        Process p = Process.Start("regedit.exe", "/s \"" + strcurrentDirectory + "\"");
                        p.WaitForExit();
                    }
                    else
                    {
                        // Renames clashing profile keys in the copy before the import.
                        RewriteRegFile(strcurrentDirectory, ref listData);
                        Process p = Process.Start("regedit.exe", "/s \"" + strcurrentDirectory + "\"");
                        p.WaitForExit();
                        File.Delete(strcurrentDirectory);
                    }
                }
                catch (Exception ex)
                {
                    CAVerDebug.Log(ex.Message);
                }
            }
        }
        /// <summary>
        /// Exports the device's whole profile key to the chosen .reg file through "regedit /e".
        /// </summary>
        private void ExportProfile(string strDisplayName)
        {
            // Backslashes stripped so the name matches the registry key name used elsewhere in
            // this class.
            string strCompareName = strDisplayName.Replace("\\", "");
            string strPath = "";
            string deviceName = "";

            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "Files (*.reg)|*.reg";
            bool? bDia = fileDialog.ShowDialog();
            if (bDia == true)
            {
                // Quoted so paths with spaces reach regedit as one argument.
                strPath = "\"" + fileDialog.FileName + "\"";
                deviceName = @"""HKEY_CURRENT_USER\" + m_strDeviceProfilePath + strCompareName;
                Process p = new Process();
                try
                {
                    p.StartInfo.FileName = @"regedit.exe";
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.Verb = "runas";
                    // Process.Start returns a new Process object, and only this call's arguments
                    // decide what runs.
                    p = Process.Start("regedit.exe", "/e " + strPath + " " + deviceName);
                    p.WaitForExit();
                }
                catch (Exception)
                {
                    p.Dispose();
                }
            }
        }

        /// <summary>
        /// Lists every subkey name under the device profile path as a DeviceType, flagging names
        /// that contain the fixed GUID text as PIP and the name "Stream" as the stream token.
        /// </summary>
        public List<DeviceType> GetAllHistoryDeviceInfo()
        {
            List<DeviceType> listData = new List<DeviceType>();

            try
            {
                // OpenSubKey returns null for a missing key, so GetSubKeyNames then throws and the
                // empty catch returns the list gathered so far.
                using (RegistryKey subKey = Registry.CurrentUser.OpenSubKey(m_strDeviceProfilePath))
                {
                    string[] names = subKey.GetSubKeyNames();

                    foreach (string name in names)
                    {
                        if (string.IsNullOrWhiteSpace(name))
                        {
                            continue;
                        }

                        // The PIP test is a substring check, while the Stream test needs an exact,
                        // case-sensitive name.
                        DeviceType iDevInfo = new DeviceType
                        {
                            bIsPIP = name.Contains("860BB310-5D01-11D0-BD3B-00A0C911CE86"),
                            bIsStreamToken = name.Equals("Stream"),
                            strDeviceDisplayName = name
                        };

                        listData.Add(iDevInfo);
                    }
                }
            }
            catch (Exception)
            {                
            }
            // Never null; empty when the key is missing or has no subkeys.
            return listData;
        }

        /// <summary>
        /// Exports the chosen groups of profile keys into one .reg file; returns false when neither
        /// group is chosen, the dialog is cancelled, or an exception is logged.
        /// </summary>
        private bool ExportProfileBySelected(bool bMulti, bool bSingle)
        {
            if (!bMulti && !bSingle)
            {
                return false;
            }

            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = "Files (*.reg)|*.reg";

            bool? bDia = saveDialog.ShowDialog();
            if (!bDia.HasValue || !bDia.Value)
            {
                // user close dialog
                return false;
            }

            string strPath = null;
            List<string> listRegKeyPath = null;

            try
            {
                strPath = saveDialog.FileName;
                listRegKeyPath = new List<string>();

                // Keys are re-read from the registry, so the export reflects current contents, not
                // the loaded view models.
                List<DeviceType> listDevInfo = GetAllHistoryDeviceInfo();
                // A key named Stream is not PIP, so with bSingle it is added by both checks, and
                // bMulti adds it once more.
                if (bSingle)
                {
                    foreach (var devInfo in listDevInfo)
                    {
                        if (!devInfo.bIsPIP)
                        {
                            listRegKeyPath.Add("HKEY_CURRENT_USER\\" + m_strDeviceProfilePath + devInfo.strDeviceDisplayName);
                        }

                        if (devInfo.bIsStreamToken)
                        {
                            listRegKeyPath.Add("HKEY_CURRENT_USER\\" + m_strDeviceProfilePath + devInfo.strDeviceDisplayName);
                        }
                    }
                }

                // PIP keys and the Stream key form the multi group.
                if (bMulti)
                {
                    foreach (var devInfo in listDevInfo)
                    {
                        if (devInfo.bIsPIP)
                        {
                            listRegKeyPath.Add("HKEY_CURRENT_USER\\" + m_strDeviceProfilePath + devInfo.strDeviceDisplayName);
                        }

                        if (devInfo.bIsStreamToken)
                        {
                            listRegKeyPath.Add("HKEY_CURRENT_USER\\" + m_strDeviceProfilePath + devInfo.strDeviceDisplayName);
                        }
                    }
                }

                // The list order fixes the ProfileTmp_i.reg numbering that ExportMerge reads back.
                ExportBatch(listRegKeyPath);

                // cmd runs the batch hidden and waits, so every ProfileTmp_i.reg exists before
                // merging starts.
                Process p = new Process();
                p.StartInfo.FileName = @"cmd.exe";
                p.StartInfo.Arguments = @" /c ProfileTmp.bat";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.Verb = "runas";
                p.Start();
                p.WaitForExit();
                p.Dispose();

                // Count must equal the number of batch lines so each numbered file is merged.
                ExportMerge(strPath, listRegKeyPath.Count);

                // The batch is removed so the next ExportBatch does not append to old commands.
                if (File.Exists("ProfileTmp.bat"))
                {
                    File.Delete("ProfileTmp.bat");
                }

            }
            catch (Exception ex)
            {
                CAVerDebug.Log("error: " + ex);
                return false;
            }

            return true;
        }

        // PIP case
        private void ExportProfileWithPip(string strDisplayName)
        {
            // Exports two keys, the current device first and the PIP device second, into one file.
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = "Files (*.reg)|*.reg";

            bool? bDia = saveDialog.ShowDialog();
            if (!bDia.HasValue || !bDia.Value)
            {
                // user close dialog
                return;
            }

            try
            {
                // generate tmp reg file
                string strPath = saveDialog.FileName;
                // current mep and PIP
                List<string> listRegKeyPath = new List<string>();
                // Names have backslashes stripped to match the registry key names.
                listRegKeyPath.Add("HKEY_CURRENT_USER\\" + m_strDeviceProfilePath + CRecMain.Singleton.DeviceManager.CurDevDisplayName.Replace("\\", ""));
                listRegKeyPath.Add("HKEY_CURRENT_USER\\" + m_strDeviceProfilePath + CRecMain.Singleton.DeviceManager.PipDevDisplayName.Replace("\\", ""));

                // Index 0 is the current device, so its file keeps its header line when merged.
                ExportBatch(listRegKeyPath);

                Process p = new Process();
                p.StartInfo.FileName = @"cmd.exe";
                p.StartInfo.Arguments = @" /c ProfileTmp.bat";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.Verb = "runas";
                p.Start();
                p.WaitForExit();
                p.Dispose();

                // Two files, ProfileTmp_0.reg and ProfileTmp_1.reg, are merged.
                ExportMerge(strPath, listRegKeyPath.Count);

                if (File.Exists("ProfileTmp.bat"))
                {
                    File.Delete("ProfileTmp.bat");
                }

            }
            catch (Exception ex)
            {
                CAVerDebug.Log("error: " + ex);
            }
        }

        /// <summary>
        /// Generate tmp reg file for export function
        /// </summary>
        /// <param name="listKeyPath"></param>
        void ExportBatch(List<string> listKeyPath)
        {
            // A null list writes nothing; an empty list also writes nothing, and the caller then
            // runs whatever ProfileTmp.bat holds.
            if (listKeyPath == null)
            {
                return;
            }

            try
            {
                for (int i = 0; i < listKeyPath.Count; i++)
                {
                    // Each key i is exported to ProfileTmp_i.reg; /y overwrites any existing file
                    // without asking.
                    string strCommnd = $"reg export \"{listKeyPath[i]}\" \"ProfileTmp_{i}.reg\" /y \r\n";
                    // Appends, so lines already in ProfileTmp.bat remain and are run too.
                    File.AppendAllText("ProfileTmp.bat", strCommnd);
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("error: " + ex);
            }
        }

        /// <summary>
        /// Merges all numbered files from index 0.
        /// </summary>
        void ExportMerge(string strExportPath, int nCount)
        {
            ExportMerge(strExportPath, 0, nCount);
        }

        /// <summary>
        /// Rebuilds strExportPath from ProfileTmp_i.reg for i in [nStartIdx, nCount), deleting each
        /// temporary file after it is appended. Missing files are skipped without notice.
        /// </summary>
        void ExportMerge(string strExportPath, int nStartIdx, int nCount)
        {
            // An empty range returns before the target is deleted, so an existing export file
            // remains.
            if (nStartIdx >= nCount)
            {
                return;
            }

            try
            {
                // Deleted first because the loop only appends.
                if (File.Exists(strExportPath))
                {
                    File.Delete(strExportPath);
                }

                for (int i = nStartIdx; i < nCount; i++)
                {
                    string strFilePath = $"ProfileTmp_{i}.reg";
                    if (File.Exists(strFilePath))
                    {
                        var lines = File.ReadAllLines(strFilePath);
                        // Every file after index 0 loses its first line, the header each reg
                        // export writes, so the merged file has one header; e.g. with 3 files,
                        // only ProfileTmp_0.reg keeps it.
                        if (i != 0)
                        {
                            lines = lines.Skip(1).ToArray();
                        }
                        // UTF-16 (Encoding.Unicode), matching the encoding RewriteRegFile writes.
                        File.AppendAllLines(strExportPath, lines, Encoding.Unicode);
                        File.Delete(strFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("error: " + ex);
            }
        }

        /// <summary>
        /// Returns the last path segment of each line containing '[', with trailing ']' removed and
        /// Record/Stream segments left out. For "[HKEY_CURRENT_USER\...\Cam\Record\Indoor]" it
        /// gives "Indoor"; the first entry is the device name when the file starts with the device
        /// key.
        /// </summary>
        private List<string> GetDeviceNameAndSubkey(string strFilePath)
        {
            List<string> listData = new List<string>();
            List<string> listRawData = new List<string>();
            using (StreamReader sr = File.OpenText(strFilePath))
            {
                // get all device name and subkey
                string s = "";
                while ((s = sr.ReadLine()) != null)
                {
                    // Any line with '[' counts, not only lines that start a key.
                    if (s.Contains('['))
                    {
                        listData.Add(s);
                    }
                }
            }
            char[] charTrim = { ']' };
            string[] strFolder;
            //Subkey not contains "Device Name" string
            foreach (string value in listData)
            {
                strFolder = value.Split('\\');
                // Case-insensitive comparison (ignoreCase true) against the two container names.
                if (string.Compare(strFolder[strFolder.Length - 1].TrimEnd(charTrim), "Record", true) != 0
                    && string.Compare(strFolder[strFolder.Length - 1].TrimEnd(charTrim), "Stream", true) != 0)
                {
                    listRawData.Add(strFolder[strFolder.Length - 1].TrimEnd(charTrim));
                }
            }
            // Keeps file order and duplicates.
            return listRawData;
        }

        /// <summary>
        /// Finds which names in the list already exist under the device's Record or Stream key;
        /// when some do, the list is replaced by those registry names and true is returned. Only
        /// runs when the data-log radio button is checked; otherwise subKey stays null for both
        /// checks and the result is false. _listData[0] is the device name.
        /// </summary>
        private bool CheckRepeat(ref List<string> _listData)
        {
            bool bRepeat = false;
            RegistryKey subKey;
            // CreateSubKey creates the Record key if it is missing.
            if (rbtnDataLog.IsChecked == true)
            {
                subKey = Registry.CurrentUser.CreateSubKey(m_strDeviceProfilePath + "\\" + _listData[0] + "\\Record");
            }
            else
            {
                subKey = null;
            }
            List<string> listRepeat = new List<string>();
            // e.g. list ["Cam", "Indoor", "Outdoor"] with Record holding "Indoor" and "Default
            // Profile" gives repeats ["Indoor"].
            if (subKey != null)
            {
                // registry folder
                foreach (string ctrlParam in subKey.GetSubKeyNames())
                {
                    // each device(current)'s folder
                    foreach (string str in _listData)
                    {
                        int m = string.Compare(ctrlParam, str, true);
                        if (m == 0)
                        {
                            // "Default Profile" never counts as a clash under Record.
                            if (0 != string.Compare(str, "Default Profile", true))
                            {
                                listRepeat.Add(ctrlParam);
                                bRepeat = true;
                            }
                        }
                    }
                }
            }
            // If the radio is unchecked, subKey still holds null from above, so the Stream check
            // is skipped too.
            if (rbtnDataLog.IsChecked == true)
            {
                subKey = Registry.CurrentUser.CreateSubKey(m_strDeviceProfilePath + "\\" + _listData[0] + "\\Stream");
            }
            if (subKey != null)
            {
                // registry folder
                foreach (string ctrlParam in subKey.GetSubKeyNames())
                {
                    // each device(current)'s folder
                    foreach (string str in _listData)
                    {
                        int m = string.Compare(ctrlParam, str, true);
                        if (m == 0)
                        {
                            listRepeat.Add(ctrlParam);
                            bRepeat = true;
                        }
                    }
                }
            }
            // The list is left untouched when there are no clashes, since callers then import the
            // file unchanged.
            if (bRepeat)
            {
                _listData.Clear();
                foreach (string rptString in listRepeat)
                {
                    _listData.Add(rptString);
                }
            }
            return bRepeat;
        }
        /// <summary>
        /// Finds bracketed lines whose last segment is in _listData and replaces each line with its
        /// renamed form from GetReplaceLine.
        /// </summary>
        private void RewriteRegFile(string strFilePath, ref List<string> _listData)
        {
            List<string> listOldStr = new List<string>();
            List<string> listNewStr = new List<string>();
            using (StreamReader sr = File.OpenText(strFilePath))
            {
                string s = "";
                // get all device name and subkey
                while ((s = sr.ReadLine()) != null)
                {
                    if (s.Contains('['))
                    {
                        // Whole lines including ']' are matched, so child key lines, which
                        // continue with '\' after the name, are not renamed by this step.
                        bool bNeed = NeedToBeReplaced(s, ref _listData);
                        if (bNeed)
                        {
                            listOldStr.Add(s);
                            listNewStr.Add(GetReplaceLine(s));
                        }
                    }
                }
            }
            // Each pair re-reads and re-writes the file; WriteAllText without an encoding writes
            // UTF-8.
            for (int i = 0; i < listOldStr.Count; i++)
            {
                string fileContents = System.IO.File.ReadAllText(strFilePath);
                fileContents = fileContents.Replace(listOldStr[i], listNewStr[i]);
                System.IO.File.WriteAllText(strFilePath, fileContents);
            }
        }

        /// <summary>
        /// True when the line's last segment, minus trailing ']', equals any list entry, ignoring
        /// case.
        /// </summary>
        private bool NeedToBeReplaced(string strLine, ref List<string> _listData)
        {
            bool bNeed = false;
            char[] charTrim = { ']' };
            string[] strFolder = strLine.Split('\\');
            string cString = strFolder[strFolder.Length - 1].TrimEnd(charTrim);
            foreach (string str in _listData)
            {
                int m = string.Compare(str, cString, true);
                if (m == 0)
                {
                    bNeed = true;
                }
            }
            return bNeed;
        }

        /// <summary>
        /// Builds a bracketed key line whose last segment gets a raised "(n)" suffix, then raises n
        /// until no such key exists in HKEY_CURRENT_USER.
        /// </summary>
        private string GetReplaceLine(string strLine)
        {
            string strNewLine = "";
            int strNumber = 1;
            char charAppend = ']';
            char[] charTrim = { ']', ')' };
            string[] strFolder = strLine.Split('\\');
            // Trimming both ']' and ')' turns "Indoor(2)]" into "Indoor(2".
            string cString = strFolder[strFolder.Length - 1].TrimEnd(charTrim);//Device name
            // One segment means there was no '(' in the name.
            string[] strWordSegment = cString.Split('(');
            if (1 != strWordSegment.Length)
            {
                // e.g. "Indoor(2" gives "2", which parses and becomes 3, so the line ends
                // "...\Indoor(3)]".
                bool isSuccess = int.TryParse(strWordSegment[strWordSegment.Length - 1], out strNumber);
                if (isSuccess)
                {
                    strNumber++;

                    for (int i = 0; i < strFolder.Length - 1; i++)
                    {
                        strNewLine = strNewLine + strFolder[i] + '\\';
                    }
                    strNewLine = strNewLine + strWordSegment[0];
                    for (int i = 1; i < strWordSegment.Length - 1; i++)
                    {
                        strNewLine = strNewLine + "(" + strWordSegment[i];
                    }
                    // Segments between the first and last '(' are put back, so only the final
                    // number changes.
                    strNewLine = strNewLine + "(" + strNumber + ")]";
                }
                else
                {
                    // A non-numeric suffix stays and "(1)" is appended, e.g. "My (test)" becomes
                    // "My (test)(1)".
                    strNumber = 1;
                    for (int i = 0; i < strFolder.Length - 1; i++)
                    {
                        strNewLine = strNewLine + strFolder[i] + '\\';
                    }
                    strNewLine = strNewLine + strFolder[strFolder.Length - 1].TrimEnd(charAppend) + "(" + strNumber + ")]";
                }
            }
            else
            {
                for (int i = 0; i < strFolder.Length - 1; i++)
                {
                    strNewLine = strNewLine + strFolder[i] + '\\';
                }
                // A plain name gets "(1)", e.g. "Indoor" becomes "Indoor(1)".
                strNewLine = strNewLine + strFolder[strFolder.Length - 1].TrimEnd(charTrim) + "(" + strNumber + ")]";
            }
            // e.g. if Indoor(1) already exists, the result moves on to Indoor(2).
            while (RegKeyLineExists(strNewLine))
            {
                strNumber++;
                strNewLine = strNewLine.Substring(0, strNewLine.LastIndexOf('(')) + "(" + strNumber + ")]";
            }
            return strNewLine;
        }

        /// <summary>
        /// Checks whether the key in a bracketed .reg line exists under HKEY_CURRENT_USER; other
        /// hives always give false.
        /// </summary>
        private bool RegKeyLineExists(string strKeyLine)
        {
            // e.g. "[HKEY_CURRENT_USER\A\B]" becomes "HKEY_CURRENT_USER\A\B".
            string strKey = strKeyLine.Trim().TrimStart('[').TrimEnd(']');
            string strPrefix = @"HKEY_CURRENT_USER\";
            if (!strKey.StartsWith(strPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // OpenSubKey returns null for a missing key, which gives false.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(strKey.Substring(strPrefix.Length)))
            {
                return key != null;
            }
        }

        /// <summary>
        /// Copies the profile list of the given ProfileInfoViewModel into the settings page's
        /// record-profile combobox and sets its button state. The argument must be a
        /// ProfileInfoViewModel; anything else makes the cast null and throws.
        /// </summary>
        private void RefreshRecordProfile(Object objDeviceInfo)
        {
            // Cleared first so entries from the previously selected device do not stay.
            CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Clear();
            foreach (var item in (objDeviceInfo as ProfileInfoViewModel).obcComboBoxProfile)
            {
                CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Add(item);
            }
            // With no profiles the button is disabled and the selected record profile is left
            // unchanged.
            if (CRecMain.Singleton.vmSettingPage.obcComboboxRecProfile.Count != 0)
            {
                string strContent = (objDeviceInfo as ProfileInfoViewModel).cbbxProfile.Content.ToString();
                // The button is disabled while "Default Profile" (any case) is selected.
                if (0 == string.Compare("Default Profile", strContent, true))
                {
                    CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
                }
                else
                {
                    CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = true;
                }
                // The selection object itself is shared, not a copy of its content.
                CRecMain.Singleton.vmSettingPage.cbbxRecProfile = (objDeviceInfo as ProfileInfoViewModel).cbbxProfile;
            }
            else
            {
                CRecMain.Singleton.vmSettingPage.bRecProfileBtnIsEnable = false;
            }
        }
    }
}
