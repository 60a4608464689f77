/*
 * Shared combat data for characters: the BattleAttribute record and the rules that change it. HP
 * changes go through ChangeCurrHp, which clamps, reports kills to BattleInfoController and raises
 * CHARACTER_UPDATE_HP. OnHit and OnDOT compute damage from the attacker's attribute and this
 * character's Def before calling it. ChangeAttributeValue routes stat changes to per-stat methods
 * that adjust the offset and percent fields.
 */
using GameFramework;
using System.Collections.Generic;
using UnityEngine;

namespace LANVAZA {
    public class CharacterDataLANVAZA : CharacterData
    {
        protected CharacterLANVAZA character;

        public BattleAttribute attribute;

        public CharacterDataLANVAZA(CharacterLANVAZA character)
        {
            this.character = character;
        }

        /// <summary>
        /// Integer percent, truncated: currHp 45 of Hp 120 gives 4500/120 = 37.
        /// </summary>
        public virtual int GetCurrentHpPercent()
        {
            return this.attribute.currHp * 100 / this.attribute.Hp;
        }

        /// <summary>
        /// Applies a signed delta and clamps the result to [0, Hp]. Kill reporting is checked on
        /// every call that leaves HP at zero with a known attacker.
        /// </summary>
        public virtual void ChangeCurrHp(CharacterLANVAZA hurtFrom, int hpDelta)
        {
            this.attribute.currHp += hpDelta;
            this.attribute.currHp = Mathf.Clamp(this.attribute.currHp, 0, this.attribute.Hp);
            // An aircraft killing another aircraft, not itself, records the kill. It then calls
            // BeLootBuff on the victim's buffs with the killer's buffs, and pushes the global kill
            // buff onto the killer.
            if (this.attribute.currHp <= 0 && hurtFrom != null && hurtFrom.CharacterData.type == "Aircraft" && this.type == "Aircraft" && hurtFrom != this.character)
            {
                Singleton<BattleInfoController>.Instance.AddBattleKillInfo(new BattleKillInfo(hurtFrom as Aircraft, this.character as Aircraft));
                this.character.CharacterBuff.BeLootBuff(hurtFrom.CharacterBuff);
                hurtFrom.CharacterBuff.PushBuff(BuffInfoFactory.CreateBuffInfo(SingletonPtr<ConfigData>.Instance.lanvaza_global.kill_buff_id));
            }

            // Monster kills by an aircraft are recorded only for monsters that have an AI.
            if (this.attribute.currHp <= 0 && hurtFrom != null && hurtFrom.CharacterData.type == "Aircraft" && this.type == "Monster" && this.character.CharacterAI != null)
            {
                Singleton<BattleInfoController>.Instance.AddKillMonsterInfo(new KillMonsterInfo(hurtFrom as Aircraft, this.character as Monster));
            }

            // Raised on every call, even for a zero delta; the aircraft live state uses it to
            // detect death.
            this.character.NotifyEvent("CHARACTER_UPDATE_HP", this);
        }

        /// <summary>
        /// Updates offset and percent, then adjusts current HP. A positive delta heals by that
        /// amount: hp_base 1000 with percentValue 10 heals 100. A negative delta lowers current HP
        /// only if it now exceeds the new Hp, pulling it down to that maximum.
        /// </summary>
        public virtual void ChangeAttributeHp(int fixedValue, int percentValue)
        {
            this.attribute.hp_offset += fixedValue;
            this.attribute.hp_percent += percentValue;
            int hpDelta = fixedValue + this.attribute.hp_base * percentValue / 100;
            if (hpDelta > 0)
            {
                this.ChangeCurrHp(null, hpDelta);
            }
            else if (hpDelta < 0 && this.attribute.Hp < this.attribute.currHp)
            {
                this.ChangeCurrHp(null, this.attribute.Hp - this.attribute.currHp);
            }
        }

        public virtual void ChangeAttributeDef(int fixedValue, int percentValue)
        {
            this.attribute.def_offset += fixedValue;
            this.attribute.def_percent += percentValue;
        }

        public virtual void ChangeAttributeAtt(int fixedValue, int percentValue)
        {
            this.attribute.att_offset += fixedValue;
            this.attribute.att_percent += percentValue;
        }

        public virtual void ChangeAttributeCrit(int fixedValue, int percentValue)
        {
            this.attribute.crit_offset += fixedValue;
            this.attribute.crit_percent += percentValue;
        }

