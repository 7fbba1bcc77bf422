/*
 * Names the three coordinate planes by their two axes, XY being 0.
 */
namespace TelraTia.Math
{
    public enum PlaneType
    {
        XY,
        YZ,
        XZ
    }
}
