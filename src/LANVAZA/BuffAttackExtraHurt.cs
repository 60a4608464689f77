/*
 * Turns a buff config's integer array into extra damage added to attacks. The result is held as a
 * BattleHurtParam that BuffInfoLANVAZA builds at construction and hands out through
 * GetBuffAttackExtraHurt.
 */
using UnityEngine;

namespace LANVAZA
{
    public class BuffAttackExtraHurt
    {
        public BattleHurtParam battleHurtParam;

        public static BuffAttackExtraHurt BuildBuffAttackExtraHurt(int[] attack_extra_hurt_params)
        {
            // A null or empty array yields null, so a buff without this data carries no extra-hurt
            // object.
            if (attack_extra_hurt_params == null)
            {
                return null;
            }
            if (attack_extra_hurt_params.Length > 0)
            {
                BuffAttackExtraHurt buffAttackExtraHurt = new BuffAttackExtraHurt();
                buffAttackExtraHurt.battleHurtParam = new BattleHurtParam();
                buffAttackExtraHurt.battleHurtParam.fixedHurt = attack_extra_hurt_params[0];
                if (attack_extra_hurt_params.Length > 1)
                {
                    buffAttackExtraHurt.battleHurtParam.fixedHurt_isTrueDamage = attack_extra_hurt_params[1] == 1;
                }
                // Attribute type and ratio are read only as a pair, so an array of length 3 leaves
                // index 2 unused. Example: {50, 1, t, 20} gives 50 fixed true damage plus additive
                // hurt of attribute type t with ratio 20.
                if (attack_extra_hurt_params.Length > 3)
                {
                    buffAttackExtraHurt.battleHurtParam.additiveHurt_attributeType = (BattleAttributeType)attack_extra_hurt_params[2];
                    buffAttackExtraHurt.battleHurtParam.additiveHurt_ratio = attack_extra_hurt_params[3];
                }
                if (attack_extra_hurt_params.Length > 4)
                {
                    buffAttackExtraHurt.battleHurtParam.additiveHurt_isTrueDamage = attack_extra_hurt_params[4] == 1;
                }
                return buffAttackExtraHurt;
            }
            return null;
        }
    }
}
