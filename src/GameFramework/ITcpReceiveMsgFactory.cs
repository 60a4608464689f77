namespace GameFramework
{
	/// <summary>
	/// Tcp接收协议信息的工厂接口
	/// </summary>
	public interface ITcpReceiveMsgFactory
	{
		TcpReceiveMsg Build(byte[] bytes);
	}
}
