/*
 * Models a wing plane attached to an aircraft that attacks and casts on its own timers. The
 * constructor uses the wing plane level row to set attributes and build its attack and optional
 * skill, takes a pooled model and stores an offset from the aircraft. OnUpdate checks two
 * cooldowns in castTimeMap: id -1 for the basic attack with attackspeed, and the skill id with
 * skill_cd. A skill without a positive cooldown is instead cast when the owner raises
 * CHARACTER_DIE. Its firing position is the aircraft position plus the offset turned by the
 * facing.
 */
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class BattleWingPlane : IAttackCaster, ISkillCaster
    {
        protected Aircraft character;
        protected AircraftData characterData;
        protected BattleAttribute battleAttribute;
        protected lanvaza_wingplane_level wingPlaneData;
        protected BattleAttack battleAttack;
        protected BattleSkill battleSkill;

        private Dictionary<int, float> castTimeMap;

        public BattleWingPlane(Aircraft character, lanvaza_wingplane_level wingPlaneData, IntVector2 offset)
        {
            castTimeMap = new Dictionary<int, float>();
            this.character = character;
            this.characterData = character.CharacterData;
            this.wingPlaneData = wingPlaneData;
            battleAttribute.SetAttribute(wingPlaneData);
            battleAttack = BattleAttackFactory.CreateBattleAttack(this, character, wingPlaneData);
            battleSkill = BattleSkillFactory.CreateBattleSkill(this, character, wingPlaneData.skill_id);
            // A timed skill starts on cooldown, so its first cast waits a full skill_cd; a skill
            // without one is cast only on the owner's death.
            if (battleSkill != null && battleSkill.skillData.skill_cd > 0)
            {
                AddCastTime(battleSkill.skillData.id);
            }
            else if (battleSkill != null)
            {
                character.RegisterEvent("CHARACTER_DIE", CastDeadSkill);
            }


            // The pool key is this prefix followed by the asset name from the level row.
            string resourcePath = "POOL_BATTLE_SKIN" + wingPlaneData.asset;
            Model = Singleton<PoolManager>.Instance.GetGameObjectElement(resourcePath);
            this.offset = offset;
        }

        public GameObject Model
        {
            get;
            private set;
        }

        public IntVector2 offset
        {
            get;
            private set;
        }

        /// <summary>
        /// The basic attack uses id -1 with attackspeed as its interval and plays the shoot sound
        /// on each shot. The skill fires each time skill_cd elapses. Neither is shortened by
        /// currReduceCD, unlike AircraftData.CanCast.
        /// </summary>
        public virtual void OnUpdate(int lockstepTurnLength)
        {
            if (CanCast(-1, wingPlaneData.attackspeed))
            {
                AddCastTime(-1);
                battleAttack.CastAttack();
                Singleton<AudioManager>.Instance.PlayAudio(wingPlaneData.shoot_sound_asset);
            }
            if (battleSkill != null && battleSkill.skillData.skill_cd > 0 && CanCast(battleSkill.skillData.id, battleSkill.skillData.skill_cd))
            {
                AddCastTime(battleSkill.skillData.id);
                battleSkill.CastSkill();
            }
        }

        public virtual void CastDeadSkill(object arg)
        {
            battleSkill.CastSkill();
        }

        public void AddCastTime(int id)
        {
            castTimeMap[id] = (float)Singleton<CharacterManager>.Instance.AccumulatedTime;
        }

        /// <summary>
        /// Same rules as AircraftData.CanCast without cooldown reduction: cdTime of zero or less
        /// never casts, and an id never cast is ready.
        /// </summary>
        public bool CanCast(int id, int cdTime)
        {
            if (cdTime <= 0)
            {
                return false;
            }
            return castTimeMap.ContainsKey(id) ? Singleton<CharacterManager>.Instance.AccumulatedTime - castTimeMap[id] >= cdTime : true;
        }

        /// <summary>
        /// Rotates offset into the aircraft's facing, dividing by the direction length so only the
        /// angle counts. Facing (0, 1000) leaves offset (200, -100) unchanged. Facing (1000, 0)
        /// gives x = (0 + -100 * 1000) / 1000 = -100 and y = (0 - 200 * 1000) / 1000 = -200. A zero
        /// direction returns the aircraft position.
        /// </summary>
        public IntVector2 GetCasterPosition()
        {
            IntVector2 direction = GetCasterDirection();
            long length = (long)Mathf.Sqrt(direction.x * direction.x + direction.y * direction.y);
            if (length == 0) return characterData.position;
            IntVector2 casterOffset = new IntVector2();
            casterOffset.x = (offset.x * direction.y + offset.y * direction.x) / length;
            casterOffset.y = (offset.y * direction.y - offset.x * direction.x) / length;
            return characterData.position + casterOffset;
        }

        public IntVector2 GetCasterDirection()
        {
            return this.character.GetCasterDirection();
        }

        /// <summary>
        /// Returns the wing plane's own attribute from its level row, not the aircraft's.
        /// </summary>
        public BattleAttribute GetCasterAttribute()
        {
            return battleAttribute;
        }

        /// <summary>
        /// Returns null rather than an empty list, so wing plane attacks carry no hit buff ids.
        /// </summary>
        public List<int> GetHitBuffIds()
        {
            return null;
        }
    }
}
