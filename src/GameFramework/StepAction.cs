/*
 * One seat's input for a lockstep turn; LockStepManager runs ProcessAction when the turn starts.
 */
namespace GameFramework
{
    public abstract class StepAction
    {
        public int PlayerID;

        public abstract void ProcessAction();
    }
}
