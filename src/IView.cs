/*
 * View contract that receives messages through a single OnMessage call.
 */
using GameFramework;

public interface IView
{
	void OnMessage(IMessage message);
}
