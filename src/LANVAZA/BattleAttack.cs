/*
 * Turns bullet settings into fired bullets, and holds the battle stats and damage calculation.
 * BattleAttackFactory fills a BattleAttack from one of three config rows, or returns null when
 * that row is null. A caster keeps the BattleAttack and calls CastAttack once per shot. Each call
 * takes a pooled object, wraps it in a Bullet, picks its direction, and hands it the caster's
 * BattleAttribute and the BattleHurtParam. BattleAttribute keeps a base, a flat offset and a
 * percent value for each stat and derives the effective stat from them. GetHurtValue adds a fixed
 * part and an attribute-scaled part, and reduces each by the target's defense unless it is flagged
 * as true damage.
 */
using UnityEngine;
using GameFramework;
using System.Collections.Generic;
using UnityEngine.UI;

namespace LANVAZA
{
    /// <summary>
    /// 角色战斗攻击类接口
    /// </summary>
    public class BattleAttack
    {
		/// <summary>
		/// Supplies the spawn position, the fallback direction, extra hit buff ids and the
		/// attribute snapshot that each bullet receives.
		/// </summary>
		protected IAttackCaster attackCaster;
		/// <summary>
		/// Owner of the shot: its faction decides which aircraft count as scan targets, and its
		/// parent transform becomes the bullet's parent.
		/// </summary>
		protected CharacterLANVAZA character;
		
		/// <summary>
		/// Auto-aim radius; zero or less turns off the nearest-enemy scan. Only the skill-bullet
		/// factory overload sets it, so attacks from the other two overloads fire without aiming.
		/// </summary>
		public int scandistance;
		public int bulletRadius;
		public int bulletMovespeed;
		public int bulletMovedistance;
		/// <summary>
		/// Also forms part of the pool key, so each bullet asset is drawn from its own pool.
		/// </summary>
		public string bulletAsset;
		public string bulletBoomAsset;
		public string bulletBoomSoundAsset;
		public BattleHurtParam battleHurtParam;
		/// <summary>
		/// Buff ids copied into every bullet, ahead of the caster's own hit buffs.
		/// </summary>
		public List<int> hitBuffIds;
		
		public BattleAttack(IAttackCaster castAttacker, CharacterLANVAZA castCharacter)
		{
            // Created here so the factories can AddRange into it without a null check.
            hitBuffIds = new List<int>();
			attackCaster = castAttacker;
			character = castCharacter;
		}
		
