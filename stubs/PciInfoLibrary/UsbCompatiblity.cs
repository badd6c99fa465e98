// Stand-in for PciInfoLibrary, the maker's PCI/USB device-information library (not in this repository and not
// to be had). 003's CRecMain only keeps a USB compatibility-list parser and a list of its kind in two fields and
// calls nothing on them, so this holds the two types and no member.
namespace PciInfoLibrary
{
    public class UsbCompatiblity
    {
        public struct CompatiblityList
        {
        }
    }
}
