/*
 * A sprite atlas asset (LoadAssetManager gives one per atlas path). There is no art here: each
 * sprite is the blank placeholder named after the sprite asked for.
 */
using UnityEngine;

namespace GameFramework
{
    public class UGUIAtlas : ScriptableObject
    {
        public Sprite this[string spriteName]
        {
            get { return Resources.Load<Sprite>(name + "/" + spriteName); }
        }
    }
}
