/*
 * Reads and writes color settings for one display device, which is identified by the name given at
 * construction. Live values, such as single color controls and the HDMI color range, go to the
 * device through the control-layer singleton's SetCommand and GetCommand. The HDMI range and a Mac
 * color flag are also kept per device in the registry manager's device-info store. Every method
 * first checks the stored name and returns early, doing nothing or giving a default, when it is
 * null or empty, so an instance built with an empty name has no effect.
 */
using Controllayer;
using RECentral.INTERFACE;
using RECentral.REGISTRY;
using InfoTracker;
using System;
using System.Collections.Generic;

namespace RECentral
{
    public class CColorSetting : IColorSetting
    {
        /// <summary>
        /// Key for both the control-layer commands and the registry entries; the constructor stores
        /// it as given, null included.
        /// </summary>
        private string m_strDisplayName = string.Empty;

        public CColorSetting(string strDisplayName)
        {
            m_strDisplayName = strDisplayName;
        }

        public void SetHDMI(int nIndex)
        {
            string strDeviceDisplayName = m_strDisplayName;
            if (string.IsNullOrEmpty(strDeviceDisplayName))
            {
                return;
            }

            // The command payload maps the device name to the requested range index, with one
            // entry per call.
            Dictionary<string, int> command = new Dictionary<string, int>();
            command.Add(m_strDisplayName, nIndex);

            CControllayer.Singleton.SetCommand(CTRL_CMD.DD_HDMI_COLOR_RANGE, command);

            // Index 2 is sent to the device but not saved, so the registry keeps the previous
            // value and a later GetHDMI returns that value, not 2.
            if (nIndex != 2)
            {
                CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(strDeviceDisplayName,
                                                                            REG_DEVICEINFO_ATTRIBUTE.HDMI_COLOR_RANGE,
                                                                            nIndex);
            }
        }

        /// <summary>
        /// nIndex is left as the caller passed it when the name is empty; otherwise it always
        /// receives a value, either from the registry or from a default.
        /// </summary>
        public void GetHDMI(ref int nIndex)
        {
            string strDeviceDisplayName = m_strDisplayName;
            if (string.IsNullOrEmpty(strDeviceDisplayName))
            {
                return;
            }

            Object strValue = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(strDeviceDisplayName,
                                                                        REG_DEVICEINFO_ATTRIBUTE.HDMI_COLOR_RANGE);
            if (strValue != null)
            {
                nIndex = Convert.ToInt32(strValue);
            }
            else
            {
                // With no stored value the default is 3 when the device reports
                // SUPPORT_HDMI_RGB_LIMIT and 0 otherwise; the default is then saved, so the next
                // call takes the registry branch.
                bool bIsSupportHDMI = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(m_strDisplayName, CDeviceFeatureParser.DeviceFeature.SUPPORT_HDMI_RGB_LIMIT);
                nIndex = bIsSupportHDMI ? 3 : 0;
                //config
                CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(strDeviceDisplayName,
                                                                                                            REG_DEVICEINFO_ATTRIBUTE.HDMI_COLOR_RANGE,
                                                                                                            nIndex);
            }
        }

        public void Set(VideoColorCtrl type, int nValue)
        {
            CAVerDebug.Log("Set color, type={0}, value={1}", type, nValue);

            string strDeviceDisplayName = m_strDisplayName;
            if (string.IsNullOrEmpty(strDeviceDisplayName))
            {
                return;
            }

            COLOR_CTRL_PARAM param = new COLOR_CTRL_PARAM();
            param.strDisplayName = strDeviceDisplayName;
            param.eVideoColorCtrl = type;
            param.objColorCtrl.lValue = nValue;

            CControllayer.Singleton.SetCommand(CTRL_CMD.SET_COLOR_SETTING, param);
        }

        /// <summary>
        /// Returns false without touching objCtrlValue when the name is empty or the control layer
        /// reports failure.
        /// </summary>
        public bool Get(VideoColorCtrl type, ref COLOR_CTRL objCtrlValue)
        {
            CAVerDebug.Log("Get color, type={0}", type);

            bool bSucceed = false;

            string strDeviceDisplayName = m_strDisplayName;
            if (string.IsNullOrEmpty(strDeviceDisplayName))
            {
                return bSucceed;
            }

            COLOR_CTRL_PARAM param = new COLOR_CTRL_PARAM();
            param.strDisplayName = strDeviceDisplayName;
            param.eVideoColorCtrl = type;
            // The parameter goes to GetCommand as an object by reference so that the control layer
            // can hand back a filled parameter; on success only its objColorCtrl part is copied
            // out.
            object objParam = param;
            bSucceed = CControllayer.Singleton.GetCommand(CTRL_CMD.GET_COLOR_SETTING, ref objParam);
            if (bSucceed)
            {
                objCtrlValue = ((COLOR_CTRL_PARAM)objParam).objColorCtrl;
            }
            return bSucceed;
        }

        /// <summary>
        /// Only stores the flag in the registry; no command is sent to the device here.
        /// </summary>
        public void SetMacEnable(bool bEnable)
        {
            string strDeviceDisplayName = m_strDisplayName;
            if (string.IsNullOrEmpty(strDeviceDisplayName))
            {
                return;
            }
            //save registry
            CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(  strDeviceDisplayName,
                                                                        REG_DEVICEINFO_ATTRIBUTE.MAC_COLOR_ENABLE,
                                                                        bEnable);
        }

        public bool GetMacEnable()
        {
            bool bReturnValue = false;

            string strDeviceDisplayName = m_strDisplayName;
            if (string.IsNullOrEmpty(strDeviceDisplayName))
            {
                return bReturnValue;
            }

            Object objMacColorEnable = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(strDeviceDisplayName,
                                                                        REG_DEVICEINFO_ATTRIBUTE.MAC_COLOR_ENABLE);
            // A missing registry entry reads as false.
            if (objMacColorEnable != null)
            {
                bReturnValue = Convert.ToBoolean(objMacColorEnable);
            }
            return bReturnValue;
        }

        public string GetDeviceDisplayName()
        {
            return m_strDisplayName;
        }
    }
}
