/*
 * One entry of a LoadAssetsRequest: the load in flight, whether it has finished, and the asset
 * (null when nothing was found).
 */
using UnityEngine;

namespace GameFramework
{
    public class LoadAssetInfo
    {
        public bool isLoadCompleted;
        public AsyncOperation loadAsyncOperation;
        public Object assetObject;
    }
}
