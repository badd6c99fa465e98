/*
 * Lists page kinds with NONE = 0 as the default, then FILTER 1 and OUTPUT 2.
 */
namespace RECentral
{
    public enum WEBCAM_PAGE_TYPE
    {
        NONE = 0,
        FILTER,
        OUTPUT
    }
}
