/*
 * Runs skill casts: each BattleSkill applies its buffs to its own character, fires its optional
 * BattleAttack and plays the cast sound. LaserSkill overrides CastSkill to start a timed window.
 * Its OnUpdate, fed the step length, then pushes target buffs onto each enemy inside a rectangle
 * in front of the caster at every interval until the duration ends. ShotgunSkill fires its attack
 * in eight fixed directions from a single cast.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    /// <summary>
    /// 角色战斗技能类接口
    /// </summary>
    public class BattleSkill
    {
        protected ISkillCaster skillCaster;
		protected CharacterLANVAZA character;
		
		public lanvaza_skill skillData;
        public BuffInfoLANVAZA[] skillBuffs;
        public BattleAttack battleAttack;
		
        public BattleSkill(ISkillCaster skillCaster, CharacterLANVAZA character, lanvaza_skill skillData, BuffInfoLANVAZA[] skillBuffs, BattleAttack battleAttack)
		{
			this.skillCaster = skillCaster;
            this.character = character;
			this.skillData = skillData;
            this.skillBuffs = skillBuffs;
            this.battleAttack = battleAttack;
		}
		
		/// <summary>
		/// Order is own buffs, then the projectile, then sound; battleAttack is null when its
		/// factory received no config.
		/// </summary>
		public virtual void CastSkill()
        {
			if (skillBuffs != null && skillBuffs.Length > 0)
			{
				for (int i = 0; i < skillBuffs.Length; i++)
                {
                    character.CharacterBuff.PushBuff(skillBuffs[i]);
				}
			}
			
			if (battleAttack != null)
			{
				battleAttack.CastAttack();
			}

            AudioManager.Instance.PlayAudio(skillData.cast_sound_asset);
        }
		
		/// <summary>
		/// 被表现层调用，传入逻辑帧时间，更新对战内技能
		/// </summary>
		/// <param name="lockstepTurnLength"></param>
		public virtual void OnUpdate(int lockstepTurnLength)
        {
			
        }
    }
	
	/// <summary>
    /// 激光技能
    /// </summary>
    public class LaserSkill : BattleSkill
    {
        /// <summary>
        /// True from CastSkill until an update finds totalTime past duration.
        /// </summary>
        protected bool isCast;

        protected int duration;
        protected int interval;

        protected int totalTime;
        /// <summary>
        /// Time accumulated toward the next interval tick.
        /// </summary>
        protected int remainingTime;

        protected int forwardOffset;
        /// <summary>
        /// Stored times 1000 after integer halving; for example, width 7 becomes 3, then 3000.
        /// </summary>
        protected long rectangleHalfWidth;
        protected long rectangleHalfLength;

        public lanvaza_buff[] targetBuffConfigs;

        /// <summary>
        /// 激光技能构造
        /// </summary>
        /// <param name="skillCaster">施法者</param>
        /// <param name="skillData">技能配置</param>
        /// <param name="skillBuff">释放者BUFFInfo配置</param>
        /// <param name="targetBuffConfigs">检测目标技能BUFF配置(可变参数，数目无限制)</param>
        public LaserSkill(ISkillCaster skillCaster, CharacterLANVAZA character, lanvaza_skill skillData, BuffInfoLANVAZA skillBuff, lanvaza_buff[] targetBuffConfigs, BattleAttack battleAttack)
            : base(skillCaster, character, skillData, new BuffInfoLANVAZA[] { skillBuff }, battleAttack)
        {
            this.targetBuffConfigs = targetBuffConfigs;
        }

        public void InitConfig(int duration, int interval, int width, int length)
        {
            this.duration = duration;
            this.interval = interval;
            // Distance from the caster to the centre of the hit rectangle: half the configured
            // length.
            forwardOffset = length / 2;
            rectangleHalfWidth = width / 2 * 1000L;
            rectangleHalfLength = length / 2 * 1000L;
        }

        public override void CastSkill()
        {
            // Resetting the timers here makes a recast restart the full duration.
            isCast = true;
            totalTime = 0;
            remainingTime = 0;
            base.CastSkill();
        }

        /// <summary>
        /// 更新技能
        /// </summary>
        public override void OnUpdate(int lockstepTurnLength)
        {
            if (isCast)
            {
                totalTime += lockstepTurnLength;
                remainingTime += lockstepTurnLength;
                // The update that pushes totalTime past duration does no hit check; it only ends
                // the cast.
                if (totalTime <= duration)
                {
                    // The comparison is strict, so a remainder equal to interval waits for the
                    // next update. One long step can run several ticks: interval 100 with a 250
                    // step gives two ticks and leaves 50.
                    while (remainingTime > interval)
                    {
                        remainingTime -= interval;

                        // Re-read on each tick so the beam follows the caster's facing; character
                        // position plus direction is the rectangle centre.
                        var direction = skillCaster.GetCasterDirection();
                        direction.Set(forwardOffset);
                        var characters = CharacterManager.Instance.FindCharacters<CharacterLANVAZA>(c =>
                        {
                            // Only living aircraft and monsters of other factions are hit.
                            if (c.CharacterData.type != "Aircraft" && c.CharacterData.type != "Monster")
                            {
                                return false;
                            }
                            if (c.CharacterData.faction == character.CharacterData.faction)
                            {
                                return false;
                            }
                            if (!c.IsAlive)
                            {
                                return false;
                            }
                            // The cross product of direction with (centre − target) bounds the
                            // sideways distance, and the dot product bounds the distance along the
                            // beam. Both limits are multiplied by forwardOffset * 1000.
                            return (Mathf.Abs(IntVector2.Cross(direction, character.CharacterData.position + direction - c.CharacterData.position)) <= rectangleHalfWidth * forwardOffset * 1000 && Mathf.Abs(IntVector2.Dot(direction, character.CharacterData.position + direction - c.CharacterData.position)) <= rectangleHalfLength * forwardOffset * 1000);
                        });
                        for (int i = 0; i < characters.Count; i++)
                        {
                            for (int j = 0; j < targetBuffConfigs.Length; j++)
                            {
                                // Each target gets a new BuffInfo20 per target buff config on
                                // every tick, built from the caster's attribute.
                                characters[i].CharacterBuff.PushBuff(new BuffInfo20(targetBuffConfigs[j], character.CharacterData.attribute));
                            }
                        }
                    }
                }
                else
                {
                    isCast = false;
                }
            }
        }
    }
	
	/// <summary>
    /// 霰弹枪技能
    /// </summary>
    public class ShotgunSkill : BattleSkill
    {
        public ShotgunSkill(ISkillCaster skillCaster, CharacterLANVAZA character, lanvaza_skill skillData, BuffInfoLANVAZA[] skillBuffs, BattleAttack battleAttack)
            : base(skillCaster, character, skillData, skillBuffs, battleAttack)
        {
            
        }
        
        /// <summary>
        /// Repeats the base cast, but fires eight bullets along the four axes and four diagonals.
        /// Because CastAttack prefers a scanned target, when scandistance is positive and an enemy
        /// is in range, all eight bullets aim at that enemy instead.
        /// </summary>
        public override void CastSkill()
        {
            if (skillBuffs != null && skillBuffs.Length > 0)
            {
                for (int i = 0; i < skillBuffs.Length; i++)
                {
                    character.CharacterBuff.PushBuff(skillBuffs[i]);
                }
            }

            if (battleAttack != null)
            {
                battleAttack.CastAttack(new IntVector2(0, 1));
                battleAttack.CastAttack(new IntVector2(0, -1));
                battleAttack.CastAttack(new IntVector2(1, 1));
                battleAttack.CastAttack(new IntVector2(1, 0));
                battleAttack.CastAttack(new IntVector2(1, -1));
                battleAttack.CastAttack(new IntVector2(-1, 1));
                battleAttack.CastAttack(new IntVector2(-1, 0));
                battleAttack.CastAttack(new IntVector2(-1, -1));
            }

            AudioManager.Instance.PlayAudio(skillData.cast_sound_asset);
        }
    }
}
