/*
 * Holds one buff on one character: its lifetime rule, attribute change, damage over time, extra
 * attack damage, target selection and visual effect, all read from a config row.
 * CharacterBuffLANVAZA drives it: OnStart runs once when the buff is added, OnAddPlies runs for
 * each extra ply, OnUpdate runs each step, OnRefresh runs on re-application, and OnFinish runs
 * when the buff ends. IsActive decides whether the buff stays. Each ply applies the attribute
 * change once, and OnFinish reverses all of them together.
 */
using UnityEngine;
using GameFramework;

namespace LANVAZA
{
    public class BuffInfoLANVAZA
    {
        /// <summary>
        /// Starts at 1 because OnStart applies one ply; PushBuff raises it when stacking.
        /// </summary>
        protected int currPlies = 1;

        protected CharacterLANVAZA character;

        protected int id;
        protected int group;
        protected int groupLevel;
        protected int canBeLoot;
        protected int plies;
        /// <summary>
        /// Progress toward the end condition: elapsed time for TimeOver, current HP percent for
        /// Healing.
        /// </summary>
        protected int endValue;
        protected int endCondition;
        protected BuffEndType endType;

        protected BuffWorkOn buffWorkOn;
        protected BuffAttribute buffAttribute;
        protected BuffDot buffDot;
        protected BuffAttackExtraHurt buffAttackExtraHurt;

        protected BuffEffectType effectType;
        protected string effectAssetName;
        protected int effectDestroyDelay;
        protected GameObject effectObject;

        public BuffInfoLANVAZA(lanvaza_buff buffConfig)
        {
            // Each part is null when its config params are absent, and the methods below skip null
            // parts. buffWorkOn is never null, because BuildBuffWorkOn falls back to targeting the
            // holder.
            buffAttribute = BuffAttribute.BuildBuffAttribute(buffConfig.attribute_params);
            buffAttackExtraHurt = BuffAttackExtraHurt.BuildBuffAttackExtraHurt(buffConfig.attack_extra_hurt_params);
            buffDot = BuffDot.BuildBuffDot(buffConfig.dot_params);
            buffWorkOn = BuffWorkOn.BuildBuffWorkOn(buffConfig.work_on_params);
            endType = (BuffEndType)buffConfig.end_type;
            endCondition = buffConfig.end_condition;
            id = buffConfig.id;
            group = buffConfig.group;
            groupLevel = buffConfig.group_level;
            canBeLoot = buffConfig.can_be_loot;
            plies = buffConfig.plies;
            effectType = (BuffEffectType)buffConfig.buff_effect;
            effectAssetName = buffConfig.effect_asset;
            effectDestroyDelay = buffConfig.effect_destroy_delay;
        }

        #region
        public virtual int Id
        {
            get { return id; }
        }
        public virtual int Group
        {
            get { return group; }
        }
        public virtual int GroupLevel
        {
            get { return groupLevel; }
        }
        public virtual int CanBeLoot
        {
            get { return canBeLoot; }
        }
        public virtual int Plies
        {
            // A negative configured limit means unlimited and is reported as int.MaxValue, so the
            // min-based stacking in PushBuff still works.
            get { return plies < 0 ? int.MaxValue : plies; }
        }
        public virtual int CurrPlies
        {
            get { return currPlies; }
            set { currPlies = value; }
        }
        public BuffEffectType EffectType
        {
            get { return effectType; }
        }
        public virtual bool IsActive
        {
            get
            {
                if (!character.IsAlive)
                {
                    return false;
                }
                switch (endType)
                {
                    // Instant buffs are inactive right after OnStart, so PushBuff finishes them at
                    // once. OnFinish reverses their attribute change, leaving the immediate DOT
                    // hit and the start effects.
                    case BuffEndType.Instant:
                        return false;
                    case BuffEndType.Continue:
                        return true;
                    case BuffEndType.TimeOver:
                        return endValue < endCondition;
                    // Active while the HP percent stays below end_condition: with 80, the buff
                    // ends at the first update where HP is 80% or more. endValue is 0 after
                    // OnStart, so the buff lasts at least until that update.
                    case BuffEndType.Healing:
                        return endValue < endCondition;
                    default:
                        return false;
                }
            }
        }
        #endregion

