/*
 * Holds one skill slot's index, cast flag, target character and direction.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class BattleSkillSlot
    {
        public int index;
        public bool isCast;
        public CharacterLANVAZA target;
        public IntVector2 dir;
    }
}
