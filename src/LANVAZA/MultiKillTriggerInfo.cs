/*
 * Multi-kill announcements (shown by the multi-kill tip). On a new kill, the aircraft's kills are
 * counted back from the last one while each came at most conditions[1] ms after the one before;
 * the trigger holds when that run is conditions[0] kills long. The body is {ui_content, killer
 * name, killed name}.
 */
using System.Collections.Generic;
using GameFramework;

namespace LANVAZA
{
    public abstract class MultiKillTriggerInfo : TriggerInfoLANVAZA
    {
        // The kills at the last check, and the kill to announce
        private int lastCount;
        private BattleKillInfo killInfo;

        public MultiKillTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }

        public override bool OnCheck(CharacterLANVAZA character, int lockstepTurnLength)
        {
            List<BattleKillInfo> kills = Singleton<BattleInfoController>.Instance.GetAllKillInfos(character);
            bool killed = kills.Count > lastCount;
            lastCount = kills.Count;
            if (!killed)
            {
                return false;
            }
            int run = 1;
            for (int i = kills.Count - 1; i > 0 && kills[i].accumulateTime - kills[i - 1].accumulateTime <= Condition(1); i--)
            {
                run++;
            }
            killInfo = kills[kills.Count - 1];
            return run == Condition(0);
        }

        protected override object GetBody(CharacterLANVAZA character)
        {
            return new List<object> { TriggerConfig.ui_content, killInfo.killer.CharacterData.PlayerName, killInfo.killed.CharacterData.PlayerName };
        }
    }

    public class OneKillTriggerInfo : MultiKillTriggerInfo
    {
        public OneKillTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }
    }

    public class DoubleKillsTriggerInfo : MultiKillTriggerInfo
    {
        public DoubleKillsTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }
    }

    public class TripleKillsTriggerInfo : MultiKillTriggerInfo
    {
        public TripleKillsTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }
    }

    public class UltrakillTriggerInfo : MultiKillTriggerInfo
    {
        public UltrakillTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }
    }

    public class RampageTriggerInfo : MultiKillTriggerInfo
    {
        public RampageTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }
    }
}
