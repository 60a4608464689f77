/*
 * Enumerations for asset bundle building: a packing mode that starts at 1 and has no zero member,
 * an asset kind list with None as zero, and a bundle kind separating normal bundles from scene
 * bundles.
 */
using Common;
using UnityEngine;

namespace AssetBundles
{
    public enum BundleMode
    {
        OneDir = 1,             //每个目录打一个包 每个目录下所有资源放至这个目录下
        FileOneToOne = 2,      //一个文件对应一个文件包 每个目录下资源打一个包，该文件夹下每个文件放到其文件夹
        TopDirOneToOne = 3,    //一个目录对应一个文件包 一级子目录下所有内层资源打一个包，该目录下每个子目录放至其该目录
        SceneOneToOne = 4,      //Scenes下独有打包方式 每一个场景打一个包，场景文件只打主场景，.unity.meta文件只存时间，场景依赖资源单打
    }

    public enum TAssetBundleType
    {
        None = 0,
        Scene = 1,
        Prefab = 2,
        Audio = 3,
        Mat = 4,
        Texture = 5,
        Asset = 6,
        Text = 7,
        Json = 8,
    }

    public enum TBundleType
    {
        Normal = 0,
        Scene = 1,
    }
}
