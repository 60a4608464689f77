/*
 * Weighted loot table: DropOutInfo holds candidate DropOutItems and picks dropOutCount of them
 * without replacement. Each item's chance is proportional to its weight among the items still
 * left. Both DropOut overloads run the same roulette draw, one with Unity's global random and one
 * with a supplied System.Random, so a seeded generator gives repeatable results. Release unloads
 * the Unity assets that the items reference.
 */
using System.Collections.Generic;
using UnityEngine;
namespace GameFramework
{
    public class DropOutInfo
    {
        public int dropOutCount;
        public int dropOutId;
        public DropOutItem[] dropOutItems;
        public DropOutInfo(DropOutItem[] dropOutItems, int dropOutCount, int dropOutId)
        {
            this.dropOutItems = dropOutItems;
            this.dropOutCount = dropOutCount;
            this.dropOutId = dropOutId;
        }
        /// <summary>
        /// 释放，卸载资源
        /// </summary>
        public void Release()
        {
            // A null or empty table is a no-op, and items without objects are skipped.
            if (dropOutItems == null || dropOutItems.Length == 0)
            {
                return;
            }
            for (int i = 0; i < dropOutItems.Length; i++)
            {
                if (dropOutItems[i].uObjs == null || dropOutItems[i].uObjs.Length == 0)
                {
                    continue;
                }
                for (int j = 0; j < dropOutItems[i].uObjs.Length; j++)
                {
                    Resources.UnloadAsset(dropOutItems[i].uObjs[j]);
                }
            }
        }
        /// <summary>
        /// 掉落
        /// </summary>
        /// <returns></returns>
        public DropOutItem[] DropOut()
        {
            // Returns null instead of an array when there is nothing to draw or more draws are
            // asked than items exist, because each item can drop at most once.
            if (dropOutItems == null || dropOutItems.Length == 0 || dropOutCount > dropOutItems.Length)
            {
                return null;
            }
            DropOutItem[] dropItems = new DropOutItem[dropOutCount];
            // A working copy, so the stored array stays intact while picked items are removed.
            List<DropOutItem> dropOutItemList = new List<DropOutItem>(dropOutItems);
            for (int i = 0; i < dropOutCount; i++)
            {
                int weight = 0;
                // Recomputed each round because the previous pick was removed from the list.
                int total = GetTotalWeight(dropOutItemList);
                // The int overload excludes the upper bound, so value lies in [0, total).
                int value = Random.Range(0, total);
                // Walks the cumulative weights. For weights 10, 30, 60 and value 35, the sums are
                // 10 and then 40, so the second item is picked and removed, leaving a total of 70
                // for the next round.
                for (int j = 0; j < dropOutItemList.Count; j++)
                {
                    weight += dropOutItemList[j].weight;
                    if (value < weight)
                    {
                        dropItems[i] = dropOutItemList[j];
                        dropOutItemList.RemoveAt(j);
                        break;
                    }
                }
            }
            return dropItems;
        }
        /// <summary>
        /// 使用随机数生成器掉落
        /// </summary>
        /// <param name="random"></param>
        /// <returns></returns>
        public DropOutItem[] DropOut(System.Random random)
        {
            if (dropOutItems == null || dropOutItems.Length == 0 || dropOutCount > dropOutItems.Length)
            {
                return null;
            }
            DropOutItem[] dropItems = new DropOutItem[dropOutCount];
            List<DropOutItem> dropOutItemList = new List<DropOutItem>(dropOutItems);
            for (int i = 0; i < dropOutCount; i++)
            {
                int weight = 0;
                int total = GetTotalWeight(dropOutItemList);
                // Next(0, total) also excludes total, so this is the same draw as the overload
                // above, and a given seed reproduces the same picks.
                int value = random.Next(0, total);
                for (int j = 0; j < dropOutItemList.Count; j++)
                {
                    weight += dropOutItemList[j].weight;
                    if (value < weight)
                    {
                        dropItems[i] = dropOutItemList[j];
                        dropOutItemList.RemoveAt(j);
                        break;
                    }
                }
            }
            return dropItems;
        }
        /// <summary>
        /// 获取总权重
        /// </summary>
        /// <param name="dropOutItemList"></param>
        /// <returns></returns>
        private int GetTotalWeight(List<DropOutItem> dropOutItemList)
        {
            int totalWeight = 0;
            if (dropOutItemList == null || dropOutItemList.Count == 0)
            {
                return totalWeight;
            }
            for (int i = 0; i < dropOutItemList.Count; i++)
            {
                totalWeight += dropOutItemList[i].weight;
            }
            return totalWeight;
        }
    }
    /// <summary>
    /// One loot entry: weight sets its relative chance, itemData and itemCount are carried along
    /// for the caller, and uObjs lists the assets that Release unloads.
    /// </summary>
    public class DropOutItem
    {
        /// <summary>
        /// Relative, not a percentage: only its share of the remaining total matters.
        /// </summary>
        public int weight;
        public int itemCount;
        public object itemData;
        public Object[] uObjs;
    }
}
