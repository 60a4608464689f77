/*
 * Builds the trigger wrappers for an Aircraft character and returns null for any other character
 * type. Config triggers are sorted by id and wrapped by position. The local player's craft keeps
 * every trigger, while other craft keep only those with object_type 0. Triggers whose belong_type
 * names a different actor type are then dropped.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using LANVAZA;
public class TriggerInfoFactory
{
    private static List<TriggerInfoLANVAZA> GetAllTriggerInfos()
    {
        List<TriggerInfoLANVAZA> result = new List<TriggerInfoLANVAZA>();
        lanvaza_trigger[] lanvazaTriggers = SingletonPtr<ConfigData>.Instance.lanvaza_triggers;
        // Array.Sort reorders the config's own array in place, ordering entries by ascending id.
        Array.Sort<lanvaza_trigger>(lanvazaTriggers, delegate(lanvaza_trigger a, lanvaza_trigger b) {
					return a.id - b.id;
				});
        // Each wrapper takes the entry at a fixed sorted position, so the config must hold at
        // least 20 triggers or indexing throws.
        result.Add(new FirstBloodTriggerInfo(lanvazaTriggers[0]));
        result.Add(new KillingSpreeTriggerInfo(lanvazaTriggers[1]));
        result.Add(new DominatingTriggerInfo(lanvazaTriggers[2]));
        result.Add(new MegakillTriggerInfo(lanvazaTriggers[3]));
        result.Add(new UnstoppableTriggerInfo(lanvazaTriggers[4]));
        result.Add(new WickedsickTriggerInfo(lanvazaTriggers[5]));
        result.Add(new MonsterKillTriggerInfo(lanvazaTriggers[6]));
        result.Add(new GodLikeTriggerInfo(lanvazaTriggers[7]));
        result.Add(new HolyShitTriggerInfo(lanvazaTriggers[8]));
        result.Add(new OneKillTriggerInfo(lanvazaTriggers[9]));
        result.Add(new DoubleKillsTriggerInfo(lanvazaTriggers[10]));
        result.Add(new TripleKillsTriggerInfo(lanvazaTriggers[11]));
        result.Add(new UltrakillTriggerInfo(lanvazaTriggers[12]));
        result.Add(new RampageTriggerInfo(lanvazaTriggers[13]));
        result.Add(new BehurtTriggerInfo(lanvazaTriggers[14]));
        result.Add(new LowHpTriggerInfo(lanvazaTriggers[15]));
        result.Add(new CloseToWallTriggerInfo(lanvazaTriggers[16]));
        result.Add(new MonsterBornTriggerInfo(lanvazaTriggers[17]));
        result.Add(new GameStartTriggerInfo(lanvazaTriggers[18]));
        result.Add(new BossBornTriggerInfo(lanvazaTriggers[19]));
        return result;
    }

    public static TriggerInfoLANVAZA[] GetTriggerInfos(GameFramework.Character character)
    {
        // GetType checks the exact type, so a subclass of Aircraft also gets null.
        if (character.GetType() != typeof(Aircraft))
        {
            return null;
        }
        List<TriggerInfoLANVAZA> triggers;
        // Reference comparison: only the local player's own craft gets the unfiltered list.
        if (Singleton<CharacterManager>.Instance.SelfCharacter == character)
        {
            triggers = TriggerInfoFactory.GetAllTriggerInfos();
        }
        else
        {
            triggers = TriggerInfoFactory.GetAllTriggerInfos().FindAll((TriggerInfoLANVAZA c) => {
					return c.TriggerConfig.object_type == 0;
				});
        }
        // belong_type 0 or an unlisted value keeps the trigger for any type; for example,
        // belong_type 2 maps to "Monster", so on a character typed "Aircraft" it is dropped.
        var typeTriggers = triggers.FindAll((TriggerInfoLANVAZA c) => {
					string name = string.Empty;
					switch (c.TriggerConfig.belong_type) {
						case 0:
							break;

						case 1:
							name = "Aircraft";
							break;

						case 2:
							name = "Monster";
							break;

						case 3:
							name = "Bullet";
							break;

						case 4:
							name = "Medicine";
							break;

						default:
							break;
					}
					if (name == string.Empty) {
						return (true);
					}
					return (name == character.CharacterData.type);
				});
        // The surviving triggers are copied out in their sorted order.
        TriggerInfoLANVAZA[] typeTriggerArray = new TriggerInfoLANVAZA[typeTriggers.Count];
        for (int i = 0; i < typeTriggers.Count; i++)
        {
            typeTriggerArray[i] = typeTriggers[i];
        }
        return typeTriggerArray;
    }
}
