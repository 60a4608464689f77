/*
 * Low-hp alarm: holds every turn while the living aircraft's hp is under conditions[0] percent
 * (the tip hides itself in the first turn without one). The body is the hp percent.
 */
namespace LANVAZA
{
    public class LowHpTriggerInfo : TriggerInfoLANVAZA
    {
        public LowHpTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }

        public override bool OnCheck(CharacterLANVAZA character, int lockstepTurnLength)
        {
            return character.IsAlive && character.CharacterData.GetCurrentHpPercent() < Condition(0);
        }

        protected override object GetBody(CharacterLANVAZA character)
        {
            return character.CharacterData.GetCurrentHpPercent();
        }
    }
}
