/*
 * Death state of an enemy. Entering it counts the death, raises CHARACTER_DIE, spawns a pooled
 * explosion, requests a boss spawn, clears buffs and plays the death sound. Its first step rolls
 * the drop table and may spawn a Medicine pickup at the death position. Each step then advances
 * MonsterData's timer until CHARACTER_RESPAWN switches back to MonsterStateBorn.
 */
namespace LANVAZA
{
    using GameFramework;
    using UnityEngine;

    public class MonsterStateDie : CharacterStateBase
    {
        /// <summary>
        /// Reset on each entry so the drop is rolled once per death.
        /// </summary>
        private bool isDropOut;

        public Monster Character
        {
            get
            {
                return this.character as Monster;
            }
        }

        public MonsterData CharacterData
        {
            get
            {
                return this.character.CharacterData as MonsterData;
            }
        }

        public override bool OnEnter()
        {
            // DeadCount raises the growth applied by UpdateMonsterAttribute on the next roll.
            this.CharacterData.DeadCount++;
            this.isDropOut = false;

            this.character.RegisterEvent("CHARACTER_RESPAWN", this.RespawnCharacter);
            this.character.NotifyEvent("CHARACTER_DIE", null);
            // 死亡特效
            GameObject go = Singleton<PoolManager>.Instance.GetGameObjectElement("POOL_BATTLE_MONSTER_BOOM");
            // The effect shares the monster's parent so the copied localPosition lands at the
            // death point.
            go.transform.SetParent(this.character.transform.parent, true);
            go.transform.localPosition = this.character.transform.localPosition;
            // 3秒后回收
            Singleton<PoolManager>.Instance.PushGameObjectElement("POOL_BATTLE_MONSTER_BOOM", go, 3);

            // BOSS出生
            Facade.Instance.SendMessageCommand("TRIGGER_BOSS_BORN", null);

            Character.CharacterBuff.ClearBuffs();

            // 怪物死亡声音
            Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/Battle/audio_dead.mp3");

            return true;
        }

        public override bool OnExit()
        {
            this.character.RemoveEvent("CHARACTER_RESPAWN", this.RespawnCharacter);

            return true;
        }

        public override void OnStep(int lockstepTurnLength)
        {
            if (!this.isDropOut)
            {
                this.DropOut();
                this.isDropOut = true;
            }

            this.CharacterData.UpdateStageTime(lockstepTurnLength);
        }

        private void DropOut()
        {
            if (this.CharacterData.dropOutInfo == null)
            {
                return;
            }

            DropOutItem[] dropOutItems = this.CharacterData.dropOutInfo.DropOut(Singleton<CharacterManager>.Instance.Random);
            if (dropOutItems == null || dropOutItems.Length == 0)
            {
                return;
            }

            DropOutItem dropOutItem = dropOutItems[0];
            // 说明是空掉落物品
            if (dropOutItem.uObjs == null)
            {
                return;
            }

            // The medicine layer is looked up as a child named MedicineLayer of the monster's
            // grandparent.
            Transform parent = this.Character.transform.parent.parent;

            Transform medicineLayer = parent.Find("MedicineLayer");

            // 实例化一个药商物品模型
            GameObject instanceModel = GameObject.Instantiate(dropOutItem.uObjs[0] as GameObject);
            instanceModel.transform.SetParent(medicineLayer);
            instanceModel.transform.localScale = Vector3.one;

            // 创建药商物品角色
            Medicine instanceMedicine = Singleton<CharacterManager>.Instance.CreateCharacter<Medicine>(instanceModel);
            // 药商编号从200开始计算
            int idBase = LANVAZAConst.FACTION_MEDICINE;
            lanvaza_medicine medicineData = dropOutItem.itemData as lanvaza_medicine;
            // Pickup ids are the medicine base plus the medicine's own id, e.g. entry 5 gives
            // FACTION_MEDICINE + 5.
            int characterId = idBase + medicineData.id;
            instanceMedicine.CharacterData.InitIdentity(characterId, idBase, instanceMedicine.GetType().Name);
            // Configured with a fixed entry and no drop table, so once picked up its Destroy state
            // deletes it instead of respawning.
            instanceMedicine.CharacterData.InitConfigData(medicineData,
                dropOutItem.uObjs[1] as Sprite);
            instanceMedicine.CharacterData.position = this.CharacterData.position;
            // InitCompleted comes last because it chooses Born or Destroy from the medicine data
            // set just above.
            instanceMedicine.InitCompleted();
        }

        public void RespawnCharacter(object arg)
        {
            // Born's OnEnter re-rolls type, position and hp for the new life.
            this.character.SetNextState(typeof(MonsterStateBorn).Name);
        }
    }
}
