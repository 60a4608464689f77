using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameFramework;
using LANVAZA;

// Aims at `target` (WalkTo steers to it): `IsFire` and `IsCastSkill` are set while the target lies
// within `offsetAngle` degrees of the aircraft's heading, or touches the aircraft (caught: WalkTo
// overshoots it every turn, so the heading points away from it half the time).
[TaskCategory("LANVAZA")]
public class Chase : CharacterBehaviorAction<Aircraft>
{
    public SharedCharacterLANVAZA target;
    public SharedInt offsetAngle;
    public SharedBool IsFire;
    public SharedBool IsCastSkill;

    public override TaskStatus OnUpdate()
    {
        if (target.Value == null)
        {
            return TaskStatus.Failure;
        }
        IntVector2 heading = character.CharacterData.direction;
        IntVector2 toTarget = target.Value.CharacterData.position - character.CharacterData.position;
        double angle = Math.Abs(Math.Atan2(IntVector2.Cross(heading, toTarget), IntVector2.Dot(heading, toTarget))) * 180.0 / Math.PI;
        long reach = (character.CharacterData.radius + target.Value.CharacterData.radius) * 1000L;
        IsFire.Value = angle <= offsetAngle.Value || IntVector2.SqrScaleDistance(character.CharacterData.position, target.Value.CharacterData.position) <= reach * reach;
        IsCastSkill.Value = IsFire.Value;
        return TaskStatus.Success;
    }
}
