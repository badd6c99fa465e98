namespace DesktopWindowCapture
{
    enum TernaryRasterOperations : uint
    {
        SRCCOPY = 0x00CC0020,
    }
}