		/// <summary>
		/// Spawns one bullet per call. Direction priority is: the nearest enemy aircraft within
		/// scandistance, then the direction argument, then the caster's facing. So when a target is
		/// found, the argument is ignored.
		/// </summary>
		public void CastAttack(IntVector2? direction = null)
        {
            var bulletGameObject = PoolManager.Instance.GetGameObjectElement("POOL_BATTLE_BULLET" + bulletAsset);
            // Re-parented next to the firing character with world position kept. For UI bullets
            // (those with an Image), local scale is then forced back to one, because keeping the
            // world transform under a scaled parent changes the local scale.
            bulletGameObject.transform.SetParent(character.transform.parent, true);
            if (bulletGameObject.GetComponent<Image>() != null)
			{
                bulletGameObject.transform.localScale = Vector3.one;
            }
            Bullet bullet = CharacterManager.Instance.CreateCharacter<Bullet>(bulletGameObject);
            bullet.CharacterData.InitIdentity(character.CharacterData.faction, character.CharacterData.faction, typeof(Bullet).Name);
            // Set before the scan because the scan measures distances from this start position.
            bullet.CharacterData.startPosition = attackCaster.GetCasterPosition();

            CharacterLANVAZA scanCharacter = null;
            if (scandistance > 0)
			{
                // Only Aircraft of other factions are scanned, so monsters are never auto-aimed
                // at.
                var findCharacters = CharacterManager.Instance.FindCharacters<Aircraft>(c => c.CharacterData.faction != character.CharacterData.faction);
                // -1 marks that no target has been accepted yet.
                long shootDistance = -1; 
                for (int i = 0; i < findCharacters.Count; i++)//防止手残范围改太大溢出
				{
                    var distance = IntVector2.SqrScaleDistance(findCharacters[i].CharacterData.position, bullet.CharacterData.startPosition);
                    // The limit is scandistance squared times 1000 squared, widened to long. For
                    // example, scandistance 5 gives 25,000,000, and any enemy whose
                    // SqrScaleDistance from the start is larger is skipped.
                    if (distance > (scandistance * scandistance * 1000L * 1000L))
					{
                        continue;
					}
					// Keeps the closest enemy. Because the comparison is strict, on a tie the one
					// earlier in the list stays.
					if (-1 == shootDistance || shootDistance > distance)
					{
                        scanCharacter = findCharacters[i];
                        shootDistance = distance;
					}
				}
			}
            if (scanCharacter != null)
			{
                // Aims at the target's current position; the raw difference is stored without
                // rescaling here.
                bullet.CharacterData.direction = scanCharacter.CharacterData.position - bullet.CharacterData.startPosition;
			} 
			else if (direction != null)
			{
                bullet.CharacterData.direction = ((IntVector2)direction);
			}
			else
			{
				bullet.CharacterData.direction = attackCaster.GetCasterDirection();
			}
            // The bullet's list gets the attack's configured buffs first, then any from the
            // caster; duplicates are kept.
            bullet.CharacterData.hitBuffIds.AddRange(hitBuffIds);
            var battleHitBuffIds = attackCaster.GetHitBuffIds();
            if (battleHitBuffIds != null)
			{
                bullet.CharacterData.hitBuffIds.AddRange(battleHitBuffIds);
			}
			bullet.CharacterData.InitConfig(bulletRadius, bulletMovespeed, bulletMovedistance);
			bullet.CharacterData.InitAssets(bulletAsset, bulletBoomAsset, bulletBoomSoundAsset);
			// The scanned target (null when none was found) goes with the bullet, along with the
			// caster's current attribute and the shared battleHurtParam. That parameter is null
			// for skill bullets without hurt_params.
			bullet.CharacterData.InitAttribute(character, scanCharacter, attackCaster.GetCasterAttribute(), battleHurtParam);
			
			// Called last, after identity, direction, buffs, config, assets and attributes are all
			// set.
			bullet.InitCompleted();
		}
    }
	
	/// <summary>
	/// Each overload returns null when its config row is null; BattleSkill skips the projectile
	/// when its BattleAttack is null.
	/// </summary>
	public class BattleAttackFactory
    {
        /// <summary>
        /// Maps a skill bullet row, including scan radius and buff ids. hurt_params is positional:
        /// [0] is fixed damage and [1] is the fixed part's true-damage flag (1 means true). [2] is
        /// the attribute type and [3] the ratio, read only when at least four entries exist; [4] is
        /// the additive true-damage flag. With no hurt_params, battleHurtParam stays null.
        /// </summary>
        public static BattleAttack CreateBattleAttack(IAttackCaster castAttacker, CharacterLANVAZA character, lanvaza_skill_bullet skillbulletData)
        {
            if (skillbulletData == null)
            {
                return null;
            }
			
            BattleAttack battleAttack = new BattleAttack(castAttacker, character);
            battleAttack.scandistance = skillbulletData.scandistance;
            battleAttack.bulletRadius = skillbulletData.radius;
            battleAttack.bulletMovespeed = skillbulletData.movespeed;
            battleAttack.bulletMovedistance = skillbulletData.movedistance;
            battleAttack.bulletAsset = skillbulletData.asset;
            battleAttack.bulletBoomAsset = skillbulletData.boom_asset;
            battleAttack.bulletBoomSoundAsset = skillbulletData.boom_sound_asset;
            if (skillbulletData.hurt_params != null && skillbulletData.hurt_params.Length > 0)
            {
                battleAttack.battleHurtParam = new BattleHurtParam();
                battleAttack.battleHurtParam.fixedHurt = skillbulletData.hurt_params[0];
                if (skillbulletData.hurt_params.Length > 1)
                {
                    battleAttack.battleHurtParam.fixedHurt_isTrueDamage = skillbulletData.hurt_params[1] == 1;
                }
                // Type and ratio are read together, so a three-entry array leaves entry [2] unread
                // and the additive part at its defaults.
                if (skillbulletData.hurt_params.Length > 3)
                {
                    battleAttack.battleHurtParam.additiveHurt_attributeType = (BattleAttributeType)skillbulletData.hurt_params[2];
                    battleAttack.battleHurtParam.additiveHurt_ratio = skillbulletData.hurt_params[3];
                }
                if (skillbulletData.hurt_params.Length > 4)
                {
                    battleAttack.battleHurtParam.additiveHurt_isTrueDamage = skillbulletData.hurt_params[4] == 1;
                }
            }
            if (skillbulletData.buff_ids != null)
            {
                battleAttack.hitBuffIds.AddRange(skillbulletData.buff_ids);
            }
			
            return battleAttack;
        }
        
