/*
 * Turns action arrival gaps into a delay estimate. Samples build up through Add. Every
 * updateInterval seconds, OnUpdate reduces them to Value, which is the largest gap minus the
 * expected gap, and passes it to updateCallBack.
 */
using System.Collections.Generic;
using System;

namespace GameFramework
{
	//网络平均值
	public class NetworkAverage
	{
		private int averageValue;
		private int insufficientCount;
		private List<long> averageList;
		private int updateCount;
		private float updateInterval;
		private float updateRemainingTime;
		public Action<long> updateCallBack;

		public NetworkAverage(int averageValue, int updateCount)
		{
			averageList = new List<long>();
			this.averageValue = averageValue;
			this.updateCount = updateCount;
			// With (100, 10), the interval is 100*10/1000 = 1 second.
			updateInterval = averageValue * updateCount / 1000f;
			// This starting estimate holds until the first update.
			Value = 40;
		}

		public long Value { get; private set; }

		public void Add(long newValue)
		{
			if(insufficientCount > 0)
			{
				// Samples missing from a short window are taken off the next sample, since that
				// sample spans the missed gaps.
				newValue -= insufficientCount * averageValue;
				insufficientCount = 0;
			}
			averageList.Add(newValue);
		}

		//更新值
		private void UpdateValue()
		{
			if(averageList.Count > updateCount)
			{
				long max = 0;
				for(int i = 0;i < updateCount; i++) {
					if (averageList[i] > max)
					{
						max = averageList[i];
					}
				}
				averageList.RemoveRange(0, updateCount);
				// For example, a largest gap of 130 with an expected gap of 100 gives Value 30.
				Value = max - averageValue;
			}
			else
			{
				// With 8 samples out of 10 and a largest gap of 120, Value = 120 + 1*100 = 220,
				// and the next Add subtracts 200.
				insufficientCount = updateCount - averageList.Count;
				long max = 0;
				for (int i = 0; i < averageList.Count; i++)
				{
					if (averageList[i] > max)
					{
						max = averageList[i];
					}
				}
				averageList.Clear();
				Value = max + (insufficientCount - 1) * averageValue;
			}
			if(Value < 0)
			{
				Value = averageValue;
			}
			if (updateCallBack != null) updateCallBack(Value);
		}

		//OnUpdate
		public void OnUpdate(float deltaTime)
		{
			updateRemainingTime += deltaTime;
			while (updateRemainingTime > updateInterval)
			{
				updateRemainingTime -= updateInterval;
				UpdateValue();
			}
		}
	}
}
