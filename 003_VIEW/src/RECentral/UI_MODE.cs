/*
 * Lists UI modes with NONE at -1, and Capture shares STANDARD's value 0.
 */
namespace RECentral
{
    public enum UI_MODE
    {
        NONE = -1,
        STANDARD,
        SIMPLE,
        FULLSCREEN,
        REAL_SIMPLE,
        Capture = STANDARD
    }
}
