/*
 * Install and uninstall modes. UpdateUninstall is -1, so CompleteInstall is 0 and is the default
 * value.
 */
namespace RECentral4_Installer.VIEWMODEL
{
    public enum InstallModeState
    {
        UpdateUninstall = -1,
        CompleteInstall,
        CustomInstall,
        CompleteUninstall,
        CustomUninstall,
        ApOnlyUninstall
    }
}
