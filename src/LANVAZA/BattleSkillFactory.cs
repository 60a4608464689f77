/*
 * Builds a BattleSkill or a subclass from config. The skill row is found by id in ConfigData, its
 * bullet row is looked up when skill_bullet_id is positive, and skill_type decides how buff_ids
 * become buff objects. Both black-hole types wrap the first buff config with the remaining ids as
 * carried buffs. The laser type splits buff_ids into one created buff plus config rows. Shotgun
 * and all other types create one buff per id. Each branch builds its BattleAttack from the same
 * bullet row.
 */
using System;

namespace LANVAZA
{
    public class BattleSkillFactory
    {
        /// <summary>
        /// Returns null when no skill row matches skill_id; BattleWingPlane checks for that.
        /// </summary>
        public static BattleSkill CreateBattleSkill(ISkillCaster skillCaster, CharacterLANVAZA character, int skill_id)
        {
            lanvaza_skill skillData = LANVAZAUtil.Find<lanvaza_skill>(ConfigData.Instance.lanvaza_skills, delegate(lanvaza_skill c)
            {
                return c.id == skill_id;
            });
            if (skillData == null)
            {
                return null;
            }

            // A zero or negative bullet id means no bullet row, and null is passed on to the
            // attack factory.
            lanvaza_skill_bullet bulletData = skillData.skill_bullet_id <= 0 ? null :
                LANVAZAUtil.Find<lanvaza_skill_bullet>(ConfigData.Instance.lanvaza_skill_bullets, delegate(lanvaza_skill_bullet c) { return c.id == skillData.skill_bullet_id; });

            if (skillData.skill_type == (int)BattleSkillType.BattleSkillBlackHole)
            {
                // The first buff id names the black-hole buff's own config, and the rest become
                // the ids it carries. For example, buff_ids {5, 7, 9} give config 5 and carried
                // ids {7, 9}, which Aircraft.GetHitBuffIds later reads from BuffInfo21 buffs.
                // buff_ids needs at least one entry.
                int[] buffIds = new int[skillData.buff_ids.Length - 1];
                for (int i = 0; i < buffIds.Length; i++)
                {
                    buffIds[i] = skillData.buff_ids[i + 1];
                }
                lanvaza_buff lanvazaBuff = LANVAZAUtil.Find<lanvaza_buff>(ConfigData.Instance.lanvaza_buffs, delegate(lanvaza_buff c) { return c.id == skillData.buff_ids[0]; });
                BuffInfo21 buffInfo = new BuffInfo21(lanvazaBuff, buffIds);
                BattleAttack battleAttack = BattleAttackFactory.CreateBattleAttack(skillCaster, character, bulletData);
                return new BattleSkill(skillCaster, character, skillData, new BuffInfoLANVAZA[] { buffInfo }, battleAttack);
            }
            else if (skillData.skill_type == (int)BattleSkillType.BattleSkillBlackHoleWithSelfMove)
            {
                // Same split as the black-hole case, but wrapped in BuffInfo22.
                int[] buffIds = new int[skillData.buff_ids.Length - 1];
                for (int i = 0; i < buffIds.Length; i++)
                {
                    buffIds[i] = skillData.buff_ids[i + 1];
                }
                lanvaza_buff lanvazaBuff = LANVAZAUtil.Find<lanvaza_buff>(ConfigData.Instance.lanvaza_buffs, delegate(lanvaza_buff c) { return c.id == skillData.buff_ids[0]; });
                BuffInfo22 buffInfo = new BuffInfo22(lanvazaBuff, buffIds);
                BattleAttack battleAttack = BattleAttackFactory.CreateBattleAttack(skillCaster, character, bulletData);
                return new BattleSkill(skillCaster, character, skillData, new BuffInfoLANVAZA[] { buffInfo }, battleAttack);
            }
            else if (skillData.skill_type == (int)BattleSkillType.BattleSkillLaser)
            {
                // For lasers the first id becomes a created buff object, and the remaining ids are
                // passed as raw config rows: {5, 7, 9} give a buff for 5 and rows for 7 and 9.
                BuffInfoLANVAZA buffInfo = BuffInfoFactory.CreateBuffInfo(skillData.buff_ids[0]);
                lanvaza_buff[] lanvazaBuffs = new lanvaza_buff[skillData.buff_ids.Length - 1];
                for (int i = 0; i < lanvazaBuffs.Length; i++)
                {
                    lanvazaBuffs[i] = LANVAZAUtil.Find<lanvaza_buff>(ConfigData.Instance.lanvaza_buffs, delegate(lanvaza_buff c) { return c.id == skillData.buff_ids[i + 1]; });
                }
                BattleAttack battleAttack = BattleAttackFactory.CreateBattleAttack(skillCaster, character, bulletData);
                LaserSkill battleSkill = new LaserSkill(skillCaster, character, skillData, buffInfo, lanvazaBuffs, battleAttack);
                lanvaza_buff lanvazaDurationBuff = Array.Find<lanvaza_buff>(ConfigData.Instance.lanvaza_buffs, delegate (lanvaza_buff c) { return c.id == skillData.buff_ids[0]; });
                // Uses the first buff's end_condition and the first three other_params in order,
                // so other_params needs at least three entries.
                battleSkill.InitConfig(lanvazaDurationBuff.end_condition, skillData.other_params[0], skillData.other_params[1], skillData.other_params[2]);
                return battleSkill;
            }
            else if (skillData.skill_type == (int)BattleSkillType.BattleSkillShotgun)
            {
                // buffInfos stays null when the row has no buff_ids; otherwise there is one buff
                // per id, in order.
                BuffInfoLANVAZA[] buffInfos = null;
                if (skillData != null && skillData.buff_ids != null)
                {
                    buffInfos = new BuffInfoLANVAZA[skillData.buff_ids.Length];
                    for (int i = 0; i < buffInfos.Length; i++)
                    {
                        buffInfos[i] = BuffInfoFactory.CreateBuffInfo(skillData.buff_ids[i]);
                    }
                }
                BattleAttack battleAttack = BattleAttackFactory.CreateBattleAttack(skillCaster, character, bulletData);
                return new ShotgunSkill(skillCaster, character, skillData, buffInfos, battleAttack);
            }

            else
            {
                // Any other skill_type gets a plain BattleSkill with one buff per id.
                BuffInfoLANVAZA[] buffInfos = null;
                if (skillData != null && skillData.buff_ids != null)
                {
                    buffInfos = new BuffInfoLANVAZA[skillData.buff_ids.Length];
                    for (int i = 0; i < buffInfos.Length; i++)
                    {
                        buffInfos[i] = BuffInfoFactory.CreateBuffInfo(skillData.buff_ids[i]);
                    }
                }
                BattleAttack battleAttack = BattleAttackFactory.CreateBattleAttack(skillCaster, character, bulletData);
                return new BattleSkill(skillCaster, character, skillData, buffInfos, battleAttack);
            }
        }
    }
}
