using System.Windows;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

// Burn creates this class as the bundle's user interface (BootstrapperCore.config names this assembly)
[assembly: BootstrapperApplication(typeof(RECentral4_Installer.RECentral4BootstrapperApplication))]

// the skinned controls' default styles are in Themes/Generic.xaml of this assembly
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
