/*
 * Watches a registry key and its whole subtree for value changes on a background thread, and calls
 * a callback each time a change is signalled. The constructor makes sure the subkey exists,
 * creates an auto-reset event, opens the key with notify rights and starts the thread.
 * WaitForChanges then loops: it re-arms an asynchronous change notification, blocks on the event
 * and invokes the callback. Dispose sets the shared isDisposed flag, stops the thread, signals and
 * closes the event and closes the key, so the loop exits by that flag or when re-arming fails.
 * SafeNativeMethods holds the Win32 imports and the constants passed to them.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using Microsoft.Win32;

namespace DorteRo.UTIL
{
    internal class RegistryMonitor : IDisposable
    {
        private Thread m_monitorThread;
        private IntPtr eventHandle = IntPtr.Zero;
        private IntPtr keyHandle = IntPtr.Zero;
        private bool isDisposed;
        /// <summary>
        /// Invoked on the monitor thread, not the caller's thread, once per signalled change; when
        /// null, changes are still waited for but nobody is told.
        /// </summary>
        protected NotifyRegChangeFunction m_notifyFunction;
        protected string m_subKey;

        public RegistryMonitor(RegistryKey rootCategory, string subKey, NotifyRegChangeFunction notifyFunction)
        {
            DorviTecDebug.Log("+, rootCategory={0}, subKey={1}", rootCategory, subKey);
            m_subKey = subKey;
            m_notifyFunction = notifyFunction;

            try
            {
                // Creating the key first lets RegOpenKeyEx below open a key that did not exist
                // yet; a failure here is only logged and left to the open below.
                RegistryKey createSubkeyResult = rootCategory.CreateSubKey(subKey);
                createSubkeyResult.Close();
            }
            catch (Exception ex)
            {
                DorviTecDebug.Log("error: " + ex);
            }

            // Auto-reset (manualReset false) and created unsignalled, so each wait consumes
            // exactly one notification.
            eventHandle = SafeNativeMethods.CreateEvent(IntPtr.Zero, false, false, null);
            // These root values match the HKEY_* constants in SafeNativeMethods: local machine by
            // default, current user or classes root when those roots are passed; any other root is
            // treated as local machine.
            long rootKeyValue = 2147483650L;
            if (rootCategory == Registry.CurrentUser)
                rootKeyValue = 2147483649L;
            else if (rootCategory == Registry.ClassesRoot)
                rootKeyValue = 2147483648L;
            // Access 16 is KEY_NOTIFY, the right RegNotifyChangeKeyValue needs; a nonzero status
            // throws, so the monitor thread is never started.
            if (SafeNativeMethods.RegOpenKeyEx(new IntPtr((int)rootKeyValue), subKey, 0, 16, out keyHandle) != 0)
                throw new InvalidOperationException(string.Format("Unable to open registry key {0}", subKey));
            m_monitorThread = new Thread(WaitForChanges);
            // A background thread, so a wait that is still blocked does not keep the process
            // alive.
            m_monitorThread.IsBackground = true;
            m_monitorThread.Start();
            DorviTecDebug.Log("-");
        }

        ~RegistryMonitor()
        {
            Dispose(false);
        }

        private void WaitForChanges(object thread)
        {
            DorviTecDebug.Log("Start to monitor registry");
            while (!isDisposed)
            {
                // Watches the subtree with filter 4 (REG_NOTIFY_CHANGE_LAST_SET, value writes),
                // asynchronously, so the call returns at once and the event is signalled later;
                // each registration fires once, hence re-arming on every pass.
                if (SafeNativeMethods.RegNotifyChangeKeyValue(keyHandle, true, 4, eventHandle, true) != 0)
                {
                    DorviTecDebug.Log("error: key is not exist");
                    break;
                }

                DorviTecDebug.Log("wait for key change");
                // Waits with no timeout (-1 is INFINITE); SetEvent in Dispose also wakes it, and
                // the flag check that follows then skips the callback.
                SafeNativeMethods.WaitForSingleObject(eventHandle, -1);
                if (isDisposed)
                    break;
                if (m_notifyFunction != null)
                    m_notifyFunction();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Set before the event is signalled so the woken loop sees it and exits without
            // calling the callback.
            isDisposed = true;
            try
            {
                m_monitorThread.Abort();
            }
            catch (Exception ex)
            {
                DorviTecDebug.Log(ex);
            }

            if (eventHandle != IntPtr.Zero)
            {
                SafeNativeMethods.SetEvent(eventHandle);
                SafeNativeMethods.CloseHandle(eventHandle);
                eventHandle = IntPtr.Zero;
            }

            if (keyHandle == IntPtr.Zero)
                return;
            SafeNativeMethods.RegCloseKey(keyHandle);
            keyHandle = IntPtr.Zero;
        }
    }

    internal class SafeNativeMethods
    {
        public const int INFINITE = -1;
        public const long HKEY_CLASSES_ROOT = 2147483648L;
        public const long HKEY_CURRENT_USER = 2147483649L;
        public const long HKEY_LOCAL_MACHINE = 2147483650L;
        public const long REG_NOTIFY_CHANGE_LAST_SET = 4L;
        public const int KEY_NOTIFY = 16;

        [DllImport("kernel32.dll", EntryPoint = "CreateEvent")]
        public static extern IntPtr CreateEvent(
          IntPtr eventAttributes,
          bool manualReset,
          bool initialState,
          string name);

        [DllImport("kernel32.dll", EntryPoint = "SetEvent")]
        public static extern bool SetEvent(IntPtr eventHandler);

        [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx")]
        public static extern int RegOpenKeyEx(
          IntPtr key,
          string subKey,
          int ulOptions,
          int rights,
          out IntPtr resultSubKey);

        [DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
        public static extern int RegCloseKey(IntPtr handle);

        [DllImport("advapi32.dll", EntryPoint = "RegNotifyChangeKeyValue")]
        public static extern int RegNotifyChangeKeyValue(
          IntPtr key,
          bool watchSubTree,
          int notifyFilter,
          IntPtr regEvent,
          bool async);

        [DllImport("kernel32.dll", EntryPoint = "WaitForSingleObject")]
        public static extern int WaitForSingleObject(IntPtr handle, int timeOut);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
        public static extern bool CloseHandle(IntPtr handle);
    }
}
