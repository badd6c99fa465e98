using System.Runtime.CompilerServices;

// DwcInfo is internal; the tests and the example take one frame of a window through its CaptureWindow.
[assembly: InternalsVisibleTo("Tests")]
[assembly: InternalsVisibleTo("DesktopWindowCaptureExample")]
