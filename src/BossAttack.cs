using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameFramework;
using LANVAZA;

// A boss's attack. With a visible enemy aircraft within `checkRadius` units, every `shotRate` ms it
// casts skill 1 at the nearest, skill 2 with every `attackTimesForSkill2`-th of those, and skill 3
// while its hp is under `hpPercentForSkill3` percent and the skill is ready, recovering `recoverHp`
// percent of hp with it. It succeeds when it acts.
[TaskCategory("LANVAZA")]
public class BossAttack : CharacterBehaviorAction<Monster>
{
    public SharedInt checkRadius;
    public SharedInt shotRate;
    public SharedInt attackTimesForSkill2;
    public SharedInt hpPercentForSkill3;
    public SharedInt recoverHp;

    private int lastShot;
    private int shots;

    public override TaskStatus OnUpdate()
    {
        MonsterData data = character.CharacterData;
        int now = Singleton<CharacterManager>.Instance.AccumulatedTime;
        if (!character.IsAlive || data.battleSkills == null || data.battleSkills.Length == 0 || now - lastShot < shotRate.Value)
        {
            return TaskStatus.Failure;
        }
        Aircraft target = Singleton<CharacterManager>.Instance.FindNearest<Aircraft>(data.position, checkRadius.Value, c => c.IsShow && c.CharacterData.faction != data.faction);
        if (target == null)
        {
            return TaskStatus.Failure;
        }
        lastShot = now;
        AIMonsterAction action = new AIMonsterAction { PlayerID = data.id };
        List<BattleSkillSlot> slots = new List<BattleSkillSlot> { Slot(1, target) };
        if (++shots >= attackTimesForSkill2.Value && data.battleSkills.Length > 1)
        {
            shots = 0;
            slots.Add(Slot(2, target));
        }
        BattleSkill skill3 = data.battleSkills.Length > 2 ? data.battleSkills[2] : null;
        if (skill3 != null && data.GetCurrentHpPercent() < hpPercentForSkill3.Value && data.CanCast(skill3.skillData.id, skill3.skillData.skill_cd))
        {
            slots.Add(Slot(3, target));
            action.RecoverHpPercent = recoverHp.Value;
        }
        action.SkillInfo = slots.ToArray();
        action.ProcessAction();
        return TaskStatus.Success;
    }

    private BattleSkillSlot Slot(int index, Aircraft target)
    {
        return new BattleSkillSlot { index = index, isCast = true, target = target, dir = target.CharacterData.position - character.CharacterData.position };
    }
}
