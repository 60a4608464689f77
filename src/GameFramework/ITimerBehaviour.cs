/*
 * Contract whose only member is the TimerUpdate callback.
 */
namespace GameFramework
{
	public interface ITimerBehaviour
	{
		void TimerUpdate();
	}
}