        /// <summary>
        /// The bullet level row supplies radius and asset; the aircraft bullet row supplies speed,
        /// travel distance and impact assets. Damage is 100% of the caster's Att with no fixed
        /// part, and no scan radius or hit buffs are set.
        /// </summary>
        public static BattleAttack CreateBattleAttack(IAttackCaster castAttacker, CharacterLANVAZA character, lanvaza_aircraft_bullet bulletData, lanvaza_bullet_level bulletLevel)
        {
            if (bulletLevel == null)
            {
                return null;
            }
			
            BattleAttack battleAttack = new BattleAttack(castAttacker, character);
            battleAttack.bulletRadius = bulletLevel.radius;
            battleAttack.bulletMovespeed = bulletData.movespeed;
            battleAttack.bulletMovedistance = bulletData.movedistance;
            battleAttack.bulletAsset = bulletLevel.battle_asset;
            battleAttack.bulletBoomAsset = bulletData.boom_asset;
            battleAttack.bulletBoomSoundAsset = bulletData.boom_sound_asset;
            battleAttack.battleHurtParam = new BattleHurtParam();
            battleAttack.battleHurtParam.additiveHurt_attributeType = BattleAttributeType.Att;
            battleAttack.battleHurtParam.additiveHurt_ratio = 100;
			
            return battleAttack;
        }

        /// <summary>
        /// Same damage rule as the aircraft bullet overload, with every bullet value taken from the
        /// single wing plane level row.
        /// </summary>
        public static BattleAttack CreateBattleAttack(IAttackCaster castAttacker, CharacterLANVAZA character, lanvaza_wingplane_level wingPlaneData)
        {
            if (wingPlaneData == null)
            {
                return null;
            }
			
            BattleAttack battleAttack = new BattleAttack(castAttacker, character);
            battleAttack.bulletRadius = wingPlaneData.bullet_radius;
            battleAttack.bulletMovespeed = wingPlaneData.bullet_movespeed;
            battleAttack.bulletMovedistance = wingPlaneData.bullet_movedistance;
            battleAttack.bulletAsset = wingPlaneData.bullet_asset;
            battleAttack.bulletBoomAsset = wingPlaneData.bullet_boom_asset;
            battleAttack.bulletBoomSoundAsset = wingPlaneData.bullet_boom_sound_asset;
            battleAttack.battleHurtParam = new BattleHurtParam();
            battleAttack.battleHurtParam.additiveHurt_attributeType = BattleAttributeType.Att;
            battleAttack.battleHurtParam.additiveHurt_ratio = 100;
			
            return battleAttack;
        }
    }
	
	
	
	/// <summary>
    /// 战斗属性结构
    /// </summary>
	public struct BattleAttribute
	{
		/// <summary>
        /// 基础属性
        /// </summary>
		public int hp_base;
		public int def_base;
		public int att_base;
		public int crit_base;
		public int movespeed_base;
        public int attackspeed_base;

