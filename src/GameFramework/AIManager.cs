/*
 * The battle's AI manager. GameStateManager creates it for GameStateBattle (ManagerConfig) and
 * destroys it when the battle state ends; behaviour trees are set up only while it exists
 * (CharacterBehaviorConfig.ResetBehaviorTree). The trees act on the battle's logic clock: they run
 * once per lockstep turn, after its logic, so every client runs them alike.
 */
using BehaviorDesigner.Runtime;

namespace GameFramework
{
    public class AIManager : GameManagerBase<AIManager>
    {
        protected override void SingletonAwake()
        {
            BehaviorManager.instance.UpdateInterval = UpdateIntervalType.Manual;
            new CharacterStepInfo("AIManager", (stepTime, timeSinceInit, accumulatedTime) => BehaviorManager.instance.Tick()).Init();
        }
    }
}
