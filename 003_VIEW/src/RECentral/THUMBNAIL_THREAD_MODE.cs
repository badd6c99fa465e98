using DorviTecSliderBar;
using Controllayer;
using System.Windows;
using RECentral.VIEW.MDI;

namespace RECentral
{
    public enum THUMBNAIL_THREAD_MODE
    {
        START,
        PAUSE,
        STOP
    }
}
