/*
 * Three modes with implicit values 0 to 2, so reordering the members renumbers them.
 */
namespace LANVAZA
{
    public enum BattleMode
    {
        Team,
        Chaos,
        Tfare,
    }
}