        /// <summary>
        /// 偏移属性（加减的值）
        /// </summary>
        public int hp_offset;
        public int def_offset;
        public int att_offset;
        public int crit_offset;
        public int movespeed_offset;
        public int attackspeed_offset;

        /// <summary>
        /// 百分比属性（乘的百分比）
        /// </summary>
        public int hp_percent;
        public int def_percent;
        public int att_percent;
        public int crit_percent;
        public int movespeed_percent;
        public int attackspeed_percent;
		
		/// <summary>
        /// 当前属性
        /// </summary>
		public int currHp;
		public int currReduceCD;
		
		/// <summary>
		/// Starts with every offset and percent at zero and current HP equal to the base HP.
		/// </summary>
		public BattleAttribute(int hp,int def,int att,int crit,int movespeed,int attackspeed)
		{
			hp_base = hp;
			def_base = def;
			att_base = att;
			crit_base = crit;
			movespeed_base = movespeed;
			attackspeed_base = attackspeed;
			
			hp_offset = 0;
			def_offset = 0;
			att_offset = 0;
            crit_offset = 0;
            movespeed_offset = 0;
            attackspeed_offset = 0;
			
			hp_percent = 0;
			def_percent = 0;
			att_percent = 0;
            crit_percent = 0;
            movespeed_percent = 0;
            attackspeed_percent = 0;
			
			currHp = hp;
			currReduceCD = 0;
		}
		
		public int Hp
		{
			get
			{
				// Effective stat = base + offset + base × percent / 100, floored at zero; the
				// percent scales the base only, not the offset. For example, base 200, offset 30,
				// percent 50 gives 200 + 30 + 100 = 330, while percent −150 with no offset gives
				// 200 − 300, floored to 0. Integer division truncates toward zero.
				return Mathf.Max(0, hp_base + hp_offset + hp_base * hp_percent / 100);
			}
		}
		
		public int Def
		{
			get
			{
				return Mathf.Max(0, def_base + def_offset + def_base * def_percent / 100);
			}
		}
		
		public int Att
		{
			get
			{
				return Mathf.Max(0, att_base + att_offset + att_base * att_percent / 100);
			}
		}
		
		public int Crit
		{
			get
			{
				return Mathf.Max(0, crit_base + crit_offset + crit_base * crit_percent / 100);
			}
		}

        public int MoveSpeed
        {
            get
            {
                return Mathf.Max(0, movespeed_base + movespeed_offset + movespeed_base * movespeed_percent / 100);
            }
        }

        public int AttackSpeeed
        {
            get
            {
                // Uses the same base, offset and percent formula as the other stats.
                return Mathf.Max(0, attackspeed_base + attackspeed_offset + attackspeed_base * attackspeed_percent / 100);
            }
        }
		
        /// <summary>
        /// Base is level plus skin, with the bullet's att and crit added on top. Each SetAttribute
        /// overload replaces only the base values it assigns; offsets, percents and currHp are left
        /// unchanged.
        /// </summary>
        public void SetAttribute(lanvaza_aircraft_level aircraftLevel, lanvaza_aircraft_skin skinData, lanvaza_aircraft_bullet bulletData)
		{
			hp_base = aircraftLevel.hp + skinData.hp;
			def_base = aircraftLevel.def + skinData.def;
			att_base = aircraftLevel.att + skinData.att + bulletData.att;
			crit_base = aircraftLevel.crit + skinData.crit + bulletData.crit;
			movespeed_base = aircraftLevel.movespeed + skinData.movespeed;
            attackspeed_base = aircraftLevel.attackspeed + skinData.attackspeed;
		}
		
		public void SetAttribute(lanvaza_monster monsterData)
		{
			hp_base = monsterData.hp;
			def_base = monsterData.def;
			att_base = monsterData.att;
			crit_base = monsterData.crit;
			movespeed_base = monsterData.movespeed;
            attackspeed_base = monsterData.attackspeed;
		}

