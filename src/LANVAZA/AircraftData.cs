/*
 * Stores an aircraft's per-battle state: areas, revive and level-up buffs, facing and movement
 * vectors, attack, skill, wing planes, energy, level tables and a cooldown map. InitAttributeData
 * sorts the experience table and derives the current level's rows, attribute and BattleAttack.
 * ChangeLevelExperience later moves levelIndex and repeats that derivation. The overrides announce
 * positive changes as CHARACTER_ATTRIBUTE_CHANGE text. moveDirection is rebuilt when direction or
 * move speed changes, so the walls of liveArea stop motion axis by axis. CanCast and AddCastTime
 * share castTimeMap, timed by CharacterManager's accumulated time.
 */
using System;
using UnityEngine;
using GameFramework;
using System.Collections.Generic;

namespace LANVAZA
{
    public class AircraftData : CharacterDataLANVAZA
    {
        public int PlayerAvatarId;
        public string PlayerName;

        public BattleArea bornArea;
        /// <summary>
        /// Set from config in InitConfigData; UpdateMoveDirection keeps movement inside liveArea.
        /// </summary>
        public BattleArea liveArea;
        public int reviveTime;
        public BuffInfoLANVAZA reviveBuff;
        public BuffInfoLANVAZA levelUpBuff;

        public Vector3 eulerAngles;
        /// <summary>
        /// Facing direction; UpdateMoveDirection derives moveDirection from it.
        /// </summary>
        public IntVector2 direction;
        public IntVector2 moveDirection;
        public IntVector2 targetDirection;
        public IntVector2 currentDirection;
        public bool autoAttack;
        public BattleAttack battleAttack;
        public BattleSkill battleSkill;
        public BattleWingPlane[] battleWingPlanes;
        /// <summary>
        /// Starts at energyMaximum through InitEnergyData, and ChangeEnergyValue never raises it
        /// above that maximum.
        /// </summary>
        public int energyValue;
        public int energyMaximum;
        public BuffInfoLANVAZA energyBuff;
        public int energyRecoverRate;
        public int energyConsumeRate;

        public lanvaza_aircraft_skin skinData;
        public lanvaza_aircraft_bullet bulletData;
        public lanvaza_aircraft_level[] aircraftLevels;
        public lanvaza_skin_level[] skinLevels;
        public lanvaza_bullet_level[] bulletLevels;

        /// <summary>
        /// Sorted ascending by battle_level in InitAttributeData. levelIndex points into this
        /// array, and its need_experience values act as cumulative thresholds.
        /// </summary>
        public lanvaza_level_experience[] levelExperiences;

        public int levelIndex;
        /// <summary>
        /// A running total compared against need_experience thresholds, not progress within the
        /// current level.
        /// </summary>
        public int experience;

        public lanvaza_aircraft_level currentAircraftLevel;
        public lanvaza_skin_level currentSkinLevel;
        public lanvaza_bullet_level currentBulletLevel;

        public BattleAttribute beforeCollisionAttribute;

        /// <summary>
        /// Nesting counter: each LockState needs a matching UnLockState before IsStateLocked turns
        /// false.
        /// </summary>
        private int stateLocker;
        /// <summary>
        /// Last cast time per id in CharacterManager.AccumulatedTime units; an id with no entry
        /// counts as never cast.
        /// </summary>
        private Dictionary<int, float> castTimeMap;

        /// <summary>
        /// Only the cooldown map is created here; everything else arrives through the Init methods.
        /// </summary>
        public AircraftData(CharacterLANVAZA character) : base(character)
        {
            castTimeMap = new Dictionary<int, float>();
        }

        public void InitConfigData(battle_area bornAreaData, battle_area liveAreaData, int reviveTime, BuffInfoLANVAZA reviveBuff, BuffInfoLANVAZA levelUpBuff)
        {
            bornArea = new BattleArea(bornAreaData);
            liveArea = new BattleArea(liveAreaData);
            this.reviveTime = reviveTime;
            this.reviveBuff = reviveBuff;
            this.levelUpBuff = levelUpBuff;
        }

        public void InitSkillData(BattleSkill battleSkill)
        {
            this.battleSkill = battleSkill;
        }

        public void InitWingPlaneData(BattleWingPlane[] battleWingPlanes)
        {
            this.battleWingPlanes = battleWingPlanes;
        }

        /// <summary>
        /// Energy starts full at energyMaximum.
        /// </summary>
        public void InitEnergyData(int energyMaximum, BuffInfoLANVAZA energyBuff, int energyRecoverRate, int energyConsumeRate)
        {
            this.energyMaximum = energyMaximum;
            this.energyValue = energyMaximum;
            this.energyBuff = energyBuff;
            this.energyRecoverRate = energyRecoverRate;
            this.energyConsumeRate = energyConsumeRate;
        }

