/*
 * Single-method contract that resets a character's behavior tree.
 */
namespace LANVAZA
{
    public interface ICharacterBehaviorConfig
    {
        void ResetBehaviorTree();
    }
}
