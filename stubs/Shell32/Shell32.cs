// Stand-in for Shell32, the COM interop assembly that Visual Studio generates from Windows' shell32.dll type
// library ("Microsoft Shell Controls And Automation"); it can't be generated here. It declares the three
// automation interfaces 003's file views call, bound late through IDispatch (the runtime looks each member up by
// name), and the Shell.Application class that `new Shell()` creates, so on Windows they reach the real shell.
using System.Runtime.InteropServices;

namespace Shell32
{
    [ComImport, Guid("D8F015C0-C278-11CE-A49E-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), CoClass(typeof(ShellClass))]
    public interface Shell
    {
        Folder NameSpace(object vDir);
    }

    // Shell.Application
    [ComImport, Guid("13709620-C279-11CE-A49E-444553540000"), ClassInterface(ClassInterfaceType.None)]
    public class ShellClass
    {
    }

    [ComImport, Guid("BBCBDE60-C3FF-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Folder
    {
        FolderItem ParseName(string bName);
        string GetDetailsOf(object vItem, int iColumn);
    }

    [ComImport, Guid("FAC32C80-CBE4-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface FolderItem
    {
    }
}
