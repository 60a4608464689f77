/*
 * One battle announcement of an aircraft, built from a lanvaza_triggers row by TriggerInfoFactory.
 * CharacterTriggerLANVAZA calls OnCheck every lockstep turn and OnTrigger when it holds. OnTrigger
 * opens the row's tip view (ui_asset), plays its sound, pushes its buffs on the character and sends
 * the tip message "OnTrigger_" + the trigger's kind, the class right under this one (all kill
 * streaks are KillTriggerInfo), with the kind's body.
 */
using System;
using GameFramework;

namespace LANVAZA
{
    public abstract class TriggerInfoLANVAZA
    {
        public TriggerInfoLANVAZA(lanvaza_trigger triggerConfig)
        {
            TriggerConfig = triggerConfig;
        }

        public lanvaza_trigger TriggerConfig { get; private set; }

        public abstract bool OnCheck(CharacterLANVAZA character, int lockstepTurnLength);

        public virtual void OnTrigger(CharacterLANVAZA character)
        {
            if (!string.IsNullOrEmpty(TriggerConfig.ui_asset))
            {
                Singleton<UIManager>.Instance.OpenUI(TriggerConfig.ui_asset);
            }
            if (!string.IsNullOrEmpty(TriggerConfig.sound_asset))
            {
                Singleton<AudioManager>.Instance.PlayAudio(TriggerConfig.sound_asset);
            }
            if (TriggerConfig.buff_ids != null)
            {
                for (int i = 0; i < TriggerConfig.buff_ids.Length; i++)
                {
                    character.CharacterBuff.PushBuff(BuffInfoFactory.CreateBuffInfo(TriggerConfig.buff_ids[i]));
                }
            }
            Type kind = GetType();
            while (kind.BaseType != typeof(TriggerInfoLANVAZA))
            {
                kind = kind.BaseType;
            }
            Facade.Instance.SendMessageCommand("OnTrigger_" + kind.Name, GetBody(character));
        }

        // The tip message's body; the banners ignore it
        protected virtual object GetBody(CharacterLANVAZA character)
        {
            return null;
        }

        // conditions[index], 0 when the row has none
        protected int Condition(int index)
        {
            int[] conditions = TriggerConfig.conditions;
            return conditions != null && index < conditions.Length ? conditions[index] : 0;
        }
    }
}
