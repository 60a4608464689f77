/*
 * Ids start at 1, with ReduceCD at 100, so the value 0 names no attribute.
 */
namespace LANVAZA
{
    public enum BattleAttributeType
    {
        Hp = 1,
        Def = 2,
        Att = 3,
        Crit = 4,
        
        MoveSpeed = 5,
        AttackSpeeed = 6,
        
        ReduceCD = 100,
    }   
}
