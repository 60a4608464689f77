/*
 * Holds an enemy's configuration pools and the values rolled from them for each life.
 * InitConfigData and InitModelAssets store the pools. RandomData picks a spawn point and a monster
 * type, derives attributes, growth, drop table and skills from that type, and raises
 * CHARACTER_RANDOM_DATA. While dead, UpdateStageTime raises CHARACTER_RESPAWN once respawnTime has
 * passed, and CanCast together with AddCastTime keeps per-skill cooldowns.
 */
namespace LANVAZA
{
    using GameFramework;
    using UnityEngine;
    using System.Collections.Generic;

    public class MonsterData : CharacterDataLANVAZA
    {
        /// <summary>
        /// Indexed in parallel with monsterDatas when present; RandomData uses one index for both.
        /// </summary>
        private Sprite[] modelAssets;
        private lanvaza_monster[] monsterDatas;
        private DropOutInfo[] dropOutInfos;

        public BattleArea liveArea;

        // 随机后的数据，如怪物数据，掉落数据等
        public Sprite modelAsset;
        public GameObject modelObject;
        public lanvaza_monster monsterData;
        public DropOutInfo dropOutInfo;
        public int killExperience;
        public int[] killBuffIds;

        public BattleAttribute beforeCollisionAttribute;
        public BattleSkill[] battleSkills;
        public BattleSkillSlot currentSkillSlot;
        public int respawnTime;
        public int stageTime;
        private Dictionary<int, float> castTimeMap;//key = skill id, value = currentTime
        /// <summary>
        /// Incremented by MonsterStateDie on each death and used by UpdateMonsterAttribute to scale
        /// growth.
        /// </summary>
        public int DeadCount;

        public MonsterData(CharacterLANVAZA character) : base(character)
        {
            this.castTimeMap = new Dictionary<int, float>();
            DeadCount = 0;
        }

        public void InitConfigData(battle_area liveAreaData, lanvaza_monster[] monsterDatas, int respawnTime)
        {
            this.liveArea = new BattleArea(liveAreaData);
            this.monsterDatas = monsterDatas;
            this.respawnTime = respawnTime;
        }

        public void InitConfigData(battle_monster_respawn_area liveAreaData, lanvaza_monster monsterData)
        {
            this.liveArea = new BattleArea(liveAreaData.top, liveAreaData.bottom, liveAreaData.left, liveAreaData.right);
            this.respawnTime = liveAreaData.respawn_time;
            this.monsterDatas = new lanvaza_monster[1] { monsterData };
        }

        public void InitModelAssets(GameObject modelObject, DropOutInfo[] dropOutInfos)
        {
            this.modelObject = modelObject;
            this.dropOutInfos = dropOutInfos;
        }

        public void RandomData()
        {
            // 随机出生位置
            int x = Singleton<CharacterManager>.Instance.GetNextRandom(this.liveArea.left, this.liveArea.right);
            int y = Singleton<CharacterManager>.Instance.GetNextRandom(this.liveArea.bottom, this.liveArea.top);
            this.position.Set(x, y);

            // 随机怪物类型
            int index = Singleton<CharacterManager>.Instance.GetNextRandom(0, this.monsterDatas.Length);
            // This one index also selects the sprite, the drop table and the skill list, e.g. with
            // three types and index 2 all come from entry 2, so dropOutInfos, when not empty,
            // needs at least as many entries as monsterDatas.
            this.monsterData = this.monsterDatas[index];

            if (this.modelAssets != null)
            {
                // 怪物类型同时决定随机的外观
                this.modelAsset = this.modelAssets[index];
            }

            // 获取怪物击杀经验值
            this.killExperience = this.monsterData.kill_experience;

            // 击杀添加的buff组 [战场buff表，30001，30002]
            this.killBuffIds = this.monsterData.kill_buffs;

            // 设置怪物属性
            this.attribute.SetAttribute(this.monsterData);

            // Growth runs after SetAttribute has loaded the chosen type's values.
            this.UpdateMonsterAttribute();

            this.radius = monsterData.radius;

            // Raised after attributes and radius are set but before the drop table and skills are
            // chosen; MonsterModel uses it to swap the sprite.
            this.character.NotifyEvent("CHARACTER_RANDOM_DATA", this);

            // 怪物死亡后则进行掉落随机
            if (this.dropOutInfos == null || this.dropOutInfos.Length == 0)
            {
                this.dropOutInfo = null;
            }
            else
            {
                this.dropOutInfo = this.dropOutInfos[index];
            }

            // 怪物技能
            this.battleSkills = null;
            // Skills are rebuilt on every roll so they match the new type; a type with no skill
            // ids leaves battleSkills null.
            if (this.monsterDatas[index].skill_ids != null && this.monsterDatas[index].skill_ids.Length > 0)
            {
                this.battleSkills = new BattleSkill[this.monsterDatas[index].skill_ids.Length];
                for (int i = 0; i < this.monsterDatas[index].skill_ids.Length; i++)
                {
                    
                    this.battleSkills[i] = BattleSkillFactory.CreateBattleSkill(character as ISkillCaster, character,
                        this.monsterDatas[index].skill_ids[i]);
                }
            }

        }

