/*
 * Base for received messages: Decode reads the bytes as UTF-8 JSON into the fields of the derived
 * instance, and ProcessAction returns true by default.
 */
using UnityEngine;

namespace GameFramework
{
	public abstract class TcpReceiveMsg
	{
		protected TcpReceiveMsg()
		{ }

		public virtual bool Decode(byte[] bytes)
		{
			string json = System.Text.Encoding.UTF8.GetString(bytes);
			JsonUtility.FromJsonOverwrite(json, this);
			return true;
		}
		
		public virtual bool ProcessAction()
		{
			return true;
		}
	}
}
