/*
 * Declares three serializable row classes that ConfigData fills from JSON: skills, skill bullets
 * and per-level skin data found by skin_id and battle_level.
 */
using UnityEngine;

namespace LANVAZA
{
    /// <summary>
    /// The attribute applies to the class below even across the blank line; without it, JsonUtility
    /// would not fill these rows.
    /// </summary>
    [System.Serializable]

    public class lanvaza_skill
    {
        public int id;
        public int skill_cd;
        public int skill_type;
        public int[] buff_ids;
        public int skill_bullet_id;
        public int[] other_params;
        public string cast_sound_asset;
        public SpriteAssetConfig icon_asset;
        public string context;
        public string name;
    }

    [System.Serializable]
    public class lanvaza_skill_bullet
    {
        public int id;
        public int[] hurt_params;
        public int[] buff_ids;
        public int radius;
        public int movespeed;
        public int movedistance;
        public int scandistance;
        public string asset;
        public string boom_asset;
        public string boom_sound_asset;
    }

    [System.Serializable]
    public class lanvaza_skin_level
    {
        public int skin_id;
        public int battle_level;
        public int radius;
        public string battle_asset;
    }
}
