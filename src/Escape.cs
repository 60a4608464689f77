using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameFramework;
using LANVAZA;

// Decides whether to flee from `target`: at once for a new target, by `alertPercent`; then every
// `escapeTime` ms by the hp balance (own hp% ahead by `advantagePercent` points: by
// `advantageEscapePercent`; behind by as much: by `disadvantageEscapePercent`, for
// `disadvantageEscapeTime` ms; else by `alertPercent`). While fleeing it points `MoveDir` away from
// the target, clears `target` so that WalkTo steers by MoveDir, and succeeds; else it fails.
[TaskCategory("LANVAZA")]
public class Escape : CharacterBehaviorAction<Aircraft>
{
    public SharedCharacterLANVAZA target;
    public SharedIntVector2 MoveDir;
    public SharedInt alertPercent;
    public SharedInt advantagePercent;
    public SharedInt advantageEscapePercent;
    public SharedInt disadvantageEscapePercent;
    public SharedInt escapeTime;
    public SharedInt disadvantageEscapeTime;

    private CharacterLANVAZA decidedOn;
    private int decideAt;
    private bool escaping;

    public override TaskStatus OnUpdate()
    {
        CharacterLANVAZA other = target.Value;
        if (other == null)
        {
            return TaskStatus.Failure;
        }
        int now = Singleton<CharacterManager>.Instance.AccumulatedTime;
        if (other != decidedOn || now >= decideAt)
        {
            Decide(other, now);
        }
        if (!escaping)
        {
            return TaskStatus.Failure;
        }
        MoveDir.Value = character.CharacterData.position - other.CharacterData.position;
        target.Value = null;
        return TaskStatus.Success;
    }

    private void Decide(CharacterLANVAZA other, int now)
    {
        int percent = alertPercent.Value;
        int time = escapeTime.Value;
        if (other == decidedOn)
        {
            int balance = character.CharacterData.GetCurrentHpPercent() - other.CharacterData.GetCurrentHpPercent();
            if (balance >= advantagePercent.Value)
            {
                percent = advantageEscapePercent.Value;
            }
            else if (balance <= -advantagePercent.Value)
            {
                percent = disadvantageEscapePercent.Value;
                time = disadvantageEscapeTime.Value;
            }
        }
        escaping = Singleton<CharacterManager>.Instance.GetNextRandom(0, 100) < percent;
        decidedOn = other;
        decideAt = now + time;
    }
}
