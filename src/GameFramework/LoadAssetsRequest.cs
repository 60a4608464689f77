/*
 * Tracks a batch of asset loads: callers fill loadAssetInfos, poll IsDone or Progress while the
 * loads run, and call CallBack to pass the same array to loadCompleted.
 */
using System;

namespace GameFramework
{
    /// <summary>
    /// 加载资源请求
    /// </summary>
    public class LoadAssetsRequest : IProgress
    {
        public float progress;

        public LoadAssetInfo[] loadAssetInfos;

        public Action<LoadAssetInfo[]> loadCompleted;

        /// <summary>
        /// 是否全部加载完成
        /// </summary>
        public bool IsDone
        {
            get
            {
                // Null entries count as finished, so an empty array or one holding only nulls is
                // already done.
                return !Array.Exists(loadAssetInfos, c => c != null && !c.isLoadCompleted);
            }
        }

        /// <summary>
        /// 加载进度
        /// </summary>
        public float Progress
        {
            get
            {
                // Checking IsDone first also keeps an empty array from dividing by zero.
                if (IsDone)
                {
                    return 1f;
                }

                float sum = 0f;

                for (int i = 0; i < loadAssetInfos.Length; i++)
                {
                    if (loadAssetInfos[i] == null || loadAssetInfos[i].isLoadCompleted)
                    {
                        sum += 1;
                        continue;
                    }

                    if (loadAssetInfos[i].loadAsyncOperation != null)
                    {
                        sum += loadAssetInfos[i].loadAsyncOperation.progress;
                    }
                }

                // Example: four entries with two finished, one at 0.5 and one without an operation
                // give (1 + 1 + 0.5 + 0) / 4 = 0.625.
                return sum / loadAssetInfos.Length;
            }
        }

        /// <summary>
        /// 加载完成回调
        /// </summary>
        public void CallBack()
        {
            if (loadCompleted != null)
            {
                loadCompleted(loadAssetInfos);
            }
        }
    }
}
