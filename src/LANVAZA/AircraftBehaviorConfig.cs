/*
 * Builds an aircraft's behavior configuration from a lanvaza_aircraft_ai record by loading the
 * external behavior tree its asset field names, taking that tree's name, and copying the record's
 * public instance fields into a name-to-value map.
 */
using BehaviorDesigner.Runtime;
using GameFramework;
using System.Collections.Generic;
using System.Reflection;
namespace LANVAZA
{
    public class AircraftBehaviorConfig : CharacterBehaviorConfig<Aircraft>
    {
        public AircraftBehaviorConfig (lanvaza_aircraft_ai aiConfig)
        {
            behaviorTreeConfig = Singleton<LoadAssetManager>.Instance.LoadAsset<ExternalBehaviorTree>(aiConfig.asset);
            name = behaviorTreeConfig.name;
            behaviorVariablesMap = new Dictionary<string, object>();
            // DeclaredOnly drops inherited fields, so only fields declared on lanvaza_aircraft_ai,
            // asset included, become map entries.
            FieldInfo[] fields = typeof(lanvaza_aircraft_ai).GetFields(BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.Public);
            for (int i = 0; i < fields.Length; i++)
            {
                behaviorVariablesMap.Add(fields[i].Name, fields[i].GetValue(aiConfig));
            }

        }
    }
}