        /// <summary>
        /// Wing planes set only attack, crit and attack speed; HP, defense and move speed keep
        /// their previous base values.
        /// </summary>
        public void SetAttribute(lanvaza_wingplane_level wingPlaneLevel)
        {
            att_base = wingPlaneLevel.att;
            crit_base = wingPlaneLevel.crit;
            attackspeed_base = wingPlaneLevel.attackspeed;
        }

        #region 伤害值计算
        /// <summary>
        /// 根据被攻击者的属性、伤害值参数获得该伤害值
        /// </summary>
        /// <returns>The hurt value.</returns>
        /// <param name="hurterDef">Hurter def.</param>
        /// <param name="battleHurtParam">Battle hurt parameter.</param>
        public int GetHurtValue(int hurterDef, BattleHurtParam battleHurtParam)
        {
            return GetHurtValue(hurterDef,
                battleHurtParam.fixedHurt, battleHurtParam.fixedHurt_isTrueDamage,
                battleHurtParam.additiveHurt_attributeType, battleHurtParam.additiveHurt_ratio, battleHurtParam.additiveHurt_isTrueDamage);

        }

        /// <summary>
        /// Damage is the sum of two parts. Unless its true-damage flag is set, each part is reduced
        /// by hurterDef and floored at zero. The additive part is a percentage of one of this
        /// struct's effective stats, chosen by additiveHurt_attributeType. For example, with
        /// hurterDef 20: fixedHurt 50 (not true) gives 30, and Att 330 at ratio 100 (not true)
        /// gives 310, for a total of 340.
        /// </summary>
        public int GetHurtValue(int hurterDef, int fixedHurt, bool fixedHurt_isTrueDamage,
            BattleAttributeType additiveHurt_attributeType, int additiveHurt_ratio, bool additiveHurt_isTrueDamage)
        {
            int hurtValue = 0;

            //计算预设伤害
            if (!fixedHurt_isTrueDamage)
            {
                fixedHurt = (fixedHurt >= hurterDef) ? fixedHurt - hurterDef : 0;
            }
            hurtValue += fixedHurt;

            //计算附加伤害
            switch (additiveHurt_attributeType)
            {
                case BattleAttributeType.Hp:
                    // fixedHurt is reused from here on to hold the additive part.
                    fixedHurt = Hp * additiveHurt_ratio / 100;
                    break;
                case BattleAttributeType.Def:
                    fixedHurt = Def * additiveHurt_ratio / 100;
                    break;
                case BattleAttributeType.Att:
                    fixedHurt = Att * additiveHurt_ratio / 100;
                    break;
                case BattleAttributeType.Crit:
                    fixedHurt = Crit * additiveHurt_ratio / 100;
                    break;
                case BattleAttributeType.MoveSpeed:
                    fixedHurt = MoveSpeed * additiveHurt_ratio / 100;
                    break;
                case BattleAttributeType.AttackSpeeed:
                    fixedHurt = AttackSpeeed * additiveHurt_ratio / 100;
                    break;
                // Any other type adds no additive damage; a zero stays zero after the defense
                // step.
                default:
                    fixedHurt = 0;
                    break;
            }
            if (!additiveHurt_isTrueDamage)
            {
                fixedHurt = (fixedHurt >= hurterDef) ? fixedHurt - hurterDef : 0;
            }
            hurtValue += fixedHurt;

            return hurtValue;
        }
        #endregion
	}
	
	/// <summary>
	/// Damage settings for one attack; the same instance is passed to every bullet that
	/// BattleAttack fires.
	/// </summary>
	public class BattleHurtParam
	{
		public int fixedHurt;
		public bool fixedHurt_isTrueDamage;
		public BattleAttributeType additiveHurt_attributeType;
		public int additiveHurt_ratio;
		public bool additiveHurt_isTrueDamage;
	}
}
