namespace RECentral
{
    /// <summary>
    /// These are the Win32 window message numbers and are compared against incoming messages, so
    /// each value must match the Windows constant exactly.
    /// </summary>
    public enum WM
    {
        WM_MOVE     = 0x0003,
        WM_SIZE = 0x0005,
        WM_ACTIVATE = 0x0006,
        WM_GETTEXT = 0x000D,
        WM_PAINT = 0x000F, // 這是當視窗發生變化時會發訊息
        WM_QUERYENDSESSION = 0x0011, // 關機消息
        WM_ERASEBKGND = 0x0014, // 繼承自 UserControl ,disable background erasing.
        WM_ENDSESSION = 0x0016, // 關機消息
        WM_WINDOWPOSCHANGING = 0x0046,
        WM_NCHITTEST = 0x0084,
        WM_NCPAINT = 0x0085, // 當程式視窗「非客戶端區」需要被更動時送出
        WM_NCACTIVATE = 0X0086,
        WM_KEYDOWN = 0x0100,
        WM_KEYUP = 0x0101,
        WM_INITDIALOG = 0x0110,
        WM_SYSCOMMAND = 0x0112,
        WM_CTLCOLOREDIT = 0x0133,
        WM_MOUSEMOVE = 0x0200,
        WM_LBUTTONDOWN = 0x0201,
        WM_LBUTTONUP = 0x0202,
        WM_LBUTTONDBLCLK = 0x0203,
        WM_RBUTTONDOWN = 0x0204,
        WM_RBUTTONUP = 0x0205,
        WM_RBUTTONDBLCLK = 0x0206,
        WM_SIZING = 0x0214,
        WM_MOVING = 0X0216,
        WM_POWERBROADCAST = 0x0218,
        WM_DEVICECHANGE = 0x0219,
        /// <summary>
        /// Sent once when a move or resize drag starts.
        /// </summary>
        WM_ENTERSIZEMOVE = 0x0231, //so WM_ENTERSIZEMOVE happens when the mouse goes down on the border so WM_ENTERSIZEMOVE happens when the mouse goes down on the border
        /// <summary>
        /// Application-defined messages are numbered WM_USER + n. Values below WM_USER belong to
        /// the system.
        /// </summary>
        WM_USER = 0x0400,
    };
}
