/*
 * Builds a monster's behavior configuration from a lanvaza_boss_ai record by loading the external
 * behavior tree its asset field names, taking that tree's name, and copying the record's public
 * instance fields into a name-to-value map.
 */
using BehaviorDesigner.Runtime;
using GameFramework;
using UnityEngine;
using System.Reflection;

namespace LANVAZA
{
    public class MonsterBehaviorConfig : CharacterBehaviorConfig<Monster>
    {
        public MonsterBehaviorConfig(lanvaza_boss_ai aiConfig)
        {
            behaviorTreeConfig = Singleton<LoadAssetManager>.Instance.LoadAsset<ExternalBehaviorTree>(aiConfig.asset);
            name = behaviorTreeConfig.name;
            behaviorVariablesMap = new System.Collections.Generic.Dictionary<string, object>();
            // DeclaredOnly drops inherited fields, so only fields declared on lanvaza_boss_ai,
            // asset included, become map entries.
            FieldInfo[] fields = typeof(lanvaza_boss_ai).GetFields(BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.Public);
            for (int i = 0; i < fields.Length; i++)
            {
                behaviorVariablesMap.Add(fields[i].Name, fields[i].GetValue(aiConfig));
            }
        }
    }
}
