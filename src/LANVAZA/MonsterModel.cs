/*
 * Draws an enemy and its health bar and plays its skill animations, all driven by five events
 * raised on its Monster. The body is either a sprite on the Model image or, when MonsterData
 * carries a modelObject, a Spine SkeletonGraphic that InitCompleted instantiates under Model. In
 * that case the sprite path is switched off and skill events animate the skeleton instead.
 */
namespace LANVAZA
{
    using UnityEngine;
    using UnityEngine.UI;
    using Spine.Unity;

    public class MonsterModel : MonoBehaviour
    {
        [SerializeField]
        private Transform model;

        [SerializeField]
        private Image bloodBar;

        private Monster character;
        private SkeletonGraphic skeleton;

        private void Awake()
        {
            if (!this.model)
            {
                // Missing inspector references fall back to the children Model and Blood/Image.
                this.model = this.transform.Find("Model");
            }

            if (!this.bloodBar)
            {
                this.bloodBar = this.transform.Find("Blood/Image").GetComponent<Image>();
            }
        }

        public void Init(Monster character)
        {
            this.character = character;

            this.character.RegisterEvent("CHARACTER_LIVE", this.OpenModel);
            this.character.RegisterEvent("CHARACTER_DIE", this.CloseModel);
            this.character.RegisterEvent("CHARACTER_RANDOM_DATA", this.UpdateModel);
            this.character.RegisterEvent("CHARACTER_UPDATE_HP", this.UpdateBloodBar);
            this.character.RegisterEvent("CHARACTER_CAST_SKILL", this.CastSkill);
        }

        public void InitCompleted()
        {
            if (this.character.CharacterData.modelObject != null)
            {
                // The Image on Model is disabled so only the instantiated skeleton is drawn.
                this.model.GetComponent<Image>().enabled = false;
                // 实例化spine动画
                skeleton = GameObject.Instantiate(this.character.CharacterData.modelObject, this.model).GetComponent<SkeletonGraphic>();
            }
        }

        private void OnDestroy()
        {
            this.character.RemoveEvent("CHARACTER_LIVE", this.OpenModel);
            this.character.RemoveEvent("CHARACTER_DIE", this.CloseModel);
            this.character.RemoveEvent("CHARACTER_RANDOM_DATA", this.UpdateModel);
            this.character.RemoveEvent("CHARACTER_UPDATE_HP", this.UpdateBloodBar);
            this.character.RemoveEvent("CHARACTER_CAST_SKILL", this.CastSkill);
        }

        private void OpenModel(object arg)
        {
            this.model.gameObject.SetActive(true);
            // The bar's parent, the Blood object, is toggled so the whole bar group shows and
            // hides with the body.
            this.bloodBar.transform.parent.gameObject.SetActive(true);
        }

        private void CloseModel(object arg)
        {
            this.model.gameObject.SetActive(false);
            this.bloodBar.transform.parent.gameObject.SetActive(false);
        }

        private void UpdateModel(object arg)
        {
            // Only the sprite body is updated; a Spine model keeps its skeleton when a new type is
            // rolled.
            if (this.character.CharacterData.modelObject == null && this.character.CharacterData.modelAsset != null)
            {
                this.model.GetComponent<Image>().sprite = this.character.CharacterData.modelAsset;
                this.model.GetComponent<Image>().SetNativeSize();
            }
        }

        private void UpdateBloodBar(object arg)
        {
            // Float division gives the fill ratio, e.g. currHp 250 of Hp 1000 fills 0.25.
            this.bloodBar.fillAmount = (float)this.character.CharacterData.attribute.currHp / this.character.CharacterData.attribute.Hp;
        }

        private void CastSkill(object arg)
        {
            // A sprite model has no skeleton to animate
            if (!skeleton)
            {
                return;
            }
            // arg is the 1-based skill slot index sent by MonsterStateBorn.CastSkill: slot 1 plays
            // attack and any other slot plays skill.
            int skillslotId = (int)arg;
            if (skillslotId == 1)
            {
                skeleton.AnimationState.SetAnimation(0, "attack", false);

            }
            else
            {
                skeleton.AnimationState.SetAnimation(0, "skill", false);
            }

            // stand is queued on track 0 to loop once the one-shot animation ends.
            skeleton.AnimationState.AddAnimation(0, "stand", true, 0);
        }
    }
}
