/*
 * Holds a pickup's configuration: either a fixed medicine entry and sprite, or a drop table plus
 * respawn time that Respawn rolls to choose the next entry.
 */
namespace LANVAZA
{
    using GameFramework;
    using UnityEngine;

    public class MedicineData : CharacterData
    {
        public lanvaza_medicine medicineData;
        public Sprite modelAsset;
        
        public DropOutInfo dropOutInfo;
        public int respawnTime;
        public int stageTime;

        public void InitConfigData(lanvaza_medicine medicineData, Sprite modelAsset)
        {
            this.medicineData = medicineData;
            this.modelAsset = modelAsset;
        }

        public void InitConfigData(DropOutInfo dropOutInfo, int respawnTime)
        {
            this.dropOutInfo = dropOutInfo;
            this.respawnTime = respawnTime;

            // Rolling right away means medicineData is already decided when Medicine.InitCompleted
            // picks Born or Destroy.
            this.Respawn();
        }

        public bool Respawn()
        {
            // The previous roll is cleared first, so any false return leaves medicineData null.
            this.medicineData = null;
            this.modelAsset = null;

            if (this.dropOutInfo == null)
            {
                return false;
            }

            DropOutItem[] dropOutItems = this.dropOutInfo.DropOut(Singleton<CharacterManager>.Instance.Random);
            if (dropOutItems == null || dropOutItems.Length == 0)
            {
                return false;
            }

            // Only the first dropped item is used, and uObjs[1] supplies the sprite; if that item
            // lacks data or objects, the method still returns true with medicineData left null.
            DropOutItem dropOutItem = dropOutItems[0];
            if (dropOutItem.itemData != null && dropOutItem.uObjs != null)
            {
                this.medicineData = dropOutItem.itemData as lanvaza_medicine;
                this.modelAsset = dropOutItem.uObjs[1] as Sprite;
            }

            return true;
        }
    }
}