        public virtual void ChangeAttributeMovespeed(int fixedValue, int percentValue)
        {
            this.attribute.movespeed_offset += fixedValue;
            this.attribute.movespeed_percent += percentValue;
        }

        public virtual void ChangeAttributeAttackSpeeed(int fixedValue, int percentValue)
        {
            this.attribute.attackspeed_offset += fixedValue;
            this.attribute.attackspeed_percent += percentValue;
        }

        public virtual void ChangeAttributeCurReduceCD(int fixedValue, int percentValue)
        {
            this.attribute.currReduceCD += percentValue;
        }

        /// <summary>
        /// Attribute types without a case are ignored.
        /// </summary>
        public virtual void ChangeAttributeValue(BattleAttributeType type, int fixedValue, int percentValue)
        {
            switch (type)
            {
                case BattleAttributeType.Hp:
                    this.ChangeAttributeHp(fixedValue, percentValue);
                    break;
                case BattleAttributeType.Def:
                    this.ChangeAttributeDef(fixedValue, percentValue);
                    break;
                case BattleAttributeType.Att:
                    this.ChangeAttributeAtt(fixedValue, percentValue);
                    break;
                case BattleAttributeType.Crit:
                    this.ChangeAttributeCrit(fixedValue, percentValue);
                    break;
                case BattleAttributeType.MoveSpeed:
                    this.ChangeAttributeMovespeed(fixedValue, percentValue);
                    break;
                case BattleAttributeType.AttackSpeeed:
                    this.ChangeAttributeAttackSpeeed(fixedValue, percentValue);
                    break;
                case BattleAttributeType.ReduceCD:
                    this.ChangeAttributeCurReduceCD(fixedValue, percentValue);
                    break;
            }
        }

        /// <summary>
        /// One DOT tick. It does nothing while any invincible buff is active. Otherwise the
        /// dotter's hurt value against this Def, times the stack count, is subtracted, and that
        /// damage is returned.
        /// </summary>
        public virtual int OnDOT(CharacterLANVAZA hurtFrom, BattleAttribute dotterAttribute, BuffDot buffDot, int plies)
        {
            CharacterBuffLANVAZA characterBuff = this.character.CharacterBuff;
            if (characterBuff != null && characterBuff.Exists((BuffInfoLANVAZA c) => c.EffectType == BuffEffectType.Invincible))
            {
                return 0;
            }
            int hurt = dotterAttribute.GetHurtValue(this.attribute.Def, buffDot.battleHurtParam) * plies;
            this.ChangeCurrHp(hurtFrom, -hurt);
            return hurt;
        }

        /// <summary>
        /// Invincibility is checked before the crit roll, so an invincible target draws no random
        /// number. hurtFrom and its CharacterBuff are dereferenced without a null check.
        /// </summary>
        public virtual int OnHit(CharacterLANVAZA hurtFrom, BattleAttribute hitterAttribute, BattleHurtParam battleHurtParam)
        {
            CharacterBuffLANVAZA characterBuff = this.character.CharacterBuff;
            if (characterBuff != null && characterBuff.Exists((BuffInfoLANVAZA c) => c.EffectType == BuffEffectType.Invincible))
            {
                return 0;
            }
            int hurt = hitterAttribute.GetHurtValue(this.attribute.Def, battleHurtParam);
            List<BuffInfoLANVAZA> attackerBuffs = hurtFrom.CharacterBuff.FindAll();
            // Each attacker buff with an extra-hurt part adds its own hurt value times its plies.
            // For example, base 100 plus a buff worth 20 at 3 plies gives 160.
            for (int i = 0; i < attackerBuffs.Count; i++)
            {
                BuffAttackExtraHurt buffAttackExtraHurt = attackerBuffs[i].GetBuffAttackExtraHurt();
                if (buffAttackExtraHurt != null)
                {
                    hurt += hitterAttribute.GetHurtValue(this.attribute.Def, buffAttackExtraHurt.battleHurtParam) * attackerBuffs[i].CurrPlies;
                }
            }
            // A crit doubles the total, extra hurt included. It happens when GetNextRandom(0,
            // 1000) returns a value below Crit, so with Crit 250 such a draw turns 160 into 320.
            int critMultiple = (Singleton<GameFramework.CharacterManager>.Instance.GetNextRandom(0, 1000) < hitterAttribute.Crit) ? 2 : 1;
            hurt *= critMultiple;
            this.ChangeCurrHp(hurtFrom, -hurt);
            return hurt;
        }
    }
}
