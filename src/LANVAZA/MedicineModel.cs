/*
 * Shows or hides a pickup's sprite in response to its character's CHARACTER_LIVE and CHARACTER_DIE
 * events; Init must bind the character before either event can reach it.
 */
namespace LANVAZA
{
    using UnityEngine;
    using UnityEngine.UI;

    public class MedicineModel : MonoBehaviour
    {
        [SerializeField]
        private Image modelImage;

        private Medicine character;

        private void Awake()
        {
            if (!this.modelImage)
            {
                // Falls back to a child named Image when no reference was assigned in the
                // inspector.
                this.modelImage = this.transform.Find("Image").GetComponent<Image>();
            }
        }

        public void Init(Medicine character)
        {
            this.character = character;

            this.character.RegisterEvent("CHARACTER_LIVE", this.OpenModel);
            this.character.RegisterEvent("CHARACTER_DIE", this.CloseModel);
        }

        private void OnDestroy()
        {
            this.character.RemoveEvent("CHARACTER_LIVE", this.OpenModel);
            this.character.RemoveEvent("CHARACTER_DIE", this.CloseModel);
        }

        private void OpenModel(object arg)
        {
            // The sprite is read on each LIVE, so a new roll from MedicineData.Respawn shows its
            // own image.
            this.modelImage.sprite = this.character.CharacterData.modelAsset;
            this.modelImage.SetNativeSize();
            this.modelImage.gameObject.SetActive(true);
        }

        private void CloseModel(object arg)
        {
            this.modelImage.gameObject.SetActive(false);
        }
    }
}
