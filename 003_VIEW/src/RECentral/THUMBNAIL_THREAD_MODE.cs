/*
 * Lists three states in order: START = 0, PAUSE = 1, STOP = 2.
 */
using Controllayer;
using System.Windows;
using VIEW.MDI;

namespace RECentral
{
    public enum THUMBNAIL_THREAD_MODE
    {
        START,
        PAUSE,
        STOP
    }
}
