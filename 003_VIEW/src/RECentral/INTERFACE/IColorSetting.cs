using Controllayer;

namespace RECentral.INTERFACE
{
    /// <summary>
    /// Colour settings of one capture device, as the colour adjustment view model drives them.
    /// </summary>
    public interface IColorSetting
    {
        void SetHDMI(int nIndex);
        void GetHDMI(ref int nIndex);
        void Set(VideoColorCtrl type, int nValue);
        bool Get(VideoColorCtrl type, ref COLOR_CTRL objCtrlValue);
        void SetMacEnable(bool bEnable);
        bool GetMacEnable();
        string GetDeviceDisplayName();
    }
}
