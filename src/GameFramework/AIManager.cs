/*
 * The battle's AI manager. GameStateManager creates it for GameStateBattle (ManagerConfig) and
 * destroys it when the battle state ends; behaviour trees are set up only while it exists
 * (CharacterBehaviorConfig.ResetBehaviorTree). The trees run themselves.
 */
namespace GameFramework
{
    public class AIManager : GameManagerBase<AIManager>
    {
    }
}
