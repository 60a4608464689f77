/*
 * Game state contract: a name plus enter, per-update and exit calls.
 */
namespace GameFramework
{
	/// <summary>
	/// 游戏流程对象容器
	/// </summary>
	public interface IGameState
	{
		string StateName { get; }
		void Enter();
		void Update();
		void Exit();
	}
}
