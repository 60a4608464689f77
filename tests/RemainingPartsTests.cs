// The parts no screen reaches (issue: every first-commit file in the build): the purchase sample
// against the unpaid store, JSONDataManager made from ManagerConfig, and the ToolsManager overlay.
using System;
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
            // Run returns the sample's log as text; splitting it into lines lets each assertion
            // match one whole line.
            string[] log = play.Person.Run("iap").Trim().Split('\n');

            Assert.Contains("[RefreshUIByState] State::Executed", log);
            // The expected line embeds the store's NotPaid code, so the assertion follows whatever
            // value that constant holds.
            Assert.Contains("[OnTransactionFailed] ProductID::com.zy.nff.dollar1 Code::" + Billing.BillingService.NotPaid + " not paid: 1 x com.zy.nff.dollar1", log);
            // log[^2..] is the last two lines: the failed state, then the loading-mask line, must
            // end the log in this order.
            Assert.Equal(new[] { "[RefreshUIByState] State::Failed", "[ShowLoadingMask] Visible::False/True" }, log[^2..]);
        }

        [Fact]
        public void JSONDataManagerFromManagerConfigServesTheTablesButNotABrokenOne()
        {
            string root = Resources.Root;
            // The resources are copied to a new temp folder so the broken table is never written
            // into the real tree.
            string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(copy, Path.GetRelativePath(root, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            // A cut-off JSON array, which cannot be parsed.
            File.WriteAllText(Path.Combine(copy, "ConfigData", "broken_rows.json"), "[{\"id\": 1, \"name\": ");
            // Resources.Root is static, so the finally puts it back and deletes the copy even when
            // an assertion fails.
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
                    // Rows are looked up by their id, and each one's content must equal the loaded
                    // config's text.
                    Assert.Equal(tip.helptip_content, ((IJSONData)tips[tip.id])["helptip_content"]);
                }
                // The unparsable table gives null from GetData while the other tables are still
                // served.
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
            // The overlay joins the lines with "\n", and LogFormat fills in its arguments before
            // the line is added.
            Assert.Equal("first\nframe 2", play.Text("UI_Tools(Clone)/Log"));
        }
    }
}
