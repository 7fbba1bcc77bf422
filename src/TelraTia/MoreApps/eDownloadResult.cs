/*
 * Download outcome; NONE is 0, so an unassigned field holds NONE.
 */
namespace TelraTia.MoreApps
{
    public enum eDownloadResult
    {
        NONE,
        SUCCESS,
        ERROR
    }
}
