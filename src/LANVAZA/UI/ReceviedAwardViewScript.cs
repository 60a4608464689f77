/*
 * Shows the rewards of one activity award: the fill message's body is an award id, which is looked
 * up in lanvaza_activity_awards. Each entry of that award's awards array becomes a copy of the
 * awardTemp row with its money icon and count. The back button closes the popup.
 */
using GameFramework;
using UnityEngine;
using UnityEngine.UI;

namespace LANVAZA.UI
{
    public class ReceviedAwardViewScript
    {
        private Transform tempItem;

        public ReceviedAwardViewScript() {}

        public void Awake(CustomView view)
        {
            tempItem = view.transform.Find("Center/panel/awardTemp");
            Button backBtn = view.transform.Find("Center/BackButton").GetComponent<Button>();
            backBtn.onClick.AddListener(delegate() {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

                UIManager.Instance.CloseUI("Assets/LANVAZA/UI/CommonPopup/Resources/CommonPopup/UI_ReceviedAward.prefab", true);
            });
        }
        
        public void OnEnable(CustomView view)
        {
            
        }
        
        public void FillReceviedAwardData(CustomView view, IMessage message)
        {
            int awardId = (int)message.Body;
            var curAward = LANVAZAUtil.Find(SingletonPtr<ConfigData>.Instance.lanvaza_activity_awards, (lanvaza_activity_award c) => { return c.id == awardId; });
            // Rows are added next to the template on each call, and rows from an earlier fill are
            // not removed here; entries with numbers 5 and 10 show "x5" and "x10".
            for (int i = 0; i < curAward.awards.Length; i++)
            {
                Transform awardItem = GameObject.Instantiate(tempItem);
                awardItem.SetParent(tempItem.parent);
                awardItem.localScale = tempItem.localScale;
                awardItem.gameObject.SetActive(true);
                LANVAZAUtil.SetMoneyIcon(awardItem.Find("icon").GetComponent<Image>(), curAward.awards[i].id);
                awardItem.Find("num").GetComponent<Text>().text = "x" + curAward.awards[i].number.ToString();
            }
        }
    }
}
