using System;

namespace GameFramework
{
	/// <summary>
	/// 进度控制接口
	/// 可用于进度管理，进度条，加载器等
	/// </summary>
	public interface IProgress
	{
		bool IsDone { get; }
		float Progress { get; }
	}
}
