/*
 * Holds one aircraft's display data for a sign-up screen: sprites, model, text and five stat
 * values. SetValue fills the name, description and stats from a lanvaza_aircraft and leaves the
 * sprite, model and Image fields for other code to assign.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LANVAZA.UI
{
    public class SignUpAircraftInfo
    {
        public enum property_value_type
        {
            att,
            spe,
            crit,
            hp,
            def,
            num,
        }
        public enum sprite_name
        {
            AircraftModel,
            Girl,
            GirlAvatar,
            sprite_num,
        }
        public Sprite girl;
        public Sprite avatar;
        public GameObject model;
        public Image Spine;
        public string Description;
        public string AircraftName;
        /// <summary>
        /// Sized by the trailing num member, so there is one slot per stat (five), and each stat's
        /// enum value is its index.
        /// </summary>
        public int[] PropertyValue = new int[(int)property_value_type.num];

        public void SetValue(lanvaza_aircraft info)
        {
            Description = info.description;
            AircraftName = info.name;
            PropertyValue[(int)property_value_type.att] = info.att;
            PropertyValue[(int)property_value_type.spe] = info.movespeed;
            PropertyValue[(int)property_value_type.crit] = info.crit;
            PropertyValue[(int)property_value_type.hp] = info.hp;
            PropertyValue[(int)property_value_type.def] = info.def;
        }
    }
}
