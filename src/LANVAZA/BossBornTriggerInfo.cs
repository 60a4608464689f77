/*
 * "Boss is coming" banner: holds in the turn after the Facade message TRIGGER_BOSS_BORN, which
 * MonsterStateDie sends on each monster death. It listens from its first check (the factory also
 * builds triggers it then drops) and stops listening once its aircraft is gone.
 */
using GameFramework;

namespace LANVAZA
{
    public class BossBornTriggerInfo : TriggerInfoLANVAZA
    {
        private Observer observer;
        private CharacterLANVAZA owner;
        private bool born;

        public BossBornTriggerInfo(lanvaza_trigger triggerConfig) : base(triggerConfig)
        {
        }

        public override bool OnCheck(CharacterLANVAZA character, int lockstepTurnLength)
        {
            if (observer == null)
            {
                owner = character;
                observer = new Observer();
                observer.AddMethod("TRIGGER_BOSS_BORN", OnBossBorn);
                observer.RegisterMessage();
            }
            bool result = born;
            born = false;
            return result;
        }

        private void OnBossBorn(object body)
        {
            if (!owner)
            {
                observer.RemoveMessage();
                return;
            }
            born = true;
        }
    }
}