        /// <summary>
        /// The experience array is sorted in place, so the caller's array is reordered too. The
        /// level starts at index 0, and the attribute rows are set before experience, which then
        /// announces CHARACTER_UPDATE_EXP.
        /// </summary>
        public void InitAttributeData(lanvaza_aircraft_skin skinData, lanvaza_aircraft_bullet bulletData,
            lanvaza_aircraft_level[] aircraftLevels, lanvaza_skin_level[] skinLevels, lanvaza_bullet_level[] bulletLevels,
            lanvaza_level_experience[] levelExperiences)
        {
            this.skinData = skinData;
            this.bulletData = bulletData;
            this.aircraftLevels = aircraftLevels;
            this.skinLevels = skinLevels;
            this.bulletLevels = bulletLevels;
            Array.Sort<lanvaza_level_experience>(levelExperiences, delegate (lanvaza_level_experience a, lanvaza_level_experience b)
            {
                return a.battle_level - b.battle_level;
            });
            this.levelExperiences = levelExperiences;
            this.levelIndex = 0;
            ResetLevelAttribute();
            ResetLevelExperience();
        }

        /// <summary>
        /// Finds the aircraft, skin and bullet rows whose battle_level matches the current level
        /// entry and takes the collision radius from the skin row. It then recomputes attributes
        /// and replaces battleAttack with one built for the new bullet row. Each table needs a row
        /// for every level in levelExperiences.
        /// </summary>
        public void ResetLevelAttribute()
        {
            currentAircraftLevel = LANVAZAUtil.Find<lanvaza_aircraft_level>(aircraftLevels, delegate (lanvaza_aircraft_level c) { return c.battle_level == levelExperiences[levelIndex].battle_level; });
            currentSkinLevel = LANVAZAUtil.Find<lanvaza_skin_level>(skinLevels, delegate (lanvaza_skin_level c) { return c.battle_level == levelExperiences[levelIndex].battle_level; });
            this.radius = currentSkinLevel.radius;
            currentBulletLevel = LANVAZAUtil.Find<lanvaza_bullet_level>(bulletLevels, delegate (lanvaza_bullet_level c) { return c.battle_level == levelExperiences[levelIndex].battle_level; });
            attribute.SetAttribute(currentAircraftLevel, skinData, bulletData);
            battleAttack = BattleAttackFactory.CreateBattleAttack(this.character as IAttackCaster, this.character, bulletData, currentBulletLevel);
        }

        /// <summary>
        /// Sets experience to the current level's threshold; for example, at an index whose
        /// need_experience is 250, experience becomes 250.
        /// </summary>
        public void ResetLevelExperience()
        {
            experience = levelExperiences[levelIndex].need_experience;
            character.NotifyEvent("CHARACTER_UPDATE_EXP", null);
        }

        /// <summary>
        /// Adds delta, then scans thresholds from the highest level down and takes the first one
        /// the total reaches. With thresholds 0, 100, 250 and experience 80 + 40 = 120, the result
        /// is index 1. If that differs from levelIndex, the rows are rebuilt and
        /// CHARACTER_LEVEL_CHANGE fires with true for up or false for down. A total below every
        /// threshold leaves the level unchanged.
        /// </summary>
        public void ChangeLevelExperience(int delta)
        {
            this.experience += delta;
            for (int i = levelExperiences.Length - 1; i >= 0; i--)
            {
                if (this.experience >= levelExperiences[i].need_experience)
                {
                    if (levelIndex != i)
                    {
                        bool isLevelUp = levelIndex < i;
                        levelIndex = i;
                        ResetLevelAttribute();
                        character.NotifyEvent("CHARACTER_LEVEL_CHANGE", isLevelUp);
                    }
                    break;
                }
            }
            character.NotifyEvent("CHARACTER_UPDATE_EXP", null);
        }

        public override void ChangeCurrHp(CharacterLANVAZA hurtFrom, int hpDelta)
        {
            base.ChangeCurrHp(hurtFrom, hpDelta);
            // Only healing is announced; damage produces no text.
            if (hpDelta > 0)
            {
                // The format prints positives with a plus sign, negatives with a minus and zero as
                // nothing, so a heal of 30 gives "HP+30".
                string desc = "HP" + hpDelta.ToString("+#;-#;");
                character.NotifyEvent("CHARACTER_ATTRIBUTE_CHANGE", desc);
            }
        }

