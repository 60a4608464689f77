/*
 * Unity asset that lists manager type names, some fixed and some per game state.
 */
using System;
using UnityEngine;

namespace GameFramework
{
	public class ManagerConfig : ScriptableObject
	{
		public string[] _constConfigs;
		public DynamicManagerConfig[] _dynamicConfigs;

		[Serializable]
		public class DynamicManagerConfig
		{
			public string state;
			public string[] dynamicMgrNames;
		}

		public string[] GetManagerTypeNamesByGameState(string state)
		{
			string[] ret = null;
			// Linear scan where the first matching state wins; returns null when no entry matches.
			for(int i = 0; i < _dynamicConfigs.Length; i++)
			{
				var dynamicConfig = _dynamicConfigs[i];
				if(dynamicConfig.state == state)
				{
					ret = dynamicConfig.dynamicMgrNames;
					break;
				}
			}

			return ret;
		}
	}
}
