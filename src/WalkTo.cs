/*
 * Action that turns a direction or target into an aircraft movement command: each update derives
 * the direction from the target when one is set, fails on a zero direction, and otherwise sends an
 * AIAircraftAction carrying the fire and skill flags.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using GameFramework;
using UnityEngine;
using LANVAZA;

[TaskCategory("LANVAZA")]
public class WalkTo : CharacterBehaviorAction<Aircraft>
{

    public SharedIntVector2 MoveDir;
    public SharedCharacterLANVAZA MoveToTarget;
    public SharedBool IsFire;
    public SharedBool IsCastSkill;

    public override void OnStart()
    {
    }

    public override TaskStatus OnUpdate()
    {
        if (MoveToTarget.Value != null)
        {
            // Raw position difference, not a unit vector: target (5,3) minus self (2,3) gives
            // (3,0).
            MoveDir.Value = (MoveToTarget.Value.CharacterData.position - character.CharacterData.position);
        }
        if (MoveDir.Value == new IntVector2(Vector2.zero))
            return TaskStatus.Failure;
        SetAircraftDir();
        return TaskStatus.Success;
    }

    private void SetAircraftDir()
    {
        AIAircraftAction action = new AIAircraftAction();
        action.PlayerID = character.CharacterData.id;
        action.X = (int)MoveDir.Value.x;
        action.Y = (int)MoveDir.Value.y;
        action.Attack = IsFire.Value;
        action.Skill = IsCastSkill.Value?1:0;
        // With no target set, MoveDir stays zero after this reset, so the next update fails until
        // something writes a new direction.
        MoveDir.Value = new IntVector2(Vector2.zero);
        action.ProcessAction();
    }
}
