using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameFramework;
using LANVAZA;

// Succeeds once every `interval` ms of battle time and fails in between.
[TaskCategory("LANVAZA")]
public class IntervalPassed : CharacterBehaviorConditional<Aircraft>
{
    public SharedInt interval;

    private int next;

    public override TaskStatus OnUpdate()
    {
        int now = Singleton<CharacterManager>.Instance.AccumulatedTime;
        if (now < next)
        {
            return TaskStatus.Failure;
        }
        next = now + interval.Value;
        return TaskStatus.Success;
    }
}