        public override void ChangeAttributeHp(int fixedValue, int percentValue)
        {
            base.ChangeAttributeHp(fixedValue, percentValue);
            // Announced only when a part is positive. The percent part is dropped when it is zero,
            // so fixed 10 and percent 0 give the label followed by "+10".
            if (fixedValue > 0 || percentValue > 0)
            {
                string desc = "生命上限" + fixedValue.ToString("+#;-#;") + (percentValue == 0 ? null : percentValue.ToString("+#;-#;") + "%");
                character.NotifyEvent("CHARACTER_ATTRIBUTE_CHANGE", desc);
            }
        }

        public override void ChangeAttributeDef(int fixedValue, int percentValue)
        {
            base.ChangeAttributeDef(fixedValue, percentValue);
            if (fixedValue > 0 || percentValue > 0)
            {
                string desc = "防御" + fixedValue.ToString("+#;-#;") + (percentValue == 0 ? null : percentValue.ToString("+#;-#;") + "%");
                character.NotifyEvent("CHARACTER_ATTRIBUTE_CHANGE", desc);
            }
        }

        public override void ChangeAttributeAtt(int fixedValue, int percentValue)
        {
            base.ChangeAttributeAtt(fixedValue, percentValue);
            if (fixedValue > 0 || percentValue > 0)
            {
                string desc = "攻击" + fixedValue.ToString("+#;-#;") + (percentValue == 0 ? null : percentValue.ToString("+#;-#;") + "%");
                character.NotifyEvent("CHARACTER_ATTRIBUTE_CHANGE", desc);
            }
        }

        public override void ChangeAttributeCrit(int fixedValue, int percentValue)
        {
            base.ChangeAttributeCrit(fixedValue, percentValue);
            if (fixedValue > 0 || percentValue > 0)
            {
                string desc = "暴击" + fixedValue.ToString("+#;-#;") + (percentValue == 0 ? null : percentValue.ToString("+#;-#;") + "%");
                character.NotifyEvent("CHARACTER_ATTRIBUTE_CHANGE", desc);
            }
        }

        public override void ChangeAttributeMovespeed(int fixedValue, int percentValue)
        {
            base.ChangeAttributeMovespeed(fixedValue, percentValue);
            // A speed change alters moveDirection, so it is rebuilt before the change is
            // announced.
            UpdateMoveDirection();
            if (fixedValue > 0 || percentValue > 0)
            {
                string desc = "移动速度" + fixedValue.ToString("+#;-#;") + (percentValue == 0 ? null : percentValue.ToString("+#;-#;") + "%");
                character.NotifyEvent("CHARACTER_ATTRIBUTE_CHANGE", desc);
            }
        }

        public override void ChangeAttributeAttackSpeeed(int fixedValue, int percentValue)
        {
            base.ChangeAttributeAttackSpeeed(fixedValue, percentValue);
            if (fixedValue > 0 || percentValue > 0)
            {
                string desc = "攻击速度" + fixedValue.ToString("+#;-#;") + (percentValue == 0 ? null : percentValue.ToString("+#;-#;") + "%");
                character.NotifyEvent("CHARACTER_ATTRIBUTE_CHANGE", desc);
            }
        }

        public override void ChangeAttributeCurReduceCD(int fixedValue, int percentValue)
        {
            base.ChangeAttributeCurReduceCD(fixedValue, percentValue);
            if (fixedValue > 0 || percentValue > 0)
            {
                // Only the percent part appears in this text, although a positive fixed value
                // alone also triggers it.
                string desc = "冷却时间" + (percentValue == 0 ? null : percentValue.ToString("+#;-#;") + "%");
                character.NotifyEvent("CHARACTER_ATTRIBUTE_CHANGE", desc);
            }
        }

        /// <summary>
        /// Capped at energyMaximum: with maximum 100, value 90 and delta +30, the new value is 100.
        /// </summary>
        public void ChangeEnergyValue(int delta)
        {
            int newEnergy = Mathf.Min(energyValue + delta, energyMaximum);
            if (this.energyValue != newEnergy)
            {
                this.energyValue = newEnergy;
            }
        }

        public void UpdatePosition(int xPosition, int yPosition)
        {
            this.position.Set(xPosition, yPosition);
            character.NotifyEvent("CHARACTER_UPDATE_POSITION", this);
        }

        public void UpdateDirection(int xDirection, int yDirection)
        {
            this.direction.Set(xDirection, yDirection);
            UpdateMoveDirection();
            character.NotifyEvent("CHARACTER_UPDATE_DIRECTION", this);
        }

