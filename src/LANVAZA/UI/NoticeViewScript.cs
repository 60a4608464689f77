/*
 * Fills the notice screen with one entry per configured notice, cloned from a template item in the
 * scroll list. Its confirm button closes the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework;
namespace LANVAZA.UI
{
    public class NoticeViewScript
    {
        private Transform tempElement;
        public void Start(CustomView view)
        {
            // The template item sits inside the scroll content. Its parent is where the clones are
            // added.
            tempElement = view.transform.Find("Center/Scroll View/Viewport/Content/Item");

            InitNotice(view);

            var btn = view.transform.Find("Center/ConfirmButton").GetComponent<Button>();
            btn.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                GameFramework.Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/Notice/Resources/Notice/UI_Notice.prefab", true);
            });
        }

        public void InitNotice(CustomView view)
        {
            // Clones the template once per entry in lanvaza_notices; an empty array adds no
            // entries.
            for (int i = 0; i < SingletonPtr<ConfigData>.Instance.lanvaza_notices.Length; i++)
            {
                Transform element = GameObject.Instantiate(tempElement);
                element.Find("title").GetComponent<Text>().text = SingletonPtr<ConfigData>.Instance.lanvaza_notices[i].notice_title;
                element.Find("content").GetComponent<Text>().text =SingletonPtr<ConfigData>.Instance.lanvaza_notices[i].notice_content;
                // SetParent keeps the clone's world transform, which changes its local scale under
                // the new parent. Copying the template's localScale afterwards restores the
                // intended size.
                element.SetParent(tempElement.parent);
                element.localScale = tempElement.localScale;
                element.gameObject.SetActive(true);
            }
        }
    }
}
