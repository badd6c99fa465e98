/*
 * Reads and writes per-webcam keying and filter settings in the current user's registry, with one
 * Webcam subkey for each device under the Device key. GetRegDeviceInfo and SaveRegDeviceInfo build
 * the same path from the display name with its backslashes removed, so a value saved for a name is
 * read back for that same name. Reads parse the stored string into a number and substitute a fixed
 * default when the value is missing. Writes convert every handled attribute to UInt32.
 */
using System;
using Microsoft.Win32;
using System.Security.Principal;

namespace RECentral.REGISTRY
{
    public class CRegistryWebcam
    {
        protected RegistryKey s_category = Registry.CurrentUser;
        /// <summary>
        /// Each device's settings are kept in a child of this key.
        /// </summary>
        protected string s_path = @"SOFTWARE\DorteRo\RECentral 3\Device";

        public CRegistryWebcam()
        {
            
        }

        /// <summary>
        /// For example "a\b\c" becomes "abc", so two names that differ only by backslashes share
        /// one key; null input throws NullReferenceException.
        /// </summary>
        private string SimplifyDisplayName(string _strDisplayName)
        {
            return _strDisplayName.Replace("\\", "");
        }

        /// <summary>
        /// The boxed result is unboxed with (T), which requires T to match the boxed type exactly:
        /// uint for every handled attribute except CK_TOLERANCE, which is boxed as int. Asking for
        /// int on a uint attribute throws InvalidCastException, and stored text that is not a
        /// non-negative whole number makes Convert throw FormatException or OverflowException.
        /// </summary>
        public T GetRegDeviceInfo<T>(string _strDisplayName, REG_WEBCAMINFO_ATTRIBUTE _eDevInfoAttribute)
        {
            string strKeyPath = String.Format(@"{0}\{1}\Webcam", s_path, SimplifyDisplayName(_strDisplayName));

            // Starts as default(T), so attributes without a fallback (a missing CK_TRANSPARENCY,
            // or any unhandled attribute) return 0 for a numeric T or null for a reference T.
            object objValue = default(T);

            // Fallbacks for missing values: CK_SMOOTH 15, CK_SPILL 60, CK_RGB 45376, CK_RGBOFFSET
            // 50, CK_TOLERANCE 30, SC_QUALITY and SC_SMOOTHLEVEL 3, FILTER_SMOOTH_LEVEL 4, and 0
            // for the rest except CK_TRANSPARENCY.
            switch (_eDevInfoAttribute)
            {
                case REG_WEBCAMINFO_ATTRIBUTE.KEYING_TYPE:
                    string strKeyingType = RegistryAdapter.Read<string>(s_category, strKeyPath, REG_WEBCAMINFO_ATTRIBUTE.KEYING_TYPE);
                    // A value that exists but is empty is not null, so it goes to Convert and
                    // throws FormatException instead of taking the fallback.
                    if (strKeyingType != null)
                    {
                        objValue = Convert.ToUInt32(strKeyingType);
                    }
                    else
                    {
                        objValue = Convert.ToUInt32(0);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.CK_TRANSPARENCY:
                    string strTransparency = RegistryAdapter.Read<string>(s_category, strKeyPath, REG_WEBCAMINFO_ATTRIBUTE.CK_TRANSPARENCY);
                    // Unlike the other cases, a missing transparency value has no fallback and
                    // leaves default(T) in place.
                    if (strTransparency != null)
                    {
                        objValue = Convert.ToUInt32(strTransparency);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.CK_SMOOTH:
                    string strSmooth = RegistryAdapter.Read<string>(s_category, strKeyPath, REG_WEBCAMINFO_ATTRIBUTE.CK_SMOOTH);
                    if (strSmooth != null)
                    {
                        objValue = Convert.ToUInt32(strSmooth);
                    }
                    else
                    {
                        objValue = Convert.ToUInt32(15);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.CK_SPILL:
                    string strSpill = RegistryAdapter.Read<string>(s_category, strKeyPath, REG_WEBCAMINFO_ATTRIBUTE.CK_SPILL);
                    if (strSpill != null)
                    {
                        objValue = Convert.ToUInt32(strSpill);
                    }
                    else
                    {
                        objValue = Convert.ToUInt32(60);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.CK_RGB:
                    string strRGB = RegistryAdapter.Read<string>(s_category, strKeyPath, REG_WEBCAMINFO_ATTRIBUTE.CK_RGB);
                    if (strRGB != null)
                    {
                        objValue = Convert.ToUInt32(strRGB);
                    }
                    else
                    {
                        objValue = Convert.ToUInt32(45376);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.CK_RGBOFFSET:
                    string strRGBOffset = RegistryAdapter.Read<string>(s_category, strKeyPath, REG_WEBCAMINFO_ATTRIBUTE.CK_RGBOFFSET);
                    if (strRGBOffset != null)
                    {
                        objValue = Convert.ToUInt32(strRGBOffset);
                    }
                    else
                    {
                        objValue = Convert.ToUInt32(50);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.CK_YUV:
                    string strYUV = RegistryAdapter.Read<string>(s_category, strKeyPath, REG_WEBCAMINFO_ATTRIBUTE.CK_YUV);
                    if (strYUV != null)
                    {
                        objValue = Convert.ToUInt32(strYUV);
                    }
                    else
                    {
                        objValue = Convert.ToUInt32(0);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.CK_OFFSET:
                    string strCkOffset = RegistryAdapter.Read<string>(s_category, strKeyPath, REG_WEBCAMINFO_ATTRIBUTE.CK_OFFSET);
                    if (strCkOffset != null)
                    {
                        objValue = Convert.ToUInt32(strCkOffset);
                    }
                    else
                    {
                        objValue = Convert.ToUInt32(0);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.CK_TOLERANCE:
                    string strCkTolerance = RegistryAdapter.Read<string>(s_category, strKeyPath, REG_WEBCAMINFO_ATTRIBUTE.CK_TOLERANCE);
                    if (strCkTolerance != null)
                    {
                        // The only case that is parsed and boxed as a signed int, so callers must
                        // read it with T set to int.
                        objValue = Convert.ToInt32(strCkTolerance);
                    }
                    else
                    {
                        objValue = Convert.ToInt32(30);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.SC_MODE:
                    string strSCMode = RegistryAdapter.Read<string>(s_category, strKeyPath, REG_WEBCAMINFO_ATTRIBUTE.SC_MODE);
                    if (strSCMode != null)
                    {
                        objValue = Convert.ToUInt32(strSCMode);
                    }
                    else
                    {
                        objValue = Convert.ToUInt32(0);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.SC_QUALITY:
                    string strSCQuality = RegistryAdapter.Read<string>(s_category, strKeyPath, REG_WEBCAMINFO_ATTRIBUTE.SC_QUALITY);
                    if (strSCQuality != null)
                    {
                        objValue = Convert.ToUInt32(strSCQuality);
                    }
                    else
                    {
                        objValue = Convert.ToUInt32(3);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.SC_SMOOTHLEVEL:
                    string strSCSmoothLevel = RegistryAdapter.Read<string>(s_category, strKeyPath, REG_WEBCAMINFO_ATTRIBUTE.SC_SMOOTHLEVEL);
                    if (strSCSmoothLevel != null)
                    {
                        objValue = Convert.ToUInt32(strSCSmoothLevel);
                    }
                    else
                    {
                        objValue = Convert.ToUInt32(3);
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.FILTER_SMOOTH_LEVEL:
                    string strSmoothLevel = RegistryAdapter.Read<string>(s_category, strKeyPath, REG_WEBCAMINFO_ATTRIBUTE.FILTER_SMOOTH_LEVEL);
                    if (strSmoothLevel != null)
                    {
                        objValue = Convert.ToUInt32(strSmoothLevel);
                    }
                    else
                    {
                        // Parses the literal "4", giving the same uint 4 as a numeric default.
                        objValue = Convert.ToUInt32("4");
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.FILTER_WHITEN_LEVEL:
                    string strSmoothWhitenLevel = RegistryAdapter.Read<string>(s_category, strKeyPath, REG_WEBCAMINFO_ATTRIBUTE.FILTER_WHITEN_LEVEL);
                    if (strSmoothWhitenLevel != null)
                    {
                        objValue = Convert.ToUInt32(strSmoothWhitenLevel);
                    }
                    else
                    {
                        objValue = Convert.ToUInt32("0");
                    }
                    break;
                case REG_WEBCAMINFO_ATTRIBUTE.FILTER_ENABLE:
                    string strSmoothEnable = RegistryAdapter.Read<string>(s_category, strKeyPath, REG_WEBCAMINFO_ATTRIBUTE.FILTER_ENABLE);
                    if (strSmoothEnable != null)
                    {
                        objValue = Convert.ToUInt32(strSmoothEnable);
                    }
                    else
                    {
                        objValue = Convert.ToUInt32("0");
                    }
                    break;
                default:
                    break;
            }

            return (T)objValue;
        }


        /// <summary>
        /// Only the fifteen listed attributes are written; any other attribute is ignored. Every
        /// value goes through Convert.ToUInt32, so CK_TOLERANCE is stored unsigned even though
        /// GetRegDeviceInfo returns it as int, and a negative value throws OverflowException before
        /// anything is written.
        /// </summary>
        public void SaveRegDeviceInfo(string _strDisplayName, REG_WEBCAMINFO_ATTRIBUTE _eDevInfoAttribute, object _objValue)
        {
            string strKeyPath = String.Format(@"{0}\{1}\Webcam", s_path, SimplifyDisplayName(_strDisplayName));

            switch (_eDevInfoAttribute)
            {
                case REG_WEBCAMINFO_ATTRIBUTE.KEYING_TYPE:
                case REG_WEBCAMINFO_ATTRIBUTE.CK_TRANSPARENCY: 
                case REG_WEBCAMINFO_ATTRIBUTE.CK_YUV:
                case REG_WEBCAMINFO_ATTRIBUTE.CK_OFFSET: 
                case REG_WEBCAMINFO_ATTRIBUTE.CK_TOLERANCE:
                case REG_WEBCAMINFO_ATTRIBUTE.SC_MODE:
                case REG_WEBCAMINFO_ATTRIBUTE.SC_QUALITY:
                case REG_WEBCAMINFO_ATTRIBUTE.SC_SMOOTHLEVEL:
                case REG_WEBCAMINFO_ATTRIBUTE.FILTER_SMOOTH_LEVEL:
                case REG_WEBCAMINFO_ATTRIBUTE.FILTER_WHITEN_LEVEL:
                case REG_WEBCAMINFO_ATTRIBUTE.FILTER_ENABLE:
                case REG_WEBCAMINFO_ATTRIBUTE.CK_RGB:
                case REG_WEBCAMINFO_ATTRIBUTE.CK_RGBOFFSET:
                case REG_WEBCAMINFO_ATTRIBUTE.CK_SMOOTH:
                case REG_WEBCAMINFO_ATTRIBUTE.CK_SPILL:
                    RegistryAdapter.Write(s_category, strKeyPath, _eDevInfoAttribute, Convert.ToUInt32(_objValue));
                   break;
                default:
                    break;
            }
        }

    }
}
