/*
 * Kill-streak announcements (shown by the kill tip). A streak trigger holds in the turn after the
 * aircraft's kills since its last death (BattleInfoController.GetMultiKillInfos) grow to
 * conditions[0]. FirstBlood holds once, on the aircraft that made the battle's first kill. The
 * body is {ui_content, killer name, killed name}.
 */
using System.Collections.Generic;
using GameFramework;

namespace LANVAZA
{
    /// <summary>
    /// Streak rule: each check compares the kill list's size with its size at the check before, and
    /// the trigger holds only when the count has grown and now equals conditions[0] exactly. With
    /// conditions[0] = 3 and counts 2 then 3, it holds and announces the third kill. A smaller
    /// count after a death becomes the new lastCount, so the same streak can be announced again.
    /// </summary>
    public abstract class KillTriggerInfo : TriggerInfoLANVAZA
    {
        // The streak at the last check, and the kill to announce
        private int lastCount;
        /// <summary>
        /// Set only in a check that holds, and GetBody dereferences its killer and killed, so
        /// GetBody needs such a check first.
        /// </summary>
        protected BattleKillInfo killInfo;

        public KillTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }

        public override bool OnCheck(CharacterLANVAZA character, int lockstepTurnLength)
        {
            List<BattleKillInfo> kills = Singleton<BattleInfoController>.Instance.GetMultiKillInfos(character);
            bool killed = kills.Count > lastCount;
            // Stored on every check, even one that fails, so a count that stays at conditions[0]
            // holds only in the first of those turns.
            lastCount = kills.Count;
            if (!killed || kills.Count != Condition(0))
            {
                return false;
            }
            // The newest kill is the one that brought the streak to conditions[0].
            killInfo = kills[kills.Count - 1];
            return true;
        }

        protected override object GetBody(CharacterLANVAZA character)
        {
            return new List<object> { TriggerConfig.ui_content, killInfo.killer.CharacterData.PlayerName, killInfo.killed.CharacterData.PlayerName };
        }
    }

    public class FirstBloodTriggerInfo : KillTriggerInfo
    {
        private bool announced;

        public FirstBloodTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }

        /// <summary>
        /// Replaces the streak rule, so lastCount is unused here. The announced flag stops any
        /// second hold on later checks, even while FirstBlood still names this character as killer.
        /// </summary>
        public override bool OnCheck(CharacterLANVAZA character, int lockstepTurnLength)
        {
            BattleKillInfo firstBlood = Singleton<BattleInfoController>.Instance.FirstBlood;
            if (announced || firstBlood == null || firstBlood.killer != character)
            {
                return false;
            }
            announced = true;
            killInfo = firstBlood;
            return true;
        }
    }

    /// <summary>
    /// The streak kinds differ only by type and each uses the base rule, with its own conditions[0]
    /// from its trigger config.
    /// </summary>
    public class KillingSpreeTriggerInfo : KillTriggerInfo
    {
        public KillingSpreeTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }
    }

    public class DominatingTriggerInfo : KillTriggerInfo
    {
        public DominatingTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }
    }

    public class MegakillTriggerInfo : KillTriggerInfo
    {
        public MegakillTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }
    }

    public class UnstoppableTriggerInfo : KillTriggerInfo
    {
        public UnstoppableTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }
    }

    public class WickedsickTriggerInfo : KillTriggerInfo
    {
        public WickedsickTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }
    }

    public class MonsterKillTriggerInfo : KillTriggerInfo
    {
        public MonsterKillTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }
    }

    public class GodLikeTriggerInfo : KillTriggerInfo
    {
        public GodLikeTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }
    }

    public class HolyShitTriggerInfo : KillTriggerInfo
    {
        public HolyShitTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }
    }
}
