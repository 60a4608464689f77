/*
 * Hit flash: holds in a turn in which the aircraft lost at least conditions[0] hp (and some hp)
 * since the turn before. The body is the hp lost.
 */
namespace LANVAZA
{
    public class BehurtTriggerInfo : TriggerInfoLANVAZA
    {
        // Hp at the last check, -1 before the first
        private int lastHp = -1;
        private int lost;

        public BehurtTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }

        public override bool OnCheck(CharacterLANVAZA character, int lockstepTurnLength)
        {
            int hp = character.CharacterData.attribute.currHp;
            lost = lastHp < 0 ? 0 : lastHp - hp;
            lastHp = hp;
            return lost > 0 && lost >= Condition(0);
        }

        protected override object GetBody(CharacterLANVAZA character)
        {
            return lost;
        }
    }
}