        public void UpdateStageTime(int stepTime)
        {
            this.stageTime += stepTime;
            // stageTime is not reset here, so the event repeats on every step until a listener
            // resets it or changes state.
            if (this.stageTime > this.respawnTime)
            {
                this.character.NotifyEvent("CHARACTER_RESPAWN", this);
            }
        }

        public bool CanCast(int id, int cdTime)
        {
            // A cooldown of zero or less, or a skill never cast, always passes.
            if (cdTime <= 0)
                return true;
            if (this.castTimeMap.ContainsKey(id))
            {
                if(id < 0)
                {
                    return (Singleton<CharacterManager>.Instance.AccumulatedTime - this.castTimeMap[id]) >= cdTime;
                }
                else
                {
                    // Positive ids get cooldown reduction as a percentage: with cdTime 1000 and
                    // currReduceCD 20, elapsed time must reach 800; negative ids use the raw
                    // cdTime.
                    return (Singleton<CharacterManager>.Instance.AccumulatedTime - this.castTimeMap[id]) * 100f >= cdTime * (100 - this.attribute.currReduceCD);
                }
            }
            return true;
        }

        public void AddCastTime(BattleSkillSlot skillSlot, int id)
        {
            this.currentSkillSlot = skillSlot;
            // Stores the time of this cast for CanCast and the slot for GetCasterDirection.
            this.castTimeMap[id] = (float)Singleton<CharacterManager>.Instance.AccumulatedTime;
        }

        public void UpdateMonsterAttribute()
        {
            // Growth uses the first pool entry's percents whatever type was rolled; entries 0 to 5
            // scale hp, def, att, crit, move speed and attack speed.
            if (monsterDatas[0].growup_percents != null)
            {
                // Each death adds one step of growth: with DeadCount 2, hp_base 1000 and percent
                // 10, hp_offset grows by 2 * (1000 * 10 / 100) = 200 on this call; with DeadCount
                // 0 nothing changes.
                this.attribute.hp_offset += DeadCount * (this.attribute.hp_base * monsterDatas[0].growup_percents[0] / 100);
                this.attribute.def_offset += DeadCount * (this.attribute.def_base * monsterDatas[0].growup_percents[1] / 100);
                this.attribute.att_offset += DeadCount * (this.attribute.att_base * monsterDatas[0].growup_percents[2] / 100);
                this.attribute.crit_offset += DeadCount * (this.attribute.crit_base * monsterDatas[0].growup_percents[3] / 100);
                this.attribute.movespeed_offset += DeadCount * (this.attribute.movespeed_base * monsterDatas[0].growup_percents[4] / 100);
                this.attribute.attackspeed_offset += DeadCount * (this.attribute.attackspeed_base * monsterDatas[0].growup_percents[5] / 100);
            }
        }
    }
}
