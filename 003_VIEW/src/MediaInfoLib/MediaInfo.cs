using System;
using System.Runtime.InteropServices;

namespace MediaInfoLib
{
    // Binding of the native MediaInfo library (MediaInfo.dll, shipped beside the program), with the calls that
    // VideoEditorViewModel makes to read a file's streams.
    public class MediaInfo
    {
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfo_New();
        [DllImport("MediaInfo.dll")]
        private static extern void MediaInfo_Delete(IntPtr Handle);
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfo_Open(IntPtr Handle, [MarshalAs(UnmanagedType.LPWStr)] string FileName);
        [DllImport("MediaInfo.dll")]
        private static extern void MediaInfo_Close(IntPtr Handle);
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfo_Inform(IntPtr Handle, IntPtr Reserved);
        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfo_Option(IntPtr Handle, [MarshalAs(UnmanagedType.LPWStr)] string Option, [MarshalAs(UnmanagedType.LPWStr)] string Value);

        private IntPtr m_Handle;

        public MediaInfo()
        {
            m_Handle = MediaInfo_New();
        }

        ~MediaInfo()
        {
            MediaInfo_Delete(m_Handle);
        }

        public int Open(string strFileName)
        {
            return (int)MediaInfo_Open(m_Handle, strFileName);
        }

        public void Close()
        {
            MediaInfo_Close(m_Handle);
        }

        public string Inform()
        {
            return Marshal.PtrToStringUni(MediaInfo_Inform(m_Handle, IntPtr.Zero));
        }

        public string Option(string strOption, string strValue = "")
        {
            return Marshal.PtrToStringUni(MediaInfo_Option(m_Handle, strOption, strValue));
        }
    }
}
