/*
 * A buff whose damage over time is computed from an attribute set given at creation rather than
 * from the holder's own attribute. BuffInfoFactory builds it when called with an attribute.
 */
namespace LANVAZA
{
    public class BuffInfo20 : BuffInfoLANVAZA
    {
        public BattleAttribute attribute;

        public BuffInfo20(lanvaza_buff buffConfig, BattleAttribute attribute) : base(buffConfig)
        {
            this.attribute = attribute;
        }

        protected override void CheckExecuteDot(int lockstepTurnLength)
        {
            if (buffDot == null)
            {
                return;
            }
            var characters = buffWorkOn.GetWorkOnCharacters(character);
            if (characters == null)
            {
                return;
            }
            // Passes the stored attribute as the hitter attribute, while the holder stays the
            // damage source.
            buffDot.OnUpdateTime(lockstepTurnLength, characters, character, attribute, currPlies);
        }

        protected override void ExecuteDot()
        {
            if (buffDot == null)
            {
                return;
            }
            var characters = buffWorkOn.GetWorkOnCharacters(character);
            if (characters == null)
            {
                return;
            }
            // The same substitution applies to the immediate hit at start and on each added ply.
            buffDot.ExecuteDot(characters, character, attribute, currPlies);
        }
    }
}
