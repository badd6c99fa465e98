using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace Tests
{
    /// <summary>Gives a test its own empty emulated registry under Mono: MONO_REGISTRY_PATH moves only
    /// HKLM, and HKCU follows $HOME as the process saw it at its start, so both stores are pointed at a
    /// fresh temp folder here.</summary>
    internal static class TestRegistry
    {
        public static string Fresh()
        {
            string dir = Path.Combine(Path.GetTempPath(), "reg-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(dir, "machine"));
            Type handler = typeof(Microsoft.Win32.RegistryKey).Assembly.GetType("Microsoft.Win32.KeyHandler");
            if (handler == null)
                return dir; // not Mono
            const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
            lock (handler)
            {
                handler.GetField("user_store", flags).SetValue(null, Path.Combine(dir, "user"));
                handler.GetField("machine_store", flags).SetValue(null, Path.Combine(dir, "machine"));
                ((Hashtable)handler.GetField("key_to_handler", flags).GetValue(null)).Clear();
                ((Hashtable)handler.GetField("dir_to_handler", flags).GetValue(null)).Clear();
            }
            return dir;
        }
    }
}
