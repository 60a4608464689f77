/*
 * Behavior-tree condition task for an Aircraft; its body adds nothing to the inherited
 * conditional.
 */
using BehaviorDesigner.Runtime.Tasks;
using LANVAZA;

[TaskCategory("LANVAZA")]
public class HasBloodVial : CharacterBehaviorConditional<Aircraft>
{

}
