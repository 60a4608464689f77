using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameFramework;
using LANVAZA;

// Puts the nearest enemy within `radius` units (a visible aircraft of another faction or a living
// monster) in `target`; fails and clears `target` when there is none.
[TaskCategory("LANVAZA")]
public class FindEnemy : CharacterBehaviorConditional<Aircraft>
{
    public SharedInt radius;
    public SharedCharacterLANVAZA target;

    public override TaskStatus OnUpdate()
    {
        CharacterLANVAZA nearest = Singleton<CharacterManager>.Instance.FindNearest<CharacterLANVAZA>(character.CharacterData.position, radius.Value, IsEnemy);
        target.Value = nearest;
        return nearest != null ? TaskStatus.Success : TaskStatus.Failure;
    }

    private bool IsEnemy(CharacterLANVAZA other)
    {
        if (other.CharacterData.faction == character.CharacterData.faction)
        {
            return false;
        }
        Aircraft aircraft = other as Aircraft;
        return aircraft != null ? aircraft.IsShow : other is Monster && other.IsAlive;
    }
}
