/*
 * The kinds of skill BattleSkillFactory builds, as lanvaza_skills.skill_type values; any other
 * value (0 in the tables) is a generic skill: self buffs and one skill bullet.
 */
namespace LANVAZA
{
    public enum BattleSkillType
    {
        BattleSkillBlackHole = 1,
        BattleSkillBlackHoleWithSelfMove = 2,
        BattleSkillLaser = 3,
        BattleSkillShotgun = 4
    }
}
