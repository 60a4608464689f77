/*
 * Wall warning: holds every turn while the living aircraft is less than conditions[0] units from
 * an edge of its activity area. The body is {position (Vector3), nearest edge: 0 top, 1 bottom,
 * 2 left, 3 right}.
 */
using System.Collections.Generic;
using GameFramework;

namespace LANVAZA
{
    public class CloseToWallTriggerInfo : TriggerInfoLANVAZA
    {
        private IntVector2 position;
        private int side;

        public CloseToWallTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }

        public override bool OnCheck(CharacterLANVAZA character, int lockstepTurnLength)
        {
            Aircraft aircraft = character as Aircraft;
            if (aircraft == null || !aircraft.IsAlive)
            {
                return false;
            }
            BattleArea area = aircraft.CharacterData.liveArea;
            position = aircraft.CharacterData.position;
            long[] distances = { area.top * 1000L - position.y, position.y - area.bottom * 1000L, position.x - area.left * 1000L, area.right * 1000L - position.x };
            side = 0;
            for (int i = 1; i < distances.Length; i++)
            {
                if (distances[i] < distances[side])
                {
                    side = i;
                }
            }
            return distances[side] < Condition(0) * 1000L;
        }

        protected override object GetBody(CharacterLANVAZA character)
        {
            return new List<object> { position.ToVector3(), side };
        }
    }
}
