using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace DorteRo.UTIL
{
    public enum PerformanceMonitorType
    {
        /// <summary>% of processor time, all processors.</summary>
        CpuUsage,
        /// <summary>Available memory in MB.</summary>
        RamAvailable,
        /// <summary>Average seconds per transfer of the disk that holds the path.</summary>
        DiskLatency
    }

    /// <summary>
    /// Samples a Windows performance counter every nIntervalMs and reports the average of the last
    /// nAverageCount samples through OnUsage.
    /// </summary>
    public class PerformanceMonitor
    {
        private readonly PerformanceMonitorType m_eType;
        private readonly string m_strPath;
        private Thread m_tMonitor = null;

        public int nAverageCount = 1;
        public int nIntervalMs = 1000;

        public event EventHandler<DoubleArgs> OnUsage;

        public PerformanceMonitor(PerformanceMonitorType eType, string strPath)
        {
            m_eType = eType;
            m_strPath = strPath;
        }

        public void Start()
        {
            if (m_tMonitor != null)
                return;

            m_tMonitor = new Thread(Monitor) { IsBackground = true, Name = "PerformanceMonitor " + m_eType };
            m_tMonitor.Start();
        }

        private PerformanceCounter CreateCounter()
        {
            switch (m_eType)
            {
                case PerformanceMonitorType.CpuUsage:
                    return new PerformanceCounter("Processor", "% Processor Time", "_Total");
                case PerformanceMonitorType.RamAvailable:
                    return new PerformanceCounter("Memory", "Available MBytes");
                default:
                    string strDrive = string.IsNullOrEmpty(m_strPath) ? "C:" : Path.GetPathRoot(m_strPath).TrimEnd('\\');
                    return new PerformanceCounter("LogicalDisk", "Avg. Disk sec/Transfer", strDrive);
            }
        }

        private void Monitor()
        {
            PerformanceCounter counter;
            try
            {
                counter = CreateCounter();
                counter.NextValue();
            }
            catch (Exception ex)
            {
                InfoTracker.CAVerDebug.Log("PerformanceMonitor {0} unavailable: {1}", m_eType, ex.Message);
                return;
            }

            int nCount = Math.Max(1, nAverageCount);
            double[] samples = new double[nCount];
            int nSamples = 0;
            while (true)
            {
                Thread.Sleep(Math.Max(1, nIntervalMs));
                samples[nSamples % nCount] = counter.NextValue();
                nSamples++;

                int nUsed = Math.Min(nSamples, nCount);
                double dSum = 0;
                for (int i = 0; i < nUsed; i++)
                    dSum += samples[i];

                EventHandler<DoubleArgs> handler = OnUsage;
                if (handler != null)
                    handler(this, new DoubleArgs(dSum / nUsed));
            }
        }
    }
}
