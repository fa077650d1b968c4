/*
 * Declares two enums whose members number from zero in declaration order.
 */
namespace AlnoRo.Util
{
    public enum CalibType
    {
        Steam,
    }

    public enum TrackerType
    {
        Hip,
        RightFoot,
        LeftFoot,
    }
}
