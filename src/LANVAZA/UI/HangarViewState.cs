/*
 * Views run from 0 to 2; None is -1, below them, and Num 3 is their count.
 */
namespace LANVAZA.UI
{
    public enum HangarViewState
    {
        None = -1,
        Hangar_Description = 0,
        Hangar_Skin = 1,
        Hangar_Bullet = 2,
        Num = 3,
    }
}
