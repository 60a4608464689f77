/*
 * Enumerations for a counter's kind, its lifecycle stages, and its counting direction.
 */
using UnityEngine;

namespace Common
{
	public enum TCounterType
	{
		TimeCounter,
		NumberCounter
	}

	public enum TCounterState
	{
		None,
		Init,
		Start,
		Counting,
		End,
	}

	public enum TCounterMode
	{
		CountDown,
		CountUp,
	}
}
