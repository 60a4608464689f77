/*
 * Builds one DynamicGameState per configured name, keyed by that name.
 */
using System.Collections.Generic;

namespace GameFramework
{
    /// <summary>
    /// 游戏状态辅助类
    /// </summary>
    public class GameStateHelper
    {
        /// <summary>
        /// 获取游戏状态
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static Dictionary<string, IGameState> GetGameStates(GameStateConfig config)
        {
            string[] names = config._configs;
            if (names == null)
            {
                // A config with no name array gives null rather than an empty dictionary.
                return null;
            }

            Dictionary<string, IGameState> gameStates = new Dictionary<string, IGameState>();

            for (int i = 0; i < names.Length; i++)
            {
                DynamicGameState state = new DynamicGameState(names[i]);
                // Indexer assignment means a repeated name keeps the later state, though each copy
                // has already created its own script instance.
                gameStates[names[i]] = state;
            }

            return gameStates;
        }
    }
}
