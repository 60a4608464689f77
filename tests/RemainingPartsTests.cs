// The parts no screen reaches (issue: every first-commit file in the build): the purchase sample
// against the unpaid store, JSONDataManager made from ManagerConfig, the ToolsManager overlay, and
// the search rules of the JSON table models.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GameFramework;
using JSON;
using LANVAZA;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RemainingPartsTests
    {
        [Fact]
        public void BuyingItem6IsAnsweredUnpaidAndTheSampleEndsFailed()
        {
            using var play = new Play(center: false, game: false);
            string[] log = play.Person.Run("iap").Trim().Split('\n');

            Assert.Contains("[RefreshUIByState] State::Executed", log);
            Assert.Contains("[OnTransactionFailed] ProductID::com.zy.nff.dollar1 Code::" + Billing.BillingService.NotPaid + " not paid: 1 x com.zy.nff.dollar1", log);
            Assert.Equal(new[] { "[RefreshUIByState] State::Failed", "[ShowLoadingMask] Visible::False/True" }, log[^2..]);
        }

        [Fact]
        public void JSONDataManagerFromManagerConfigServesTheTablesButNotABrokenOne()
        {
            string root = Resources.Root;
            string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(copy, Path.GetRelativePath(root, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            File.WriteAllText(Path.Combine(copy, "ConfigData", "broken_rows.json"), "[{\"id\": 1, \"name\": ");
            try
            {
                Resources.Root = copy;
                using var play = new Play(center: false, game: false);
                play.Person.Start();
                Assert.True(play.Shows("JSONDataManager"));

                ConfigData.LoadConfigData();
                IJSONData tips = JSONDataManager.Instance.GetData("lanvaza_helptips");
                Assert.Equal(ConfigData.Instance.lanvaza_helptips.Length, tips.GetCount());
                foreach (lanvaza_helptip tip in ConfigData.Instance.lanvaza_helptips)
                {
                    Assert.Equal(tip.helptip_content, ((IJSONData)tips[tip.id])["helptip_content"]);
                }
                Assert.Null(JSONDataManager.Instance.GetData("broken_rows"));
            }
            finally
            {
                Resources.Root = root;
                Directory.Delete(copy, true);
            }
        }

        [Fact]
        public void ToolsManagerLogShowsTheLinesInItsOverlay()
        {
            using var play = new Play(center: false, game: false);
            ToolsManager.Instance.Log("first");
            ToolsManager.Instance.LogFormat("frame {0}", 2);
            Assert.Equal("first\nframe 2", play.Text("UI_Tools(Clone)/Log"));
        }

        [Fact]
        public void RowsWithIdsAreFoundByPairAndGiveTheirValues()
        {
            IJSONData rows = JSONDataFactory.GetJSONData(MiniJSON.Deserialize("[{\"id\": 3, \"n\": \"a\"}, {\"id\": 7, \"n\": \"b\"}, {\"id\": 9, \"n\": \"b\"}]"));
            Predicate<object> isB = p => (string)((IJSONData)((KeyValuePair<int, object>)p).Value)["n"] == "b";
            Assert.Same(rows[7], rows.Find(isB));
            Assert.Equal(new[] { rows[7], rows[9] }, rows.FindAll(isB).ToArray());
            Assert.False(rows.TryFind(p => ((KeyValuePair<int, object>)p).Key > 9, out object none));
            Assert.Null(none);
            Assert.False(rows.TryFind(8, out JSONDataDictString _));
            Assert.True(rows.TryFind(7, out JSONDataDictString row));

            Assert.Equal("b", row.Find(p => ((KeyValuePair<string, object>)p).Key == "n"));
            Assert.True(row.TryFind("id", out int id));
            Assert.Equal(7, id);
            Assert.False(row.TryFind("id", out string _));
            Assert.Throws<NotSupportedException>(() => row.TryFind(0, out int _));
        }

        [Fact]
        public void ListsFindTheirItemsAndTablesTheirEntries()
        {
            IJSONData list = JSONDataFactory.GetJSONData(MiniJSON.Deserialize("[5, \"a\", 6]"));
            Assert.Equal("a", list.Find(p => !(p is int i && i == 5)));
            Assert.True(list.TryFind(p => !(p is int i && i == 5), out int six));
            Assert.Equal(6, six);
            Assert.Equal(new object[] { 5, 6 }, list.FindAll(p => p is int).ToArray());
            Assert.False(list.TryFind(3, out int _));

            IJSONData table = JSONDataFactory.GetJSONData((Hashtable)MiniJSON.Deserialize("{\"k\": 1, \"m\": 2}"), false);
            Assert.Equal(new DictionaryEntry("m", 2), table.Find(p => ((DictionaryEntry)p).Key.Equals("m")));
            Assert.Single(table.FindAll(p => ((DictionaryEntry)p).Value.Equals(1)));
            Assert.True(table.TryFind((object)"k", out int k));
            Assert.Equal(1, k);
            Assert.Null(table.Find(p => false));
        }
    }
}
