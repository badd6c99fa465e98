// Stand-in for AVerFileManager, the maker's file-manager library (not in this repository and not to be had).
// 003 takes from it only the kind of file that the management page reads the uncategorized folder for; the file
// database itself is DorteRo's (006), whose status flags 003's media profile window reads.
namespace AVerFileManager
{
    public enum FILE_TYPE
    {
        FILE_UNCATEGORIZE = 0
    }
}
