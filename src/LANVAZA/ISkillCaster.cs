/*
 * What casts a skill (Aircraft, Monster, BattleWingPlane): BattleSkillFactory hands it on as the
 * attack caster of the skill's bullets, and it needs nothing more.
 */
namespace LANVAZA
{
    public interface ISkillCaster : IAttackCaster
    {
    }
}
