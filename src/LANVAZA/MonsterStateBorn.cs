/*
 * Live state of an enemy. Entering it re-rolls the monster through ResetCharacterData, subscribes
 * to hp, respawn and AI action events, raises CHARACTER_LIVE and starts the AI; leaving it drops
 * those subscriptions. Collisions with other factions apply bullet damage and hit buffs and report
 * the hit to the attacker. Hp reaching zero switches to MonsterStateDie, and AI action requests
 * cast skills through MonsterData's cooldown check.
 */
namespace LANVAZA
{
    using GameFramework;
    using UnityEngine;

    public class MonsterStateBorn : CharacterStateBase
    {
        public Monster Character
        {
            get
            {
                return this.character as Monster;
            }
        }

        public MonsterData CharacterData
        {
            get
            {
                return this.character.CharacterData as MonsterData;
            }
        }

        public override bool OnEnter()
        {
            // Data is re-rolled before LIVE so the model and collider show the new type, position
            // and full hp.
            this.ResetCharacterData();

            this.character.RegisterEvent("CHARACTER_UPDATE_HP", this.CheckCharacterHp);
            this.character.RegisterEvent("CHARACTER_RESPAWN", this.RespawnCharacter);
            this.character.RegisterEvent("CHARACTER_PROCESS_NEXT_ACTION", this.ProcessNextAction);

            this.character.NotifyEvent("CHARACTER_LIVE", null);
            // A monster without SetMonsterAI gets no behaviour started here.
            if (this.Character.CharacterAI != null)
            {
                this.Character.CharacterAI.StartBehavior();
            }

            return true;
        }

        public override bool OnExit()
        {
            this.character.RemoveEvent("CHARACTER_UPDATE_HP", this.CheckCharacterHp);
            this.character.RemoveEvent("CHARACTER_RESPAWN", this.RespawnCharacter);
            this.character.RemoveEvent("CHARACTER_PROCESS_NEXT_ACTION", this.ProcessNextAction);

            return true;
        }

        public override void OnStep(int lockstepTurnLength)
        {

        }

        /// <summary>
        /// 飞机碰撞怪物前记录各自状态
        /// </summary>
        public override void BeforeCollision(Character other)
        {
            switch (other.CharacterData.type)
            {
                case "Aircraft":
                    if (this.CharacterData.faction == other.CharacterData.faction)
                    {
                        return;
                    }
                    // Same-faction aircraft are ignored; for others the current attribute is kept
                    // in beforeCollisionAttribute ahead of the collision step.
                    this.CharacterData.beforeCollisionAttribute = this.CharacterData.attribute;
                    break;
            }
        }

        // 怪物单方面碰撞处理
        public override void OnCollision(Character other)
        {
            switch (other.CharacterData.type)
            {
                case "Bullet":
                    if (this.CharacterData.faction == other.CharacterData.faction)
                    {
                        return;
                    }
                    Bullet bullet = other as Bullet;
                    // Damage uses the bullet's owner, attribute and hurt parameters.
                    this.CharacterData.OnHit(bullet.CharacterData.from, bullet.CharacterData.attribute, 
                        bullet.CharacterData.battleHurtParam);

                    // 子弹命中buff
                    //判断怪物是否死亡,如追击。
                    if (bullet.CharacterData.hitBuffIds != null && bullet.CharacterData.hitBuffIds.Count > 0)
                    {
                        for (int i = 0; i < bullet.CharacterData.hitBuffIds.Count; i++)
                        {
                            // IsAlive is checked before each buff so none is pushed after the hit
                            // or an earlier buff has moved the monster to Die.
                            if (!Character.IsAlive)
                            {
                                break;
                            }
                            
                            Character.CharacterBuff.PushBuff(BuffInfoFactory.CreateBuffInfo(bullet.CharacterData.hitBuffIds[i],
                                bullet.CharacterData.attribute));
                        }
                    }

                    // 广播攻击事件
                    bullet.CharacterData.from.NotifyEvent("CHARACTER_ATTACK_OTHER", this.Character);
                    break;
                case "Aircraft":
                    if (this.CharacterData.faction == other.CharacterData.faction)
                    {
                        return;
                    }
                    Aircraft aircraft = other as Aircraft;

                    // 广播attack事件
                    aircraft.NotifyEvent("CHARACTER_ATTACK_OTHER", this.Character);
                    break;
            }
        }

        public void CheckCharacterHp(object arg)
        {
            // Zero or negative hp moves to Die, whose entry raises CHARACTER_DIE.
            if (this.CharacterData.attribute.currHp <= 0)
            {
                this.character.SetNextState(typeof(MonsterStateDie).Name);
            }
        }

        public void RespawnCharacter(object arg)
        {
            // At exactly 100 percent hp the monster is re-rolled with a new type and spawn point;
            // a damaged one keeps its state and only restarts the timer.
            if (this.CharacterData.GetCurrentHpPercent() == 100)
            {
                this.ResetCharacterData();
            }
            else
            {
                this.CharacterData.stageTime = 0;
            }
        }

        // 怪物数据初始化
        public void ResetCharacterData()
        {
            // 怪物时间
            this.CharacterData.stageTime = 0;
            // 随机怪物数据
            this.CharacterData.RandomData();
            // 设置怪物位置
            this.Character.transform.localPosition = this.CharacterData.position.ToVector3();
            // 生命恢复满
            this.CharacterData.attribute.currHp = this.CharacterData.attribute.Hp;
            // 不改变生命即可更新血条,Not good solution
            this.CharacterData.ChangeCurrHp(null, 0);
        }

        //狂暴、毒治疗
        public void ProcessNextAction(object arg)
        {
            // arg must be an object array: index 0 holds the BattleSkillSlot array and index 1 a
            // boxed int hp percent.
            object[] args = arg as object[];
            BattleSkillSlot[] skillSlots = args[0] as BattleSkillSlot[];
            int hpPercent = (int)args[1];
            for (int i = 0; i < skillSlots.Length; i++)
            {
                // Only slots flagged isCast are tried, each through the cooldown check in
                // CastSkill.
                if (!skillSlots[i].isCast)
                {
                    continue;
                }
                this.CastSkill(skillSlots[i]);
            }

            if(hpPercent != 0)
            {
                // A nonzero percent is turned into that share of max hp, e.g. Hp 2000 and 10 pass
                // 200 to ChangeCurrHp.
                CharacterData.ChangeCurrHp(null, CharacterData.attribute.Hp * hpPercent / 100);
            }
        }

        private void CastSkill(BattleSkillSlot skillSlot)
        {
            // The slot index is 1-based into battleSkills, so slot 1 uses battleSkills[0];
            // battleSkills must be non-null here.
            BattleSkill battleSkill = CharacterData.battleSkills[skillSlot.index - 1];
            // A skill that is still cooling down is skipped silently: no time is recorded, nothing
            // is cast and no animation event is raised.
            if (CharacterData.CanCast(battleSkill.skillData.id, battleSkill.skillData.skill_cd))
            {
                CharacterData.AddCastTime(skillSlot, battleSkill.skillData.id);
                battleSkill.CastSkill();
                //skillView
                character.NotifyEvent("CHARACTER_CAST_SKILL", skillSlot.index);
            }
        }

    }
}