        /// <summary>
        /// Starts from the facing, applies MoveSpeed through Set, then zeroes each axis that would
        /// push past liveArea shrunk by the radius. Bounds and radius are multiplied by 1000 to
        /// match position units, so left 0 and radius 2 block leftward motion once x is below 2000.
        /// Each blocked axis raises CHARACTER_COLLISION_WALL, so a corner raises it twice.
        /// </summary>
        public void UpdateMoveDirection()
        {
            moveDirection = direction;
            moveDirection.Set(attribute.MoveSpeed);
            if ((position.x < ((liveArea.left + radius) * 1000L) && direction.x < 0L)
                || (position.x > ((liveArea.right - radius) * 1000L) && direction.x > 0L))
            {
                moveDirection.x = 0;
                character.NotifyEvent("CHARACTER_COLLISION_WALL", null);
            }
            if ((position.y > ((liveArea.top - radius) * 1000L) && direction.y > 0L)
                || (position.y < ((liveArea.bottom + radius) * 1000L) && direction.y < 0))
            {
                moveDirection.y = 0;
                character.NotifyEvent("CHARACTER_COLLISION_WALL", null);
            }
        }

        /// <summary>
        /// Vector2.Angle gives the unsigned angle to up (0 to 180), so the side sets the sign: (1,
        /// 0) gives z = -90 and (-1, 0) gives z = 90. A zero vector keeps the previous angles but
        /// still raises the event.
        /// </summary>
        public void UpdateEulerAngles(int xDirection, int yDirection)
        {
            Vector2 v2 = new Vector2(xDirection, yDirection);
            if (v2 != Vector2.zero)
            {
                float angle = Vector2.Angle(Vector2.up, v2);
                eulerAngles = new Vector3(0, 0, v2.x > 0 ? -angle : angle);
            }
            character.NotifyEvent("CHARACTER_UPDATE_EULERANGLES", this);
        }

        public void LockState()
        {
            stateLocker++;
        }

        /// <summary>
        /// Never drops below zero, so extra unlocks have no effect.
        /// </summary>
        public void UnLockState()
        {
            if (stateLocker > 0)
            {
                stateLocker--;
            }
        }

        public bool IsStateLocked()
        {
            return stateLocker > 0;
        }

        /// <summary>
        /// Clears all outstanding locks at once, whatever the count.
        /// </summary>
        public void ResetStateLock()
        {
            stateLocker = 0;
        }

        public void AddCastTime(int id)
        {
            castTimeMap[id] = (float)Singleton<CharacterManager>.Instance.AccumulatedTime;
        }

        /// <summary>
        /// A cooldown of zero or less never casts, and an id never cast is ready. Negative ids
        /// compare raw elapsed time with cdTime. Other ids shorten cdTime by the currReduceCD
        /// percent: cdTime 10 with currReduceCD 20 needs elapsed * 100 &gt;= 800, that is 8 units.
        /// </summary>
        public bool CanCast(int id, int cdTime)
        {
            if (cdTime <= 0)
            {
                return false;
            }
            return castTimeMap.ContainsKey(id) ?
                    (id < 0 ? (Singleton<CharacterManager>.Instance.AccumulatedTime - castTimeMap[id] >= cdTime)
                    : (Singleton<CharacterManager>.Instance.AccumulatedTime - castTimeMap[id]) * 100 >= cdTime * (100 - attribute.currReduceCD))
                    : true;
        }

        /// <summary>
        /// Time since the id was last cast, or float.MaxValue when it was never cast.
        /// </summary>
        public float GetCastInterval(int id)
        {
            return castTimeMap.ContainsKey(id) ?
                    (Singleton<CharacterManager>.Instance.AccumulatedTime - castTimeMap[id])
                    : float.MaxValue;
        }

        /// <summary>
        /// Storing float.MinValue makes the elapsed time huge, so the next CanCast for this id
        /// passes whenever cdTime is positive.
        /// </summary>
        public void RefreshCd(int id)
        {
            castTimeMap[id] = float.MinValue;
        }

        /// <summary>
        /// Resets every recorded id except -1, which keeps its timing, then announces the refresh.
        /// Ids never cast are already ready and stay absent from the map.
        /// </summary>
        public void RefreshAllCd()
        {
            List<int> castIds = new List<int>(castTimeMap.Keys);
            for (int i = 0; i < castIds.Count; i++)
            {
                if (castIds[i] == -1)
                {
                    continue;
                }
                castTimeMap[castIds[i]] = float.MinValue;
            }
            string desc = "刷新CD";
            character.NotifyEvent("CHARACTER_ATTRIBUTE_CHANGE", desc);
        }
    }
}
