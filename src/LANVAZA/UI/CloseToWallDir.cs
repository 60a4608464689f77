/*
 * Four wall sides, numbered 0 to 3 in the order top, bottom, left, right.
 */
namespace LANVAZA.UI
{
    public enum CloseToWallDir
    {
        Top_Tip = 0,
        Bottom_Tip = 1,
        Left_Tip = 2,
        Right_Tip = 3,
    }
}
