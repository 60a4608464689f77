/*
 * Asset listing the state names GameStateHelper turns into states.
 */
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// 游戏状态数据
    /// </summary>
    public class GameStateConfig : ScriptableObject
    {
        public string[] _configs;
    }
}
