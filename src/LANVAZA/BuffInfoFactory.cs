/*
 * Builds buff instances from config rows looked up by id. Without an attribute it makes a plain
 * BuffInfoLANVAZA; with one it makes a BuffInfo20 that keeps that attribute.
 */
using System;

namespace LANVAZA
{
    public class BuffInfoFactory
    {
        /// <summary>
        /// BeLootBuff uses this overload, so a looted buff is recreated without any subclass
        /// behaviour.
        /// </summary>
        public static BuffInfoLANVAZA CreateBuffInfo(int buffId)
        {
            var buffConfig = LANVAZAUtil.Find<lanvaza_buff>(SingletonPtr<ConfigData>.Instance.lanvaza_buffs,
                c => c.id == buffId);
            return CreateBuffInfo(buffConfig);
        }



        public static BuffInfoLANVAZA CreateBuffInfo(int buffId, BattleAttribute attribute)
        {
            // Array.Find returns null when no row has this id, and the overload below turns that
            // into a null buff.
            var buffConfig = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_buffs,
                c => c.id == buffId);
            return CreateBuffInfo(buffConfig, attribute);
        }

        public static BuffInfoLANVAZA CreateBuffInfo(lanvaza_buff buffConfig)
        {
            if (buffConfig == null)
            {
                return null;
            }
            return new BuffInfoLANVAZA(buffConfig);
        }

        public static BuffInfoLANVAZA CreateBuffInfo(lanvaza_buff buffConfig, BattleAttribute attribute)
        {
            if (buffConfig == null)
            {
                return null;
            }
            return new BuffInfo20(buffConfig, attribute);
        }
    }
}