        #region
        public virtual void OnStart(CharacterLANVAZA character)
        {
            this.character = character;
            endValue = 0;
            // Runs before the first DOT hit so that an area target has the holder's current
            // position.
            buffWorkOn.OnUpdate(character, 0);

            // Applies exactly one ply here; further plies come through OnAddPlies, which keeps the
            // number of applications equal to CurrPlies.
            ExecuteAttribute(1);
            ExecuteDot();

            if (!string.IsNullOrEmpty(effectAssetName))
            {
                var poolName = "Pool_" + effectAssetName;
                // The pool for an effect asset is created the first time it is needed, and later
                // buffs reuse it.
                if (!Singleton<PoolManager>.Instance.ExistsGameObjectPool(poolName))
                {
                    GameObject effectPrefab = Singleton<LoadAssetManager>.Instance.LoadAsset<GameObject>(effectAssetName);
                    Singleton<PoolManager>.Instance.CreateGameObjectPool(poolName, effectPrefab, 1, 0);
                }
                effectObject = Singleton<PoolManager>.Instance.GetGameObjectElement(poolName);
                if (character.CharacterData.type == "Aircraft")
                {
                    effectObject.transform.SetParent((character as Aircraft).CharacterModel.Model, true);
                }
                else
                {
                    effectObject.transform.SetParent(character.transform, true);
                }
                effectObject.transform.localEulerAngles = Vector3.zero;
                effectObject.transform.localPosition = new Vector3(0, 0, effectObject.transform.localPosition.z);
                // For this id, the effect is then moved to the holder's parent while keeping its
                // world placement, so it stays put instead of following the holder.
                if (id == 20060)
                {
                    effectObject.transform.SetParent(character.transform.parent, true);
                }
            }

            if (effectType == BuffEffectType.Stealth)
            {
                character.NotifyEvent("CHARACTER_HIDE_MODEL", null);
            }
            else if (effectType == BuffEffectType.ResetCD && character.CharacterData.type == "Aircraft")
            {
                (character as Aircraft).CharacterData.RefreshAllCd();
            }
        }

        public virtual void OnAddPlies()
        {
            // Each added ply repeats OnStart's per-ply work: one attribute application and one
            // immediate DOT hit.
            buffWorkOn.OnUpdate(character, 0);
            ExecuteAttribute(1);
            ExecuteDot();
        }

        public virtual void OnUpdate(int lockstepTurnLength)
        {
            // The order matters. The area position is updated first so the DOT tick targets where
            // the holder is now, then the DOT runs, then end progress is updated, which the caller
            // checks afterwards through IsActive.
            buffWorkOn.OnUpdate(character, lockstepTurnLength);
            CheckExecuteDot(lockstepTurnLength);
            if (endType == BuffEndType.TimeOver)
            {
                endValue += lockstepTurnLength;
            }
            else if (endType == BuffEndType.Healing)
            {
                endValue = character.CharacterData.GetCurrentHpPercent();
            }
        }

        /// <summary>
        /// Adds to the elapsed value, so for TimeOver buffs it brings the end closer.
        /// </summary>
        public virtual void ReduceTime(int deltaTime)
        {
            endValue += deltaTime;
        }

        /// <summary>
        /// Re-application resets only a TimeOver timer; other end types are unchanged.
        /// </summary>
        public virtual void OnRefresh()
        {
            if (endType == BuffEndType.TimeOver)
            {
                endValue = 0;
            }
        }

        public virtual void OnFinish()
        {
            // Removes every applied ply in one call, matching the one application per ply made by
            // OnStart and OnAddPlies.
            ExecuteAttribute(-CurrPlies);
            if (effectObject)
            {
                DestroyEffectObject();
            }
            if (effectType == BuffEffectType.Stealth)
            {
                // The model reappears only if no other stealth buff remains. UpdateBuff and
                // FinishBuff remove this buff from the list first, so it doesn't count itself.
                if (!character.CharacterBuff.Exists(c=>c.EffectType == BuffEffectType.Stealth))
                {
                    character.NotifyEvent("CHARACTER_SHOW_MODEL", null);
                }
            }
        }

        protected virtual void DestroyEffectObject()
        {
            // Effects of this id were detached in OnStart and are not returned to the pool here.
            if (id == 20060)
            {
                return;
            }
            var poolName = "Pool_" + effectAssetName;
            if (effectDestroyDelay > 0)
            {
                Singleton<PoolManager>.Instance.PushGameObjectElement(poolName, effectObject, (float)effectDestroyDelay);
            }
            else
            {
                Singleton<PoolManager>.Instance.PushGameObjectElement(poolName, effectObject);
            }
            effectObject = null;
        }

        /// <summary>
        /// 属性变化，不考虑层数，要传入层数参数
        /// </summary>
        protected virtual void ExecuteAttribute(int plies)
        {
            if (buffAttribute == null)
            {
                return;
            }
            buffAttribute.ExecuteAttribute(character.CharacterData, plies);
        }

        protected virtual void CheckExecuteDot(int lockstepTurnLength)
        {
            if (buffDot == null)
            {
                return;
            }
            // Targets are chosen fresh on every call, so characters that enter or leave the area
            // between ticks are picked up.
            var characters = buffWorkOn.GetWorkOnCharacters(character);
            if (characters == null)
            {
                // A null result covers unknown target settings: the tick is skipped and no time
                // accumulates.
                return;
            }
            buffDot.OnUpdateTime(lockstepTurnLength, characters, character, character.CharacterData.attribute, currPlies);
        }

        protected virtual void ExecuteDot()
        {
            if (buffDot == null)
            {
                return;
            }
            var characters = buffWorkOn.GetWorkOnCharacters(character);
            if (characters == null)
            {
                return;
            }
            buffDot.ExecuteDot(characters, character, character.CharacterData.attribute, currPlies);
        }

        /// <summary>
        /// Returns null when the config had no extra-hurt params.
        /// </summary>
        public virtual BuffAttackExtraHurt GetBuffAttackExtraHurt()
        {
            return buffAttackExtraHurt;
        }

        public virtual void SetBuffInfoId(int id)
        {
            this.id = id;
        }
        #endregion
    }
}
