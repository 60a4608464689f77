/*
 * Holds one attribute change read from config and applies it to a character, scaled by a ply
 * count.
 */
namespace LANVAZA
{
    public class BuffAttribute
    {
        protected BattleAttributeType effectType;

        protected int fixedValue;
        protected int percentValue;

        /// <summary>
        /// Both values are multiplied by plies, so a negative count undoes earlier applications.
        /// Example: fixed 10 and percent 5 at 3 plies add 30 and 15, and -3 takes them away again.
        /// </summary>
        public void ExecuteAttribute(CharacterDataLANVAZA characterData, int plies)
        {
            characterData.ChangeAttributeValue(effectType, fixedValue * plies, percentValue * plies);
        }

        /// <summary>
        /// Index 0 is the attribute type, 1 the fixed value and 2 the percent value; any value not
        /// supplied stays 0.
        /// </summary>
        public static BuffAttribute BuildBuffAttribute(int[] attribute_params)
        {
            if (attribute_params == null)
            {
                return null;
            }
            if (attribute_params.Length > 0)
            {
                BuffAttribute buffAttribute = new BuffAttribute();
                buffAttribute.effectType = (BattleAttributeType)attribute_params[0];
                if (attribute_params.Length > 1)
                {
                    buffAttribute.fixedValue = attribute_params[1];
                }
                if (attribute_params.Length > 2)
                {
                    buffAttribute.percentValue = attribute_params[2];
                }
                return buffAttribute;
            }
            return null;
        }
    }
}
