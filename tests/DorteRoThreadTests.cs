using System.Threading;
using System.Threading.Tasks;
using DorteRo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// DorteRo.CThread as its users run it: the program's waiting message (a thread that sleeps until it
    /// is stopped) and the timeline slider's hover check (show the thumbnail once the mouse has rested).
    /// </summary>
    public class DorteRoThreadTests
    {
        [Fact]
        public void StopWakesAThreadSleepingWithoutLimitAndItsFinallyRuns()
        {
            ManualResetEvent shown = new ManualResetEvent(false);
            ManualResetEvent hidden = new ManualResetEvent(false);
            CThread thread = new CThread(delegate(CThread t)
            {
                t.Sleep(10);
                try
                {
                    shown.Set();
                    t.Sleep(-1);
                }
                finally
                {
                    hidden.Set();
                }
            });
            thread.Start(false, ApartmentState.MTA);

            Assert.True(shown.WaitOne(5000));
            Assert.False(hidden.WaitOne(200));
            thread.Stop(false);
            Assert.True(hidden.WaitOne(5000));
        }

        [Fact]
        public void SleepReturnsTheSignalledHandleOrMinusOneOnTimeout()
        {
            AutoResetEvent mouseMove = new AutoResetEvent(false);
            AutoResetEvent restedAfter = new AutoResetEvent(false);
            int nMoves = 0;
            CThread thread = new CThread(true, ThreadPriority.AboveNormal, delegate(CThread t)
            {
                while (true)
                {
                    t.Sleep(-1, mouseMove);
                    while (t.Sleep(1000, mouseMove) != -1)
                    {
                        nMoves++;
                    }
                    restedAfter.Set();
                }
            }, (WaitHandle)null);
            thread.Start(false, ApartmentState.MTA);

            mouseMove.Set();
            for (int i = 0; i < 3; i++)
            {
                Thread.Sleep(100);
                Assert.False(restedAfter.WaitOne(0));
                mouseMove.Set();
            }
            Assert.True(restedAfter.WaitOne(5000));
            Assert.InRange(nMoves, 1, 3);

            Assert.True(Task.Run(() => thread.Stop(true)).Wait(5000));
        }
    }
}
