/*
 * Wires the classic battle HUD. Start attaches pointer-down and pointer-up handlers to the attack
 * button and a click handler to the skill button, registers the energy-bar step callback and
 * subscribes to ping updates. Every button handler sends the CHARACTER_NOTIFY_BY_ID command with
 * the local seat id and an action string, so input reaches the character only through the message
 * facade. BattleInitCompleted caches the local aircraft's data and sets the skill icon, and it
 * must run before the first step callback, which reads that cached data.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using GameFramework;

namespace LANVAZA.UI
{
    //经典的战斗界面
    public class BattleViewScript
    {
        private Text pingText;
        private CharacterStepInfo stepInfo;
        //能量条
        private Image energyBar;
        //飞机信息
        private AircraftData aircraftData;

        EventTrigger skillButtonEventTrigger;

        public BattleViewScript()
        {
        }

        public void Start(CustomView view)
        {
            //Event Triggers
            var attackButtonEventTrigger = view.transform.Find("Bottom/AttackButton").GetComponent<EventTrigger>();

            EventTrigger.Entry attackButtonEvent = new EventTrigger.Entry();
            attackButtonEvent.eventID = EventTriggerType.PointerDown;
            attackButtonEvent.callback = new EventTrigger.TriggerEvent();
            attackButtonEvent.callback.AddListener(OnPointerDownAttackButton);

            // Separate press and release entries keep the attack going while the button is held:
            // down sends CLICK_ATTACK and up sends CANCEL_ATTACK.
            attackButtonEventTrigger.triggers.Add(attackButtonEvent);

            EventTrigger.Entry attackButtonUpEvent = new EventTrigger.Entry();
            attackButtonUpEvent.eventID = EventTriggerType.PointerUp;
            attackButtonUpEvent.callback = new EventTrigger.TriggerEvent();
            attackButtonUpEvent.callback.AddListener(OnPointerUpAttackButton);

            attackButtonEventTrigger.triggers.Add(attackButtonUpEvent);

            //加速大招
            skillButtonEventTrigger = view.transform.Find("Bottom/SpeedUpButton").GetComponent<EventTrigger>();
            //刷新能量条
            energyBar = skillButtonEventTrigger.transform.Find("EnergyBar").GetComponent<Image>();
            // This step callback drives the energy bar. OnTimerUpdate uses aircraftData, which is
            // only set in BattleInitCompleted.
            stepInfo = new CharacterStepInfo("Assets/LANVAZA/UI/Battle/Resources/Battle/UI_Battle.prefab", OnTimerUpdate);
            stepInfo.Init();

            EventTrigger.Entry skillButtonClick = new EventTrigger.Entry();
            skillButtonClick.eventID = EventTriggerType.PointerClick;
            skillButtonClick.callback = new EventTrigger.TriggerEvent();
            skillButtonClick.callback.AddListener(OnClickSkillButton);

            // The skill button reacts only to a full click, not to a separate press and release.
            skillButtonEventTrigger.triggers.Add(skillButtonClick);

            //Ping
            pingText = view.transform.Find("Top/PingText").GetComponent<Text>();
            // The network average callback pushes the ping text, so it is not polled each step.
            Singleton<LockStepManager>.Instance.NetworkAverage.updateCallBack += OnPingUpdate;
        }

        public void BattleInitCompleted(CustomView view, IMessage message)
        {
            aircraftData = Singleton<CharacterManager>.Instance.SelfCharacter.CharacterData as AircraftData;
            // 设置Skill图标
            var plane = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_aircrafts, c => c.id == aircraftData.skinData.aircraft_id);
            // Uses the config entry whose id matches the equipped skin's aircraft id for the skill
            // button icon.
            LANVAZAUtil.SetSkillIcon(skillButtonEventTrigger.GetComponent<Image>(), plane);
        }

        void OnPointerDownAttackButton(BaseEventData baseEventData)
        {
            Facade.Instance.SendMessageCommand("CHARACTER_NOTIFY_BY_ID", new object[]{ GameData.BattleStateData.SelfSeatId, "CLICK_ATTACK" });
        }

        void OnPointerUpAttackButton(BaseEventData baseEventData)
        {
            Facade.Instance.SendMessageCommand("CHARACTER_NOTIFY_BY_ID", new object[] { GameData.BattleStateData.SelfSeatId, "CANCEL_ATTACK" });
        }

        void OnPointerDownSpeedUpButton(BaseEventData baseEventData)
        {
            Facade.Instance.SendMessageCommand("CHARACTER_NOTIFY_BY_ID", new object[] { GameData.BattleStateData.SelfSeatId, "CLICK_SPEEDUP" });
        }

        void OnPointerUpSpeedUpButton(BaseEventData baseEventData)
        {
            Facade.Instance.SendMessageCommand("CHARACTER_NOTIFY_BY_ID", new object[] { GameData.BattleStateData.SelfSeatId, "CANCEL_SPEEDUP" });
        }

        public void OnClickSkillButton(BaseEventData baseEventData)
        {
            Facade.Instance.SendMessageCommand("CHARACTER_NOTIFY_BY_ID", new object[]{ GameData.BattleStateData.SelfSeatId, "CLICK_SKILL" });
        }

        /// <summary>
        /// The fill is the cast interval divided by the skill cooldown, clamped to 0..1 so the bar
        /// stays full once the interval passes the cooldown.
        /// </summary>
        void OnTimerUpdate(int stepTime, int timeSinceInit, int accumulatedTime)
        {

            //能量条
            energyBar.fillAmount = Mathf.Clamp(aircraftData.GetCastInterval(aircraftData.battleSkill.skillData.id) / aircraftData.battleSkill.skillData.skill_cd, 0f, 1f);
        }

        void OnPingUpdate(long pingValue)
        {
            // Shows the latest value as received, after a fixed ping: prefix.
            pingText.text = "ping:" + pingValue;
        }
    }
}
