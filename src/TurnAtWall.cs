using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameFramework;
using LANVAZA;

// Heading out of the activity area and closer than `distance` units to its edge: points `MoveDir`
// at a random spot at least that far inside and succeeds; otherwise fails.
[TaskCategory("LANVAZA")]
public class TurnAtWall : CharacterBehaviorAction<Aircraft>
{
    public SharedInt distance;
    public SharedIntVector2 MoveDir;

    public override TaskStatus OnUpdate()
    {
        BattleArea area = character.CharacterData.liveArea;
        IntVector2 position = character.CharacterData.position;
        IntVector2 direction = character.CharacterData.direction;
        int d = distance.Value;
        if (!(position.x < (area.left + d) * 1000L && direction.x < 0 || position.x > (area.right - d) * 1000L && direction.x > 0
            || position.y < (area.bottom + d) * 1000L && direction.y < 0 || position.y > (area.top - d) * 1000L && direction.y > 0))
        {
            return TaskStatus.Failure;
        }
        CharacterManager manager = Singleton<CharacterManager>.Instance;
        IntVector2 spot = new IntVector2(manager.GetNextRandom(area.left + d, area.right - d), manager.GetNextRandom(area.bottom + d, area.top - d));
        MoveDir.Value = spot - position;
        return TaskStatus.Success;
    }
}
