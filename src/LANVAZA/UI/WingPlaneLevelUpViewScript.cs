/*
 * Fills the wing plane level-up popup. InitLevelUpData is driven by a message carrying the wing
 * plane id and its new level. It looks up the config rows for that level and the one below, writes
 * each stat's old and new value into its property row, wires the close button, then shows the
 * property panel. Start does nothing, so no values appear until that message arrives.
 */
using GameFramework;
using UnityEngine;
using UnityEngine.UI;

namespace LANVAZA.UI
{
    public class WingPlaneLevelUpViewScript
    {
        private Transform levelItem;
        private Transform attackItem;
        private Transform attackspeedItem;
        private Transform attackrangeItem;
        private Transform bulletspeedItem;
        private Transform critItem;

        public void Start(CustomView view)
        {
        }

        public void InitLevelUpData(CustomView view, IMessage message)
        {
            // Row lookups happen here rather than in Start, so each call binds them to the view
            // passed in.
            this.levelItem = view.transform.Find("Center/property/level");
            this.attackItem = view.transform.Find("Center/property/attack");
            this.attackspeedItem = view.transform.Find("Center/property/attackspeed");
            this.attackrangeItem = view.transform.Find("Center/property/attackrange");
            this.bulletspeedItem = view.transform.Find("Center/property/bulletspeed");
            this.critItem = view.transform.Find("Center/property/crit");


            Button CloseButton = view.transform.Find("Bottom/CloseButton").GetComponent<Button>();
            CloseButton.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/WingPlane/Resources/WingPlane/UI_WingPlanes_LevelUp.prefab", true);
            });

            // The body is [wingplane id, new level]; for level 3, the rows compared are levels 2
            // and 3 of that wing plane.
            object[] body = message.Body as object[];

            int id = (int)body[0];
            int level = (int)body[1];
            lanvaza_wingplane_level oldLevel = LANVAZAUtil.Find(SingletonPtr<ConfigData>.Instance.lanvaza_wingplane_levels, (lanvaza_wingplane_level c) => { return c.wingplane_id == id && c.level == level - 1; });
            lanvaza_wingplane_level newLevel = LANVAZAUtil.Find(SingletonPtr<ConfigData>.Instance.lanvaza_wingplane_levels, (lanvaza_wingplane_level c) => { return c.wingplane_id == id && c.level == level; });

            // Both config rows must be found for the lines below to read them.
            this.levelItem.Find("value/oldValue").GetComponent<Text>().text = oldLevel.level.ToString();
            this.levelItem.Find("value/newValue").GetComponent<Text>().text = newLevel.level.ToString();

            this.attackItem.Find("value/oldValue").GetComponent<Text>().text = oldLevel.att.ToString();
            this.attackItem.Find("value/newValue").GetComponent<Text>().text = newLevel.att.ToString();

            // Attack speed is shown as 2000 minus the config value, so a smaller value displays as
            // a larger one: 500 becomes 1500 and 400 becomes 1600.
            this.attackspeedItem.Find("value/oldValue").GetComponent<Text>().text = (2000- oldLevel.attackspeed).ToString();
            this.attackspeedItem.Find("value/newValue").GetComponent<Text>().text = (2000 - newLevel.attackspeed).ToString();

            // The range row shows bullet_movedistance.
            this.attackrangeItem.Find("value/oldValue").GetComponent<Text>().text = oldLevel.bullet_movedistance.ToString();
            this.attackrangeItem.Find("value/newValue").GetComponent<Text>().text = newLevel.bullet_movedistance.ToString();

            this.bulletspeedItem.Find("value/oldValue").GetComponent<Text>().text = oldLevel.bullet_movespeed.ToString();
            this.bulletspeedItem.Find("value/newValue").GetComponent<Text>().text = newLevel.bullet_movespeed.ToString();

            this.critItem.Find("value/oldValue").GetComponent<Text>().text = oldLevel.crit.ToString();
            this.critItem.Find("value/newValue").GetComponent<Text>().text = newLevel.crit.ToString();


            view.transform.Find("Center/property").gameObject.SetActive(true);
        }
    }
}
