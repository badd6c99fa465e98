/*
 * Ranks durations from Unknown = 0 up to VeryLong = 5, so the default is Unknown.
 */
namespace UTIL.DRAG_API
{
    internal enum TaskDuration
    {
        Unknown = 0,
        VeryShort,
        Short,
        Medium,
        Long,
        VeryLong
    }
}
