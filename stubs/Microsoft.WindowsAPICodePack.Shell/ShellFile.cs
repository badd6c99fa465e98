// Stand-in for Microsoft.WindowsAPICodePack.Shell (the Windows API Code Pack, not served by a registry and bound to
// the Windows shell). Only what DorteRo calls: ShellFile.FromFilePath(path).Properties.System.Media.Duration.Value,
// a media file's length in 100 ns units (null when the file has none). The length is read with TagLibSharp.
using System;
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellFile
    {
        readonly String m_strPath;

        private ShellFile(String strPath)
        {
            m_strPath = strPath;
        }

        public static ShellFile FromFilePath(String path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("Could not find file '" + path + "'.", path);

            return new ShellFile(Path.GetFullPath(path));
        }

        public ShellProperties Properties
        {
            get
            {
                return new ShellProperties(m_strPath);
            }
        }
    }

    public class ShellProperties
    {
        internal ShellProperties(String strPath)
        {
            System = new ShellPropertySystem(strPath);
        }

        public ShellPropertySystem System { get; private set; }
    }

    public class ShellPropertySystem
    {
        internal ShellPropertySystem(String strPath)
        {
            Media = new ShellPropertyMedia(strPath);
        }

        public ShellPropertyMedia Media { get; private set; }
    }

    public class ShellPropertyMedia
    {
        readonly String m_strPath;

        internal ShellPropertyMedia(String strPath)
        {
            m_strPath = strPath;
        }

        public ShellProperty<ulong?> Duration
        {
            get
            {
                using (TagLib.File file = TagLib.File.Create(m_strPath))
                {
                    ulong? nDuration = null;
                    if (file.Properties != null && file.Properties.Duration > TimeSpan.Zero)
                        nDuration = (ulong)file.Properties.Duration.Ticks;

                    return new ShellProperty<ulong?>(nDuration);
                }
            }
        }
    }

    public class ShellProperty<T>
    {
        internal ShellProperty(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
