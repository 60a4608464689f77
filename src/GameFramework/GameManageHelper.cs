/*
 * Maps a manager type to its singleton instance by exact type comparison: JSONDataManager and
 * ThreadPoolManager return their Instance, and any other type, including a subclass of either,
 * yields null.
 */
using System;

namespace GameFramework
{
    /// <summary>
    /// 管理辅助类
    /// </summary>
    public class GameManageHelper
    {
            /// <summary>
            /// 获取自定义管理
            /// </summary>
            /// <param name="type"></param>
            /// <returns></returns>
            public static GameFramework.IGameManager GetCustomManage(Type type)
            {
                if (type == typeof(JSONDataManager))
                {
                    return GameFramework.JSONDataManager.Instance;
                }
                else if (type == typeof(ThreadPoolManager))
                {
                    return GameFramework.ThreadPoolManager.Instance;
                }

                return null;
            }
    }
}
