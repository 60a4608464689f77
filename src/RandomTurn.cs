using BehaviorDesigner.Runtime.Tasks;
using GameFramework;
using LANVAZA;

// Points `MoveDir` in a random direction.
[TaskCategory("LANVAZA")]
public class RandomTurn : CharacterBehaviorAction<Aircraft>
{
    public SharedIntVector2 MoveDir;

    public override TaskStatus OnUpdate()
    {
        CharacterManager manager = Singleton<CharacterManager>.Instance;
        MoveDir.Value = new IntVector2(manager.GetNextRandom(-1000, 1001), manager.GetNextRandom(-1000, 1001));
        return TaskStatus.Success;
    }
}
