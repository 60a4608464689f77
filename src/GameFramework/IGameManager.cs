/*
 * Manager contract that receives state-change callbacks carrying both state names and memory
 * warning figures, and reports whether initialization has finished.
 */
namespace GameFramework
{
	/// <summary>
	/// 游戏管理器容器接口
	/// </summary>
	public interface IGameManager
	{
		void OnBeginStateEnter(string currStateName, string nextStateName);
		void OnEndStateExit(string currStateName, string nextStateName);
		void OnMemoryWarning(float currMem, float devMem, float perc);

		/// <summary>
		/// 是否初始化完成
		/// </summary>
		bool Initialized { get; }
	}
}
