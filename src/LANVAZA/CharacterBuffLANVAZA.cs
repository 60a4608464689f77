/*
 * Keeps the list of buffs active on one character and decides what happens when a buff arrives: a
 * buff with the same id stacks, one in the same group competes by level, and any other buff
 * starts. UpdateBuff advances every buff each step and removes those no longer active. Every
 * removal path calls OnFinish, which reverses the buff's attribute change. Init must run first to
 * create the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LANVAZA
{
    public class CharacterBuffLANVAZA
    {
        protected CharacterLANVAZA character;

        protected List<BuffInfoLANVAZA> buffInfos;

        public virtual void Init(CharacterLANVAZA character)
        {
            this.character = character;
            buffInfos = new List<BuffInfoLANVAZA>();
        }

        public virtual void PushBuff(BuffInfoLANVAZA buffInfo)
        {
            if (buffInfo == null)
            {
                return;
            }
            //判定相同Id的BuffInfo
            BuffInfoLANVAZA existsBuff = Find(c => c.Id == buffInfo.Id);
            if (existsBuff != null)
            {
                // Stacking needs a positive limit; with limit 0, a repeated buff is ignored
                // entirely, including the timer refresh. Example: 2 current plies, 3 incoming and
                // limit 4 give maxPlies 4 and two OnAddPlies calls.
                if (existsBuff.Plies > 0 && existsBuff.CurrPlies <= existsBuff.Plies)
                {
                    //最大可叠加层数，取两个Buff层数之和与层数上限中较小的一个
                    var maxPlies = Mathf.Min(existsBuff.CurrPlies + buffInfo.CurrPlies, existsBuff.Plies);
                    //得到最终需要叠加的层数
                    var addPlies = maxPlies - existsBuff.CurrPlies;
                    //设置现有可叠加层数
                    existsBuff.CurrPlies = maxPlies;
                    //遍历Buff属性进行层数处理
                    for (int i = 0; i < addPlies; i++)
                    {
                        existsBuff.OnAddPlies();
                    }
                    // The incoming instance is then dropped without ever running OnStart.
                    existsBuff.OnRefresh();
                }
                return;
            }
            //判定相同组的BuffInfo
            //判断该Buff是否属于组Buff(Group),如果是则会遍历获取到CharacterBuff.buffInfos里的组buff一一对比
            if (buffInfo.Group > 0)
            {
                for (int i = 0; i < buffInfos.Count; i++)
                {
                    if (buffInfos[i].Group == buffInfo.Group)
                    {
                        // A higher-level buff in the group blocks the new one; an equal or lower
                        // one is finished and replaced. Only the first match is checked.
                        if (buffInfos[i].GroupLevel > buffInfo.GroupLevel)
                        {
                            return;
                        }
                        FinishBuff(buffInfos[i]);
                        break;
                    }
                }
            }
            //添加BuffInfo
            buffInfo.OnStart(character);
            // Inactive buffs, such as Instant ones or any on a dead holder, are finished right
            // away and never stored.
            if (buffInfo.IsActive)
            {
                buffInfos.Add(buffInfo);
            }
            else
            {
                buffInfo.OnFinish();
            }
            //多层叠加
            if (buffInfo.CurrPlies > 1)
            {
                // Extra plies of a new buff are added one by one up to its limit. CurrPlies 3 with
                // limit 2 calls OnAddPlies once and sets CurrPlies to 2.
                for (int i = 1; i < buffInfo.CurrPlies; i++)
                {
                    if (i >= buffInfo.Plies)
                    {
                        buffInfo.CurrPlies = i;
                        break;
                    }
                    buffInfo.OnAddPlies();
                }
            }
        }

        public virtual void UpdateBuff(int lockstepTurnLength)
        {
            //通过索引遍历BuffInfos
            for (int i = 0; i < buffInfos.Count; i++)
            {
                buffInfos[i].OnUpdate(lockstepTurnLength);
                // If the list shrank while OnUpdate ran, the index may be past its end.
                if (i >= buffInfos.Count)
                {
                    break;
                }
                if (!buffInfos[i].IsActive)
                {
                    var existsBuff = buffInfos[i];
                    // Removing before OnFinish keeps this buff out of the list that OnFinish
                    // inspects, and i-- revisits the index that now holds the next buff.
                    buffInfos.RemoveAt(i);
                    i--;
                    existsBuff.OnFinish();
                }
            }
        }

        public virtual bool Contains(int buffId)
        {
            return Exists(c => c.Id == buffId);
        }

        public virtual bool Contains(BuffInfoLANVAZA buffInfo)
        {
            return buffInfos.Contains(buffInfo);
        }

        public virtual bool Exists(System.Predicate<BuffInfoLANVAZA> match)
        {
            return buffInfos.Exists(match);
        }

        public virtual BuffInfoLANVAZA Find(System.Predicate<BuffInfoLANVAZA> match)
        {
            return buffInfos.Find(match);
        }

        public virtual List<BuffInfoLANVAZA> FindAll(System.Predicate<BuffInfoLANVAZA> match)
        {
            return buffInfos.FindAll(match);
        }

        public virtual List<BuffInfoLANVAZA> FindAll()
        {
            // Returns the internal list itself, so changes made by the caller alter this
            // character's buffs.
            return buffInfos;
        }

        public virtual void FinishBuff(int buffId)
        {
            int findIndex = buffInfos.FindIndex(c => c.Id == buffId);
            if (findIndex != -1)
            {
                FinishBuff(buffInfos[findIndex]);
            }
        }

        public virtual void FinishBuff(BuffInfoLANVAZA buffInfo)
        {
            // OnFinish runs only when the buff was actually in the list, so finishing a buff twice
            // has no second effect.
            if (buffInfos.Remove(buffInfo))
            {
                buffInfo.OnFinish();
            }
        }

        /// <summary>
        /// 清空所有BuffInfo数据
        /// </summary>
        public virtual void ClearBuffs()
        {
            for (int i = 0; i < buffInfos.Count; i++)
            {
                buffInfos[i].OnFinish();
            }
            buffInfos.Clear();
        }

        public virtual BuffInfoLANVAZA[] GetCanBeLootBuffInfos()
        {
            // Works on a copy, so BeLootBuff can finish buffs while walking the result.
            return System.Array.FindAll(buffInfos.ToArray(), c => c.CanBeLoot == 1);
        }

        public virtual void BeLootBuff(CharacterBuffLANVAZA buffManager)
        {
            BuffInfoLANVAZA[] infos = GetCanBeLootBuffInfos();
            for (int i = 0; i < infos.Length; i++)
            {
                // The taker gets a fresh plain buff with the same id and ply count, pushed before
                // the original is finished here.
                var buff = BuffInfoFactory.CreateBuffInfo(infos[i].Id);
                buff.CurrPlies = infos[i].CurrPlies;
                buffManager.PushBuff(buff);
                FinishBuff(infos[i]);
            }
        }
    }
}
