/*
 * Runs damage over time. A timer accumulates each lockstep step, and every time it passes the
 * interval, each targeted character is asked to take a DOT hit described by battleHurtParam. Buff
 * infos call OnUpdateTime on each update and call ExecuteDot directly for an immediate hit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LANVAZA
{
    public class BuffDot
    {
        /// <summary>
        /// Leftover time is carried between updates, so ticks keep pace even when the step length
        /// doesn't divide the interval.
        /// </summary>
        protected int totalTime = 0;

        public int interval;

        public BattleHurtParam battleHurtParam;

        public void OnUpdateTime(int lockstepTurnLength, List<CharacterLANVAZA> characters,
            CharacterLANVAZA hurtFrom, BattleAttribute hitterAttribute, int plies)
        {
            // A non-positive interval turns off timed ticks, but direct ExecuteDot calls still
            // hit.
            if (interval <= 0)
            {
                return;
            }
            totalTime += lockstepTurnLength;
            // A loop rather than a single check lets one long step fire several ticks. With
            // interval 500 and a step of 1200, two ticks fire and 200 carries over.
            while (totalTime >= interval)
            {
                totalTime -= interval;
                ExecuteDot(characters, hurtFrom, hitterAttribute, plies);
            }
        }

        public void ExecuteDot(List<CharacterLANVAZA> characters,
            CharacterLANVAZA hurtFrom, BattleAttribute hitterAttribute, int plies)
        {
            for (int i = 0; i < characters.Count; i++)
            {
                characters[i].CharacterData.OnDOT(hurtFrom, hitterAttribute, this, plies);
            }
        }

        public static BuffDot BuildBuffDot(int[] dot_params)
        {
            if (dot_params == null)
            {
                return null;
            }
            // Interval and fixed hurt are both required; attribute type and ratio at indices 3 and
            // 4 are read only together.
            if (dot_params.Length > 1)
            {
                BuffDot buffDot = new BuffDot();
                buffDot.interval = dot_params[0];
                buffDot.battleHurtParam = new BattleHurtParam();
                buffDot.battleHurtParam.fixedHurt = dot_params[1];
                if (dot_params.Length > 2)
                {
                    buffDot.battleHurtParam.fixedHurt_isTrueDamage = dot_params[2] == 1;
                }
                if (dot_params.Length > 4)
                {
                    buffDot.battleHurtParam.additiveHurt_attributeType = (BattleAttributeType)dot_params[3];
                    buffDot.battleHurtParam.additiveHurt_ratio = dot_params[4];
                }
                if (dot_params.Length > 5)
                {
                    buffDot.battleHurtParam.additiveHurt_isTrueDamage = dot_params[5] == 1;
                }
                return buffDot;
            }
            return null;
        }
    }
}
