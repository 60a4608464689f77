/*
 * Condition task that draws a number from the CharacterManager's random generator on each update
 * and succeeds when it falls below successProbability.
 */
using GameFramework;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using LANVAZA;

[TaskCategory("LANVAZA")]
public class LANVAZARandomProbalility : CharacterBehaviorConditional<Aircraft>
{
    public SharedInt successProbability;

    public override TaskStatus OnUpdate()
    {
        int value = Singleton<CharacterManager>.Instance.GetNextRandom(0, 100);
        // With successProbability 30, any draw below 30 succeeds and every other draw fails.
        if (value < successProbability.Value)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
