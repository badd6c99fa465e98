using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace DesktopWindowCapture
{
    public class DesktopWindowCapture
    {
        public const int emptySizeWidth = 1920;
        public const int emptySizeHeight = 1080;
        /// <summary>
        /// 取得全部現在執行的guest
        /// </summary>
        public List<System.Diagnostics.Process> GetLegalProcesses()
        {
            var returnValue = new List<System.Diagnostics.Process>();
            try
            {
                var query = System.Diagnostics.Process.GetProcesses().Where(x => x != null && x.MainWindowHandle != null && x.MainWindowHandle != IntPtr.Zero
                                                            && !string.IsNullOrWhiteSpace(x.MainWindowTitle));
                if (query != null && query.Count() > 0)
                {
                    returnValue = query.ToList();
                }               
            }
            catch (Exception)
            {
            }

            return returnValue;
        }

        public delegate bool OnCallBackEventHandler(System.Diagnostics.Process process, string strMainTitle, IntPtr hBitmap, int nWindowWidth, int nWindowHeight, bool bIsStop);
        public OnCallBackEventHandler OnCallBackEvent { private get; set; }

        List<DwcInfo> ControlList = new List<DwcInfo>();

        public int FrameRate = 3000;

        public byte[] EmptyWindow = new byte[emptySizeWidth * emptySizeHeight * 4];
        public IntPtr EmptyWindowPoint = IntPtr.Zero;

        public DesktopWindowCapture()
        {
            EmptyWindowPoint = Marshal.AllocHGlobal(EmptyWindow.Length);
            Marshal.Copy(EmptyWindow, 0, EmptyWindowPoint, EmptyWindow.Length);
        }

        /// <summary>
        /// 開始程式
        /// </summary>
        public bool Start(string Title, string strFileName)
        {
            bool bRet = false;
            try
            {
                if (ControlList == null)
                {
                    ControlList = new List<DwcInfo>();
                }

                bool bIsExists = ControlList.Exists(x => x != null && x.strMainTitle.Equals(Title));
                DwcInfo currentThreadItem = null;
                if (bIsExists)
                {
                    currentThreadItem = ControlList.Where(x => x.strMainTitle.Equals(Title)).FirstOrDefault();
                    if (currentThreadItem.bIsStop == true) //原本Stop，現在要Start
                    {
                        currentThreadItem.strMainTitle = Title;
                        currentThreadItem.strFileName = strFileName;
                        currentThreadItem.bIsStop = false;
                        currentThreadItem.process.Exited += Process_Exited;
                        currentThreadItem.OnCallBackEvent = new DwcInfo.OnCallBackEventHandler(CallBack);
                        currentThreadItem.FrameRate = this.FrameRate;

                        if (currentThreadItem.threadWaitToFind != null)
                        {
                            currentThreadItem.bAllowWait = false;
                            currentThreadItem.threadWaitToFind.Abort();
                            currentThreadItem.threadWaitToFind = null;
                        }

                        currentThreadItem.bAllowWait = true;
                        currentThreadItem.threadWaitToFind = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart((object oThread) =>
                        {
                            try
                            {
                                while (currentThreadItem.bAllowWait)
                                {
                                    //取得全部程式
                                    var guestList = GetLegalProcesses();
                                    var foundGuestInfo = guestList.FirstOrDefault(x => !string.IsNullOrEmpty(x.MainWindowTitle) && x.MainWindowTitle.Equals(Title)); //找出名字相同
                                    if (foundGuestInfo != null && foundGuestInfo.MainWindowHandle != null && foundGuestInfo.MainWindowHandle != IntPtr.Zero)
                                    {
                                        currentThreadItem.process = foundGuestInfo;
                                        try
                                        {
                                            if ((!currentThreadItem.process.HasExited) && (currentThreadItem.process.ExitTime > DateTime.Now))
                                            {
                                                currentThreadItem.thread.Start();
                                                currentThreadItem.bAllowWait = false;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            currentThreadItem.thread.Start();
                                            currentThreadItem.bAllowWait = false;
                                        }
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrWhiteSpace(strFileName))
                                        {
                                            foundGuestInfo = guestList.FirstOrDefault(x => x != null && x.MainWindowHandle != null && x.MainWindowHandle != IntPtr.Zero && GetProcessPath(x.Id).Equals(strFileName));
                                            if (foundGuestInfo != null && foundGuestInfo.MainWindowHandle != null && foundGuestInfo.MainWindowHandle != IntPtr.Zero)
                                            {
                                                currentThreadItem.process = foundGuestInfo;
                                                currentThreadItem.process.Exited += new EventHandler(Process_Exited);

                                                try
                                                {
                                                    if ((!currentThreadItem.process.HasExited) && (currentThreadItem.process.ExitTime > DateTime.Now))
                                                    {
                                                        currentThreadItem.thread.Start();
                                                        currentThreadItem.bAllowWait = false;
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    currentThreadItem.thread.Start();
                                                    currentThreadItem.bAllowWait = false;
                                                }
                                            }
                                        }
                                    }

                                    System.Threading.Thread.Sleep(300);
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }))
                        {
                            IsBackground = true
                        };

                        currentThreadItem.threadWaitToFind.Start();
                    }
                    else if ((currentThreadItem.thread != null) && (currentThreadItem.thread.IsAlive) && (currentThreadItem.bIsStop == false)) //本身就Start
                    {
                        currentThreadItem.FrameRate = this.FrameRate;
                        bRet = true;
                    }
                }
                else
                {
                    DwcInfo info = new DwcInfo();
                    info.strMainTitle = Title;
                    info.strFileName = strFileName;
                    info.bIsStop = false;
                    info.FrameRate = this.FrameRate;
                    info.OnCallBackEvent = new DwcInfo.OnCallBackEventHandler(CallBack);
                    ControlList.Add(info);

                    if (info.threadWaitToFind != null)
                    {
                        info.bAllowWait = false;
                        info.threadWaitToFind.Abort();
                        info.threadWaitToFind = null;
                    }

                    info.bAllowWait = true;
                    info.threadWaitToFind = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart((object oThread) =>
                    {
                        try
                        {
                            while (info.bAllowWait)
                            {
                                //取得全部程式
                                var guestList = GetLegalProcesses();
                                var foundGuestInfo = guestList.FirstOrDefault(x => !string.IsNullOrEmpty(x.MainWindowTitle) && x.MainWindowTitle.Equals(Title)); //找出名字相同
                                if (foundGuestInfo != null && foundGuestInfo.MainWindowHandle != null && foundGuestInfo.MainWindowHandle != IntPtr.Zero)
                                {
                                    info.process = foundGuestInfo;
                                    info.process.Exited += new EventHandler(Process_Exited);

                                    try
                                    {
                                        if ((!info.process.HasExited) && (info.process.ExitTime > DateTime.Now))
                                        {
                                            info.thread.Start();
                                            info.bAllowWait = false;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        info.thread.Start();
                                        info.bAllowWait = false;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(strFileName))
                                    {
                                        foundGuestInfo = guestList.FirstOrDefault(x => x != null && x.MainWindowHandle != null && x.MainWindowHandle != IntPtr.Zero && GetProcessPath(x.Id).Equals(strFileName));
                                        if (foundGuestInfo != null && foundGuestInfo.MainWindowHandle != null && foundGuestInfo.MainWindowHandle != IntPtr.Zero)
                                        {
                                            info.process = foundGuestInfo;
                                            info.process.Exited += new EventHandler(Process_Exited);

                                            try
                                            {
                                                if ((!info.process.HasExited) && (info.process.ExitTime > DateTime.Now))
                                                {
                                                    info.thread.Start();
                                                    info.bAllowWait = false;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                info.thread.Start();
                                                info.bAllowWait = false;
                                            }
                                        }
                                    }
                                }

                                System.Threading.Thread.Sleep(300);
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }))
                    {
                        IsBackground = true
                    };

                    info.threadWaitToFind.Start();
                }

                bRet = true;
            }
            catch (Exception ex)
            {
            }

            return bRet;
        }

        private string GetProcessPath(int nId)
        {
            string strRet = "";

            try
            {
                using (var searcher = new System.Management.ManagementObjectSearcher("SELECT ProcessId, ExecutablePath, CommandLine FROM Win32_Process"))
                using (var results = searcher.Get())
                {
                    var query = from p in System.Diagnostics.Process.GetProcesses()
                                 join mo in results.Cast<System.Management.ManagementObject>()
                                 on p.Id equals (int)(uint)mo["ProcessId"]
                                 select new

                                 {
                                     Process = p,
                                     Path = (string)mo["ExecutablePath"],
                                     CommandLine = (string)mo["CommandLine"],
                                 };

                    var foundItem = query.FirstOrDefault(x => x.Process != null && x.Process.Id == nId);
                    if ((foundItem != null) && (!string.IsNullOrWhiteSpace(foundItem.Path)))
                    {
                        strRet = foundItem.Path;
                    }
                }
            }
            catch
            {
            }
            return strRet;
        }

        private bool CallBack(System.Diagnostics.Process process, string strMainTitle, IntPtr hBitmap, int nWindowWidth, int nWindowHeight, bool bIsExit)
        {
            var nRet = false;
            try
            {
                OnCallBackEvent(process, strMainTitle, hBitmap, nWindowWidth, nWindowHeight, bIsExit);
                nRet = true;
            }
            catch
            {

            }
            return nRet;
        }

        public bool Stop(string strMainTitleName, int nCount)
        {
            var bRet = false;
            try
            {
                var info = ControlList.Where(x => x.strMainTitle.Equals(strMainTitleName)).FirstOrDefault();
                if (info != null)
                {
                    if (nCount <= 1)
                    {
                        info.bIsStop = true;
                    }
                    else
                    {
                        info.bSleepWhileSleep = true;
                    }

                    try
                    {
                        OnCallBackEvent(info.process, info.strMainTitle, EmptyWindowPoint, emptySizeWidth, emptySizeHeight, true);
                    }
                    catch
                    {

                    }

                    if (nCount <= 1)
                    {
                        if ((info.thread != null) && (info.thread.IsAlive))
                        {
                            info.thread.Abort();
                            info.thread = null;
                        }
                    }
                    bRet = true;
                }
            }
            catch (Exception ex)
            {
            }
            return bRet;
        }

        public bool Stop(System.Diagnostics.Process process, int nCount)
        {
            var bRet = false;
            try
            {
                var info = ControlList.Where(x => x.process.Id == process.Id).FirstOrDefault(); //找出異動消失的程式
                if (info != null)
                {

                    if (nCount <= 1)
                    {
                        info.bIsStop = true;
                    }
                    else
                    {
                        info.bSleepWhileSleep = true;
                    }

                    try
                    {
                        OnCallBackEvent(info.process, info.strMainTitle, EmptyWindowPoint, emptySizeWidth, emptySizeHeight, true);
                    }
                    catch
                    {

                    }

                    if (nCount <= 1)
                    {
                        if ((info.thread != null) && (info.thread.IsAlive))
                        {
                            info.thread.Abort();
                            info.thread = null;
                        }
                    }

                    bRet = true;
                }
            }
            catch
            {
            }
            return bRet;
        }

        public void StopAll()
        {
            try
            {
                ControlList.ForEach(temp =>
                {
                    try
                    {
                        if (temp != null)
                        {
                            temp.bIsStop = true;

                            try
                            {
                                OnCallBackEvent(temp.process, temp.strMainTitle, EmptyWindowPoint, emptySizeWidth, emptySizeHeight, true);
                            }
                            catch
                            {

                            }

                            if ((temp.thread != null) && (temp.thread.IsAlive))
                            {
                                temp.thread.Abort();
                                temp.thread = null;
                            }
                        }
                    }
                    catch
                    {

                    }
                });
            }
            catch
            {
            }
        }

        private void Process_Exited(object sender, EventArgs e)
        {
        }
    }
}
