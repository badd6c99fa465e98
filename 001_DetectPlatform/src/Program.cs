/*
 * Gathers hardware capability results from a PlatformInfo object, prints each to the console and
 * stores it under a per-user registry key and its two subkeys. Main first creates the three key
 * paths, then reopens them writable, builds PlatformInfo and writes values in a fixed order: error
 * state, notebook flag, CPU name and point, one value per display card, three hardware-encode
 * flags, then memory size. Any exception jumps to the empty catch, so values written before the
 * failure stay in the registry and the later ones are skipped.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using PlatformAbility;

namespace DetectPlatform
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                //创建路径
                RegistryKey retkey = Registry.CurrentUser;
                // CreateSubKey opens the key if it already exists, so reruns reuse the same paths;
                // the parent is created before its two children.
                retkey.CreateSubKey(@"SOFTWARE\DorteRo\CollectInfo");
                retkey.CreateSubKey(@"SOFTWARE\DorteRo\CollectInfo\DisplayCardInfo");
                retkey.CreateSubKey(@"SOFTWARE\DorteRo\CollectInfo\HwEncodeSupport");

                //打开路径
                RegistryKey regRootKey = retkey.OpenSubKey(@"SOFTWARE\DorteRo\CollectInfo", true);
                RegistryKey regDisplyKey = retkey.OpenSubKey(@"SOFTWARE\DorteRo\CollectInfo\DisplayCardInfo", true);
                RegistryKey regHwKey = retkey.OpenSubKey(@"SOFTWARE\DorteRo\CollectInfo\HwEncodeSupport", true);

                //Collect Platform Ability
                PlatformInfo oPlatformInfo = new PlatformInfo();

                #region To Console
                Console.WriteLine("=================================== Error Occur?");
                Console.WriteLine(oPlatformInfo.bIsErrorOccur);
                regRootKey.SetValue("IsErrorOccur", oPlatformInfo.bIsErrorOccur, RegistryValueKind.DWord);

                Console.WriteLine(oPlatformInfo.strErrorMessage);
                regRootKey.SetValue("ErrorMessage", oPlatformInfo.strErrorMessage, RegistryValueKind.String);

                Console.WriteLine("=================================== Is Notebook?");
                Console.WriteLine(oPlatformInfo.bIsNotBook);
                regRootKey.SetValue("IsNotBook", oPlatformInfo.bIsNotBook, RegistryValueKind.DWord);

                Console.WriteLine("=================================== CPU Name? Cpu Point?");
                Console.WriteLine(oPlatformInfo.CpuName);
                regRootKey.SetValue("CPU Name", oPlatformInfo.CpuName, RegistryValueKind.String);

                Console.WriteLine(oPlatformInfo.CpuInfo.oResult.dCPUPoint);
                regRootKey.SetValue("CPUPoint", oPlatformInfo.CpuInfo.oResult.dCPUPoint, RegistryValueKind.DWord);


                Console.WriteLine("=================================== DisplayCard List Point.");
                foreach (var temp in oPlatformInfo.DisplayCardInfo.oResultList)
                {
                    Console.WriteLine(temp.strDisplayCardName + " (" + temp.dDisplayCardPoint + ")");

                    // The card name is the value name, so two cards with the same name keep only
                    // the last point, and values from cards seen in earlier runs are left in
                    // place.
                    regDisplyKey.SetValue(temp.strDisplayCardName, temp.dDisplayCardPoint, RegistryValueKind.DWord);
                }

                Console.WriteLine("=================================== HW encode ability.");
                Console.WriteLine("NVIDIA => " + oPlatformInfo.HwEncodeInfo.bIsNvidiaSupport);
                // The three encode flags go to the subkey, not to the root key.
                regHwKey.SetValue("NVIDIA", oPlatformInfo.HwEncodeInfo.bIsNvidiaSupport, RegistryValueKind.DWord);

                Console.WriteLine("AMD =>" + oPlatformInfo.HwEncodeInfo.bIsAmdSupport);
                regHwKey.SetValue("AMD", oPlatformInfo.HwEncodeInfo.bIsAmdSupport, RegistryValueKind.DWord);

                Console.WriteLine("QSV =>" + oPlatformInfo.HwEncodeInfo.bIsIntelSupport);
                regHwKey.SetValue("QSV", oPlatformInfo.HwEncodeInfo.bIsIntelSupport, RegistryValueKind.DWord);

                Console.WriteLine("=================================== Memory size?");
                Console.WriteLine(oPlatformInfo.MemorySize);
                // Memory size is written last, so an earlier exception leaves it unset.
                regRootKey.SetValue("MemorySize", oPlatformInfo.MemorySize, RegistryValueKind.DWord);

                Console.WriteLine("===================================");
                Console.WriteLine("End");
                #endregion
            }
            catch (Exception)
            {

            }
        }
    }
}
