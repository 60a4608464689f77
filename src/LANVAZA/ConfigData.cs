/*
 * Holds every client configuration table as public fields of one singleton and fills them from
 * JSON text assets. Init loads all text assets from one Resources folder and joins them into a
 * single JSON object. In that object each key is an asset name and each value is the raw file
 * text. JsonUtility.FromJsonOverwrite then copies each value into the field with the same name. A
 * table reaches the game only if its file name matches a field name exactly, and its text must be
 * a JSON array for array fields or a JSON object for lanvaza_global. The serializable row classes
 * below give the shape each table's JSON must have, and their field names are the JSON keys.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

namespace LANVAZA
{
    /// <summary>
    /// ProfileData reads this singleton through SingletonPtr&lt;ConfigData&gt;.Instance to get
    /// role_levels, so its level lookups depend on Init having filled lanvaza_global.
    /// </summary>
    public class ConfigData : SingletonPtr<ConfigData>
    {
        // aircraft
        public lanvaza_aircraft[] lanvaza_aircrafts;
        // bullet
        public lanvaza_aircraft_bullet[] lanvaza_aircraft_bullets;
        // skin
        public lanvaza_aircraft_skin[] lanvaza_aircraft_skins;
        // box
        public lanvaza_box[] lanvaza_boxs;
        // buff
        public lanvaza_buff[] lanvaza_buffs;
        // dropout
        public lanvaza_dropout[] lanvaza_dropouts;
        /// <summary>
        /// Kept apart from lanvaza_dropouts and filled from its own asset named
        /// lanvaza_dropout_items. Each row carries its own dropout_id and weight instead of being
        /// nested inside a dropout row.
        /// </summary>
        public lanvaza_dropout_item[] lanvaza_dropout_items;
        // global
        public lanvaza_global lanvaza_global;
        // goods
        public lanvaza_goods[] lanvaza_goodss;
        // medicine
        public lanvaza_medicine[] lanvaza_medicines;
        // monster
        public lanvaza_monster[] lanvaza_monsters;
        // weather
        public lanvaza_weather[] lanvaza_weathers;
        // ai
        public lanvaza_aircraft_ai[] lanvaza_aircraft_ais;
        // boss ai
        public lanvaza_boss_ai[] lanvaza_boss_ais;
        // robot ai
        public lanvaza_aircraft_ai_robot[] lanvaza_aircraft_ai_robots;
        // trigger
        public lanvaza_trigger[] lanvaza_triggers;
        // random name
        public lanvaza_random_name[] lanvaza_random_names;
        // task
        public lanvaza_task[] lanvaza_tasks;
        // report award
        public lanvaza_report_award[] lanvaza_report_awards;
        // level experience
        public lanvaza_level_experience[] lanvaza_level_experiences;
        /// <summary>
        /// These per-level tables have no id of their own. A row is told apart by its owner id
        /// (aircraft_id, skin_id, bullet_id or wingplane_id) together with battle_level or level,
        /// so picking a row takes both values.
        /// </summary>
        public lanvaza_aircraft_level[] lanvaza_aircraft_levels;
        public lanvaza_skin_level[] lanvaza_skin_levels;
        public lanvaza_bullet_level[] lanvaza_bullet_levels;
        public lanvaza_wingplane_level[] lanvaza_wingplane_levels;
        // forbidden word
        public lanvaza_forbidden_word[] lanvaza_forbidden_words;
        // skill
        public lanvaza_skill[] lanvaza_skills;
        // skill bullet
        public lanvaza_skill_bullet[] lanvaza_skill_bullets;
        // avatar
        public lanvaza_avatar[] lanvaza_avatars;
        // notice
        public lanvaza_notice[] lanvaza_notices;
        /// <summary>
        /// Like every field here, this stays at its current value (null for a new object) unless an
        /// asset named lanvaza_wingplanes is found. FromJsonOverwrite leaves fields that have no
        /// matching key untouched.
        /// </summary>
        public lanvaza_wingplane[] lanvaza_wingplanes;

        /// <summary>
        /// The explicit null only restates the default. If no asset named lanvaza_activitys exists,
        /// the field stays null, so code reading it has to allow for null.
        /// </summary>
        public lanvaza_activity[] lanvaza_activitys = null;
        public lanvaza_activity_award[] lanvaza_activity_awards = null;

        // helptip
        public lanvaza_helptip[] lanvaza_helptips;

        /// <summary>
        /// Assigns a fresh ConfigData to the shared instance and replaces any earlier one. Code
        /// that kept a reference to the previous object keeps the old tables.
        /// </summary>
        public static void LoadConfigData()
        {
            instance = new ConfigData();
        }

        protected override void Init()
        {
            // Base setup runs first, before any field is filled from JSON.
            base.Init();

            // Building one JSON object from all the files lets a single FromJsonOverwrite call
            // fill every field by name, instead of parsing each file into a separate target.
            StringBuilder sb = new StringBuilder();
            sb.Append('{');
            // LoadAll returns every TextAsset under this folder in any Resources directory. Each
            // asset's name is its file name without the extension, and that name becomes the JSON
            // key.
            TextAsset[] textAssets = Resources.LoadAll<TextAsset>("ConfigData/share/Excel/config_client");
            for (int i = 0; i < textAssets.Length; i++)
            {
                // Example: an asset named lanvaza_boxs whose text is [{"id":1}] appends
                // "lanvaza_boxs":[{"id":1}], to the builder.
                sb.Append("\"");
                TextAsset textAsset = textAssets[i];
                sb.Append(textAsset.name);
                sb.Append("\":");
                // The text is inserted as it is, with no check. A file that is not one complete
                // JSON value breaks the combined text for every table, not just its own.
                sb.Append(textAsset.text);
                sb.Append(',');

                // The text has already been copied into the builder, so the asset can be released
                // at once instead of staying loaded.
                Resources.UnloadAsset(textAsset);
            }
            // Drops the comma left after the last entry so the object closes validly. For example,
            // {"a":[...],"b":{...}, becomes {"a":[...],"b":{...} before the brace is added.
            sb.Remove(sb.Length - 1,1);
            sb.Append('}');

            // Fills the fields whose names match keys and ignores keys that have no matching
            // field. JsonUtility only fills public or serialized fields of [Serializable] types,
            // which is why every row class below carries that attribute.
            JsonUtility.FromJsonOverwrite(sb.ToString(), this);
        }

         
    }


    /// <summary>
    /// Row of the activity table. start_time and end_time are nested JSON objects that are parsed
    /// into DayInfo.
    /// </summary>
    [System.Serializable]
    public class lanvaza_activity
    {
        public int id;
        public SpriteAssetConfig icon_asset;
        public string content;
        public int type;
        public int open_server_days;
        public DayInfo start_time;
        public DayInfo end_time;
        public int time_type;

        public bool multi_award;
        public int[] awards;
    }

    /// <summary>
    /// A date and time stored as six separate integers, since JsonUtility does not deserialize
    /// DateTime values.
    /// </summary>
    [System.Serializable]
    public class DayInfo
    {
        public int year;
        public int month;
        public int day;
        public int hour;
        public int min;
        public int sec;
    }

    /// <summary>
    /// Row of the activity award table. awards and vip_awards are arrays of init_item id and number
    /// pairs.
    /// </summary>
    [System.Serializable]
    public class lanvaza_activity_award
    {
        public int id;
        public string content;
        public SpriteAssetConfig icon_asset;
        public init_item[] awards;
        public int need_vip_level;
        public init_item[] vip_awards;
        public int condition;
    }

    [System.Serializable]
    public class lanvaza_aircraft
    {
        public int id;
        public int hp;
        public int def;
        public int att;
        public int crit;
        public int movespeed;
        public int attackspeed;
        public int skill_id;
        public int default_skin_id;
        public int default_bullet_id;
        public SpriteAssetConfig girl_asset;
        public SpriteAssetConfig avatar_asset;
        public SpriteAssetConfig role_icon_asset;
        public SpriteAssetConfig property_asset;
        public string name;
        public string description;
    }

    [System.Serializable]
    public class lanvaza_aircraft_ai
    {
        public int id;
        public string name;
        public int walk_consider_time;
        public int walk_turn_percent;
        public int walk_boundary_dis;
        public int alert_radius;
        public int alert_escape_percent;
        public int attack_offset_angle;
        public int attack_firing_rate;
        public int attack_advantage_percent;
        public int attack_advantage_escape_percent;
        public int attack_disadvantage_escape_percent;
        public int attack_disadvantage_escape_time;
        public int escape_exit_time;
        public string asset;
    }

    /// <summary>
    /// aircrafts is a list of robot_aircraft_weight entries. wing_planes reuses the
    /// ProfileWingPlane type from the player profile, so each entry is an id and level pair.
    /// </summary>
    [System.Serializable]
    public class lanvaza_aircraft_ai_robot
    {
        public int id;
        public string name;
        public robot_aircraft_weight[] aircrafts;
        public int ai_tree_id;
        // 匹配模式
        public int matching_type;
        // 机甲武器搭配
        public ProfileWingPlane[] wing_planes; 
    }

    [System.Serializable]
    public sealed class robot_aircraft_weight
    {
        // 机甲id
        public int aircraft_id;
        // 权重
        public int weight;
    }

    [System.Serializable]
    public class lanvaza_aircraft_bullet
    {
        public int id;
        public int aircraft_id;
        public int att;
        public int crit;
        public int movespeed;
        public int movedistance;
        public string asset;
        public string shoot_sound_asset;
        public string boom_asset;
        public string boom_sound_asset;
        public string name;
        public string context;
    }

    [System.Serializable]
    public class lanvaza_aircraft_level
    {
        public int aircraft_id;
        public int battle_level;
        public int hp;
        public int def;
        public int att;
        public int crit;
        public int movespeed;
        public int attackspeed;
    }

    [System.Serializable]
    public class lanvaza_aircraft_skin
    {
        public int id;
        public int aircraft_id;
        public int hp;
        public int def;
        public int att;
        public int crit;
        public int movespeed;
        public int attackspeed;
        public string asset;
        public string name;
        public string context;
    }

    [System.Serializable]
    public class lanvaza_avatar
    {
        public int id;
        public SpriteAssetConfig asset;
    }

    [System.Serializable]
    public class lanvaza_boss_ai
    {
        public int id;
        public int check_radius;
        public int recover_hp;
        public int shot_rate;
        public int attack_times_for_skill2;
        public int skill2_voice_id;
        public int hp_percent_for_skill3;
        public int skill3_voice_id;
        public string asset;
    }

    [System.Serializable]
    public class lanvaza_box
    {
        public int id;
        public int cd;
        public int dropout_id;
        public SpriteAssetConfig asset;
        public string name;
    }

    [System.Serializable]
    public class lanvaza_buff
    {
        public int id;
        public int[] attribute_params;
        public int[] attack_extra_hurt_params;
        public int[] work_on_params;
        public int[] dot_params;
        public int buff_effect;
        public int can_be_loot;
        public int plies;
        public int end_type;
        public int end_condition;
        public int group;
        public int group_level;
        public string effect_asset;
        public int effect_destroy_delay;
    }

    [System.Serializable]
    public class lanvaza_bullet_level
    {
        public int bullet_id;
        public int battle_level;
        public int radius;
        public string battle_asset;
    }

    [System.Serializable]
    public class lanvaza_dropout
    {
        public int id;
        public int count;
    }

    [System.Serializable]
    public class lanvaza_dropout_item
    {
        public int id;
        public int dropout_id;
        public int item_id;
        public int item_type;
        public int count;
        public int weight;
    }

    [System.Serializable]
    public class lanvaza_forbidden_word
    {
        public string word;
    }

    /// <summary>
    /// Filled from a single object, not an array, so its asset must contain one JSON object, and
    /// all the nested settings below come from that one file.
    /// </summary>
    [System.Serializable]
    public class lanvaza_global
    {
        public int name_limit;

        public int[] init_aircrafts;

        public init_item[] init_items;
        public init_item[] init_avatars;

        public int battle_team_mode_time;
        public int battle_chaos_mode_time;

        /// <summary>
        /// A single object here, while battle_monster_born_areas is an array, so the two keys take
        /// different JSON shapes.
        /// </summary>
        public  battle_medicine_respawn_area battle_medicine_born_area;

        public  battle_monster_respawn_area[] battle_monster_born_areas;

        public background_element[] battle_background_clouds;
        public background_element[] battle_background_islands;
        

        public battle_area[] battle_aircraft_team_mode_born_areas;

        public battle_area[] battle_aircraft_chaos_mode_born_areas;

        public battle_area battle_aircraft_activity_area;

        public int battle_aircraft_revive_time;
        public int battle_aircraft_revive_buff_id;
        public int battle_aircraft_levelup_buff_id;
        public int battle_energy_buff_id;
        public int battle_energy_maximum;
        public int battle_energy_recover_rate;
        public int battle_energy_consume_rate;
        public int battle_radar_range;

        public SpriteAssetConfig gold_asset;
        public SpriteAssetConfig diamond_asset;
        public SpriteAssetConfig rmb_asset;

        public init_item rename_cost;
        public init_item chat_cost;
        public int fress_chat_cd;

        /// <summary>
        /// ProfileData scans these entries in table order and takes the first one whose exp is
        /// greater than the value it checks, so the order of rows in the asset decides which level
        /// is returned.
        /// </summary>
        public player_level_info[] role_levels;

        public int leaderboard_refresh_time;

        public init_item tfare_mode_cost;
        public int tfare_mode_maxplayer;
        public int kill_buff_id;

        // 天气配置
        public weather_data weather_data;

        public int teammode_limit_level;

        public int wingplane_limit_level;

        public int reduce_award_gamecount;
        public int reduce_award_time;
    }

    /// <summary>
    /// A general id and amount pair, used for starting items, avatars, costs and awards.
    /// </summary>
    [System.Serializable]
    public sealed class init_item
    {
        public int id;
        public int number;
    }

    /// <summary>
    /// A rectangle given by its four integer edges.
    /// </summary>
    [System.Serializable]
    public sealed class battle_area
    {
        public int top;
        public int bottom;
        public int left;
        public int right;
    }

    /// <summary>
    /// Two corner points, (x1, y1) and (x2, y2), plus an asset name.
    /// </summary>
    [System.Serializable]
    public sealed class background_element
    {
        public int x1;
        public int y1;

        public int x2;
        public int y2;
        public string asset;
    }

    [System.Serializable]
    public sealed class player_level_info
    {
        public int level;
        public int exp;
    }

    [System.Serializable]
    public sealed class battle_medicine_respawn_area
    {
        public int medicine_id;
        public int respawn_time;
        public int spacing;
        public int top;
        public int bottom;
        public int left;
        public int right;
    }

    [System.Serializable]
    public sealed class battle_monster_respawn_area
    {
        public int monster_id;
        public int respawn_time;
        public int top;
        public int bottom;
        public int left;
        public int right;
    }

    [System.Serializable]
    public class weather_data
    {
        public int total_maxnum;
        public int maxnum;
    }

    [System.Serializable]
    public class lanvaza_goods
    {
        public int id;
        public int item_id;
        public int item_type;
        public int count;
        public int buy_type;
        public int money_type;
        public int money_number;
        public SpriteAssetConfig asset;
        public string confirm_agin_content;
    }

    [System.Serializable]
    public class lanvaza_helptip
    {
        public int id;
        public string helptip_title;
        public string helptip_content;
    }

    [System.Serializable]
    public class lanvaza_item
    {
        public int id;
        public int subid;
    }

    [System.Serializable]
    public class lanvaza_level_experience
    {
        public int battle_level;
        public int need_experience;
        public int kill_experience;
    }
    
    [System.Serializable]
    public class lanvaza_medicine
    {
        public int id;
        public int buff_id;
        public int exp;
        public int radius;
        public SpriteAssetConfig asset;
        public string name;
    }

    [System.Serializable]
    public class lanvaza_monster
    {
        public int id;
        public int hp;
        public int def;
        public int att;
        public int crit;
        public int movespeed;
        public int attackspeed;
        public int radius;
        public int[] skill_ids;
        public int kill_experience;
        public int[] kill_buffs;
        // dropout 配置
        public int dropout_id;
        public string asset;
        public int boss_ai_id;
        public int[] growup_percents;
    }

    [System.Serializable]
    public class lanvaza_notice
    {
        public int id;
        public string notice_title;
        public string notice_content;
    }

    [System.Serializable]
    public class lanvaza_random_name
    {
        public string firstname;
        public string lastname;
    }
}
