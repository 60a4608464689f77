/*
 * "Monsters are coming" banner: holds once, in the first turn at least conditions[0] ms into the
 * battle.
 */
using GameFramework;

namespace LANVAZA
{
    public class MonsterBornTriggerInfo : TriggerInfoLANVAZA
    {
        private bool announced;

        public MonsterBornTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }

        public override bool OnCheck(CharacterLANVAZA character, int lockstepTurnLength)
        {
            if (announced || Singleton<CharacterManager>.Instance.AccumulatedTime < Condition(0))
            {
                return false;
            }
            announced = true;
            return true;
        }
    }
}
