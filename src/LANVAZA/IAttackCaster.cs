/*
 * Attack source contract: position and direction as IntVector2, a BattleAttribute, and a list of
 * hit buff ids.
 */
using GameFramework;
using System.Collections.Generic;

namespace LANVAZA
{
    public interface IAttackCaster
    {
        IntVector2 GetCasterPosition();
        IntVector2 GetCasterDirection();
        BattleAttribute GetCasterAttribute();
        List<int> GetHitBuffIds();
    }
}
