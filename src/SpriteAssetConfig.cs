/*
 * Plain serializable pair naming an atlas and a sprite inside it.
 */
using System;

[Serializable]
public class SpriteAssetConfig
{
    public string atlas;
    public string sprite;
}
