/*
 * Moves and deletes registry keys for an installer. CopyCdnSetting and CopyAllSetting choose a
 * source and a destination key name under one CurrentUser subkey and pass them to RenameSubKey.
 * RenameSubKey copies the whole tree through CopyKey and RecurseCopyKey, then deletes the source,
 * so a call with true followed by a call with false moves settings aside and then back.
 * TryToDeleteRegAfterUninstall clears LocalMachine installer entries by display name, by a fixed
 * value name and by fixed paths, optionally removes the per-user settings keys, and then runs a
 * helper executable that sits beside the assembly. Every public method catches its exceptions and
 * reports failure as false or not at all.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace RECentral4_Installer.TOOL
{
    public static class RegistryTool
    {
        /// <summary>
        /// Swaps the stream settings key with its tmp twin: true moves the live key to tmp and
        /// false moves tmp back. Returns false when the parent key is missing or when the move
        /// throws, for example when the source key does not exist.
        /// </summary>
        public static bool CopyCdnSetting(bool bIsCopyToTemp)
        {
            try
            {
                //Step 1:
                RegistryKey rootkey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\", true);
                if (rootkey == null)
                {
                    return false;
                }

                string strKeySource = "RECentralStreamtmp";
                string strKeyDestination = "RECentralStream";

                if (bIsCopyToTemp)
                {
                    strKeySource = "RECentralStream";
                    strKeyDestination = "RECentralStreamtmp";
                }
                else
                {
                    strKeySource = "RECentralStreamtmp";
                    strKeyDestination = "RECentralStream";
                }

                //Step 2:
                RenameSubKey(rootkey, strKeySource, strKeyDestination);
                return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Does the same move as CopyCdnSetting, but for the settings key of the version chosen by
        /// nCurrentVersion. Version 2 uses a differently shaped live name from versions 3 and 4,
        /// while its tmp name follows the same pattern. Any other version skips every case and
        /// keeps the version 4 restore names set above. For example, nCurrentVersion 5 with true
        /// still moves the version 4 tmp key back to the live version 4 key.
        /// </summary>
        public static bool CopyAllSetting(bool bIsCopyToTemp, int nCurrentVersion = 4)
        {
            try
            {
                //Step 1:
                RegistryKey rootkey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\", true);
                if (rootkey == null)
                {
                    return false;
                }

                string strKeySource = "RECentral " + 4 + "tmp";
                string strKeyDestination = "RECentral " + 4;

                switch (nCurrentVersion)
                {
                    case 4:
                        if (bIsCopyToTemp)
                        {
                            strKeySource = "RECentral 4";
                            strKeyDestination = "RECentral " + 4 + "tmp";
                        }
                        else
                        {
                            strKeySource = "RECentral " + 4 + "tmp";
                            strKeyDestination = "RECentral 4";
                        }
                        break;
                    case 3:
                        if (bIsCopyToTemp)
                        {
                            strKeySource = "RECentral 3";
                            strKeyDestination = "RECentral " + 3 + "tmp";
                        }
                        else
                        {
                            strKeyDestination = "RECentral 3";
                            strKeySource = "RECentral " + 3 + "tmp";
                        }
                        break;

                    case 2:
                        if (bIsCopyToTemp)
                        {
                            strKeySource = "RECentralV2";
                            strKeyDestination = "RECentral " + 2 + "tmp";
                        }
                        else
                        {
                            strKeySource = "RECentral " + 2 + "tmp";
                            strKeyDestination = "RECentralV2";
                        }
                        break;
                }

                //Step 2:
                RenameSubKey(rootkey, strKeySource, strKeyDestination);
                return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// The source tree is deleted only after CopyKey returns, because any exception during the
        /// copy leaves before the delete. When the method returns at all it returns true; failures
        /// surface only as exceptions to the caller.
        /// </summary>
        private static bool RenameSubKey(RegistryKey parentKey,
                                       string subKeyName, string newSubKeyName)
        {
            CopyKey(parentKey, subKeyName, newSubKeyName);
            parentKey.DeleteSubKeyTree(subKeyName);
            return true;
        }


        private static bool CopyKey(RegistryKey parentKey, string keyNameToCopy, string newKeyName)
        {
            // The destination is created, or opened if it already exists, before the source is
            // opened, so it exists even if the copy then fails. When the source is missing,
            // OpenSubKey yields null and RecurseCopyKey throws on it.
            RegistryKey destinationKey = parentKey.CreateSubKey(newKeyName);
            RegistryKey sourceKey = parentKey.OpenSubKey(keyNameToCopy);

            RecurseCopyKey(sourceKey, destinationKey);
            return true;
        }

        /// <summary>
        /// Copies depth first: each value is written with its original kind, so binary or
        /// expandable string values keep their type, then each subkey is created on the destination
        /// and filled recursively. Destination values with the same name are overwritten; extra
        /// destination values are left in place.
        /// </summary>
        private static void RecurseCopyKey(RegistryKey sourceKey, RegistryKey destinationKey)
        {
            foreach (string valueName in sourceKey.GetValueNames())
            {
                object objValue = sourceKey.GetValue(valueName);
                RegistryValueKind valKind = sourceKey.GetValueKind(valueName);
                destinationKey.SetValue(valueName, objValue, valKind);
            }

            foreach (string sourceSubKeyName in sourceKey.GetSubKeyNames())
            {
                RegistryKey sourceSubKey = sourceKey.OpenSubKey(sourceSubKeyName);
                RegistryKey destSubKey = destinationKey.CreateSubKey(sourceSubKeyName);
                RecurseCopyKey(sourceSubKey, destSubKey);
            }
        }

        /// <summary>
        /// A missing key or a lack of permission makes DeleteSubKeyTree throw, and that turns into
        /// false here.
        /// </summary>
        public static bool DeleteLocalMachineSubKeyTree(string strPath)
        {
            try
            {
                Registry.LocalMachine.DeleteSubKeyTree(strPath);
                return true;
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// The CurrentUser counterpart of DeleteLocalMachineSubKeyTree, returning false on any
        /// exception in the same way.
        /// </summary>
        public static bool DeleteLocalCurrentUserSubKeyTree(string strPath)
        {
            try
            {
                Registry.CurrentUser.DeleteSubKeyTree(strPath);
                return true;
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Deletes every direct child of a LocalMachine path that holds a value with the fixed name
        /// checked below, whatever that value's data is. Only one level is searched, and a missing
        /// path skips the scan.
        /// </summary>
        private static void FindRECentral4KeyAndDelete(string strPath)
        {
            try
            {
                RegistryKey RegKeyreSource = Registry.LocalMachine.OpenSubKey(strPath);

                if (RegKeyreSource != null)
                {
                    var subKeyNames = RegKeyreSource.GetSubKeyNames();
                    for (int i = 0; i < subKeyNames.Length; i++)
                    {
                        // Each child is reopened read-only by its full path from LocalMachine. The
                        // delete goes through the path again rather than through this handle.
                        RegistryKey subKey = Registry.LocalMachine.OpenSubKey(strPath + @"\" + subKeyNames[i]);
                        if (subKey != null)
                        {
                            var valueKeyNames = subKey.GetValueNames();
                            if (valueKeyNames.Contains("E9AE8F4D3D083B645A9DD762D4132979"))
                            {
                                subKey = null;
                                DeleteLocalMachineSubKeyTree(strPath + @"\" + subKeyNames[i]);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Deletes a child when its DisplayName string contains either of the two texts below. An
        /// absent or non-string DisplayName becomes null through the as cast and is skipped. If
        /// both texts match, the second delete finds the key already gone and that failure is
        /// absorbed as false.
        /// </summary>
        private static void FindRECentral4DisPlayNameAndDelete(string strPath)
        {
            try
            {
                RegistryKey RegKeyreSource = Registry.LocalMachine.OpenSubKey(strPath);

                if (RegKeyreSource != null)
                {
                    var subKeyNames = RegKeyreSource.GetSubKeyNames();
                    for (int i = 0; i < subKeyNames.Length; i++)
                    {
                        RegistryKey subKey = Registry.LocalMachine.OpenSubKey(strPath + @"\" + subKeyNames[i]);
                        if (subKey != null)
                        {
                            string strRegKeyreSource = subKey.GetValue("DisplayName") as string;
                            if (!string.IsNullOrEmpty(strRegKeyreSource) && strRegKeyreSource.Contains("DorteRo RECentral 4"))
                            {
                                subKey = null;
                                DeleteLocalMachineSubKeyTree(strPath + @"\" + subKeyNames[i]);
                            }
                            if (!string.IsNullOrEmpty(strRegKeyreSource) && strRegKeyreSource.Contains("DorteRo RECentral 3"))
                            {
                                subKey = null;
                                DeleteLocalMachineSubKeyTree(strPath + @"\" + subKeyNames[i]);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Each delete catches its own failure, so a missing version 3 key does not stop the
        /// version 4 delete.
        /// </summary>
        private static void DeleteSoftwareInfo()
        {
            try
            {
                DeleteLocalCurrentUserSubKeyTree(@"SOFTWARE\DorteRo\RECentral 3");
                DeleteLocalCurrentUserSubKeyTree(@"SOFTWARE\DorteRo\RECentral 4");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Runs in this order: display name scans first, then fixed paths under both the 64-bit and
        /// WOW6432Node views, then value name scans of the upgrade code and component lists. Every
        /// step catches its own errors, so one missing key does not stop the rest.
        /// </summary>
        public static void TryToDeleteRegAfterUninstall()
        {
            try
            {
                FindRECentral4DisPlayNameAndDelete(@"SOFTWARE\Classes\Installer\Dependencies");
                FindRECentral4DisPlayNameAndDelete(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
                FindRECentral4DisPlayNameAndDelete(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall");
                DeleteLocalMachineSubKeyTree(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{D4F8EA9E-80D3-46B3-A5D9-7D264D319297}");
                DeleteLocalMachineSubKeyTree(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{D4F8EA9E-80D3-46B3-A5D9-7D264D319297}");
                DeleteLocalMachineSubKeyTree(@"SOFTWARE\Classes\Installer\Dependencies\{D4F8EA9E-80D3-46B3-A5D9-7D264D319297}");
                DeleteLocalMachineSubKeyTree(@"SOFTWARE\Classes\Installer\Features\E9AE8F4D3D083B645A9DD762D4132979");
                DeleteLocalMachineSubKeyTree(@"SOFTWARE\Classes\Installer\Products\E9AE8F4D3D083B645A9DD762D4132979");
                DeleteLocalMachineSubKeyTree(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\E9AE8F4D3D083B645A9DD762D4132979");
                FindRECentral4KeyAndDelete(@"SOFTWARE\Classes\Installer\UpgradeCodes");
                FindRECentral4KeyAndDelete(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes");
                FindRECentral4KeyAndDelete(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components");
                // The per-user settings keys are kept when this flag on the shared view model is
                // set.
                if (!Singleton.InstallViewModel.bUnInstallAPOnlyWithoutSetting)
                {
                    DeleteSoftwareInfo();
                }

                // The helper is looked up in the folder of the running assembly, not in the
                // current working directory.
                Assembly curAssem = Assembly.GetExecutingAssembly();
                FileInfo fileInfo = new FileInfo(curAssem.Location);

                Tool.Execute(fileInfo.DirectoryName + @"\UninstallFixTool.exe", "", true, 10000, true);
            }
            catch { }
        }
    }
}
