// The main menu, player card, hangar, wing planes and store against the game server's replies, as a
// person would use them (issue: main menu, player card, hangar, wing planes and store).
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Servers;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts a fresh game and its server through Play, acts on the screen as a person
    /// would by clicking, typing and waiting, and then checks both what the screen shows and the
    /// server's copy of the account (play.Game).
    /// </summary>
    public class MainMenuTests
    {
        /// <summary>
        /// The login name used by every test; the main menu later shows it as the player's name.
        /// </summary>
        private const string Pilot = "pilot";
        private const string Box = "UI_Message_Box/Center/Content";
        private const string Gold = "UI_MainMenu/Top/GameMoney/GameCoin/Text";
        private const string Diamond = "UI_MainMenu/Top/GameMoney/GameDiamond/Num";
        /// <summary>
        /// Path prefixes end in a slash so that a child's name, such as aircraft3 or Skin0(Clone),
        /// can be appended directly.
        /// </summary>
        private const string Aircrafts = "UI_Hangar/Bottom/ScrollView/Viewport/Aircrafts/";
        private const string Skins = "UI_Hangar/Center/Label/Skin/ScrollView/Viewport/Skins/";
        private const string Bullets = "UI_Hangar/Center/Label/Bullet/ScrollView/Viewport/Bullets/";
        private const string Panel = "UI_WingPlane/Center/Panel/";
        private const string Goods = "UI_Store/Center/PanelBg/ScrollView/Viewport/Goodss/";

        // A new player in the main menu; with change, its state is changed on the server (as play would)
        // and the game started again.
        private static Play LogIn(Action<GameServer.Account> change = null)
        {
            // Without change, the player stays in the main menu just as the first login left them.
            Play play = new Play().Start().LogIn(Pilot);
            if (change == null) return play;
            // The account is changed while holding the server's Gate lock, so the change does not
            // interleave with the server's own handling of the account.
            lock (play.Game.Gate) change(Account(play));
            // The client only sees the changed account after a restart and a new login, which
            // reload the profile from the server.
            return play.Restart().LogIn(Pilot);
        }

        /// <summary>
        /// The server stores this login's account under the login name with "1" appended.
        /// </summary>
        private static GameServer.Account Account(Play play) => play.Game.GetAccount(Pilot + "1");

        private static void Until(Play play, string path, string text)
        {
            // Polls until the element is shown and its text matches exactly; the last argument
            // names the wait.
            play.Until(() => play.Shows(path) && play.Text(path) == text, path + " = " + text);
        }

        // Clicks the box's first button once it says content.
        private static void Confirm(Play play, string content)
        {
            // Waiting for the box's text first makes sure the button that is clicked belongs to
            // the expected box, not to an earlier one.
            Until(play, Box, content);
            play.Click("UI_Message_Box/Center/Button1");
        }

        /// <summary>
        /// Reads the sprite name of the Image at the path. The element must carry an Image with a
        /// sprite.
        /// </summary>
        private static string Sprite(Play play, string path) => play.Person.Find(path).GetComponent<Image>().sprite.name;

        private static bool Enabled(Play play, string path) => play.Person.Find(path).GetComponent<Button>().interactable;

        [Fact]
        public void HudShowsTheProfileLocksTheModesAndRedDotsClaimables()
        {
            using Play play = LogIn();
            // A new account starts at level 1 with 0 of 1 experience, 100000 gold and 10000
            // diamonds.
            Assert.Equal(Pilot, play.Text("UI_MainMenu/Top/RoleInfo/Text_Name"));
            Assert.Equal("1", play.Text("UI_MainMenu/Top/RoleInfo/Text_Level"));
            Assert.Equal("0/1", play.Text("UI_MainMenu/Top/RoleInfo/Exp/exp"));
            Assert.Equal("100000", play.Text(Gold));
            Assert.Equal("10000", play.Text(Diamond));
            Assert.Equal("girl_1001", Sprite(play, "UI_MainMenu/Bottom/AircraftGirl"));
            // The notice its Awake opened stands above it
            Assert.True(play.Person.Find("UI_Notice").transform.GetSiblingIndex() > play.Person.Find("UI_MainMenu").transform.GetSiblingIndex());
            // These red dots appear some time after the menu opens, so the test polls for them
            // instead of asserting at once.
            play.Until("UI_MainMenu/Center/Left/Button0/Prompt");
            play.Until("UI_MainMenu/Center/Left/Button2/Prompt");

            Assert.False(Enabled(play, "UI_MainMenu/Center/Right/Button1"));
            // Button1 unlocks at level 2 and Button3 at level 3. At level 1, Button3's box
            // therefore reports two levels still to go.
            Assert.Equal("2级解锁", play.Text("UI_MainMenu/Center/Right/Button1/tip/xian/Text"));
            Assert.Equal("3级解锁", play.Text("UI_MainMenu/Center/Right/Button3/tip/xian/Text"));
            play.Click("UI_MainMenu/Center/Right/Button3/tip");
            Confirm(play, "距离解锁还有2级，加油哦！");
            // Confirming closes the box.
            Assert.False(play.Shows("UI_Message_Box"));
        }

        [Fact]
        public void LevelComesFromTheFightCountAndUnlocksTheModes()
        {
            using Play play = LogIn(a =>
            {
                // One fight is enough for level 2, which shows 1 of 3 experience; with zero fights
                // the player was level 1 with 0 of 1.
                a.TotalFights = 1;
                // Marking every configured task as received leaves nothing to claim, so Button0's
                // red dot is gone.
                a.TasksReceived.UnionWith(LANVAZA.ConfigData.Instance.lanvaza_tasks.Select(t => t.id));
            });
            Assert.Equal("2", play.Text("UI_MainMenu/Top/RoleInfo/Text_Level"));
            Assert.Equal("1/3", play.Text("UI_MainMenu/Top/RoleInfo/Exp/exp"));
            Assert.True(Enabled(play, "UI_MainMenu/Center/Right/Button1"));
            Assert.False(play.Shows("UI_MainMenu/Center/Right/Button1/tip"));
            // Level 2 unlocks Button1 but still not Button3, which needs level 3.
            Assert.False(Enabled(play, "UI_MainMenu/Center/Right/Button3"));
            Assert.True(play.Shows("UI_MainMenu/Center/Right/Button3/tip"));
            Assert.False(play.Shows("UI_MainMenu/Center/Left/Button0/Prompt"));
        }

        [Fact]
        public void TwentiethChaosFightStartsTheReducedGoldCountdown()
        {
            using Play play = LogIn();
            // Nineteen chaos fights are one below the limit. The 1.2 s wait gives the banner time
            // to appear, so its absence means something.
            for (int i = 0; i < 19; i++) play.Game.CountChaosFight(Account(play));
            play.Person.Wait(1.2);
            Assert.False(play.Shows("UI_MainMenu/Top/AwardTip"));

            play.Game.CountChaosFight(Account(play));
            play.Until("UI_MainMenu/Top/AwardTip/Text");
            // The captured group is the seconds field of a countdown that starts at 00:59, shown
            // in full-width colons.
            var banner = new Regex("^大乱斗次数已经达到20盘，00：59：(\\d\\d)无法得到金币$");
            int first = int.Parse(banner.Match(play.Text("UI_MainMenu/Top/AwardTip/Text")).Groups[1].Value);
            play.Person.Wait(2.1);
            // After 2.1 s the seconds must have dropped by one to three, which allows for frame
            // timing. For example, 58 at first must be 55 to 57 now.
            Assert.InRange(int.Parse(banner.Match(play.Text("UI_MainMenu/Top/AwardTip/Text")).Groups[1].Value), first - 3, first - 1);
        }

        [Fact]
        public void RenameOnThePlayerCardChangesTheNameEverywhereForItsPrice()
        {
            using Play play = LogIn();
            // Click returns the same Play, so waiting for the next view can be chained onto it.
            play.Click("UI_MainMenu/Top/RoleInfo/Avatar").Until("UI_PlayerInfo/Center/BG/PlayerInfo/NameBg/ResetNameButton");
            Assert.Equal(Pilot, play.Text("UI_PlayerInfo/Center/BG/PlayerInfo/NameBg/Text"));
            Assert.Equal("0/1", play.Text("UI_PlayerInfo/Center/BG/PlayerInfo/Slider/Fill Area/Text"));

            play.Click("UI_PlayerInfo/Center/BG/PlayerInfo/NameBg/ResetNameButton").Until("UI_Rename/Center/BG/ConfirmButton");
            play.Person.Type("UI_Rename/Center/BG/InputField", "Ace");
            play.Click("UI_Rename/Center/BG/ConfirmButton");
            // The card and the main menu both update only after the server has confirmed the
            // rename.
            Confirm(play, "修改成功");
            Until(play, "UI_PlayerInfo/Center/BG/PlayerInfo/NameBg/Text", "Ace");
            Assert.Equal("Ace", play.Text("UI_MainMenu/Top/RoleInfo/Text_Name"));
            // Renaming cost 50 diamonds: 10000 − 50 = 9950.
            Assert.Equal("9950", play.Text(Diamond));
            Assert.False(play.Shows("UI_Rename"));
        }

        [Fact]
        public void RenameIsRefusedForATakenNameOrWithoutTheMoney()
        {
            using Play play = LogIn();
            OpenRename(play);
            // A name already used by an AI robot counts as taken. The server keeps both the
            // nickname and the diamonds unchanged.
            play.Person.Type("UI_Rename/Center/BG/InputField", LANVAZA.ConfigData.Instance.lanvaza_aircraft_ai_robots[0].name);
            play.Click("UI_Rename/Center/BG/ConfirmButton");
            // The short wait gives the server time to answer before its account is read.
            play.Person.Wait(0.3);
            Assert.Equal((Pilot, 10000), (Account(play).Nickname, Account(play).Items[2]));
            // The client's balance is out of date: the server checks the price itself
            lock (play.Game.Gate) Account(play).Items[2] = 49;
            play.Person.Type("UI_Rename/Center/BG/InputField", "Ace");
            play.Click("UI_Rename/Center/BG/ConfirmButton");
            play.Person.Wait(0.3);
            // With the client still showing 10000 diamonds, the server's refusal shows no box, and
            // nothing is charged.
            Assert.False(play.Shows("UI_Message_Box"));
            Assert.Equal((Pilot, 49), (Account(play).Nickname, Account(play).Items[2]));

            // After the restart the client has loaded the 49-diamond balance, so this attempt ends
            // in the "not enough money" box.
            play.Restart().LogIn(Pilot);
            OpenRename(play);
            play.Person.Type("UI_Rename/Center/BG/InputField", "Ace");
            play.Click("UI_Rename/Center/BG/ConfirmButton");
            Confirm(play, "货币不足，请充值");
        }

        /// <summary>
        /// Opens the player card from the avatar and then the rename view from the card, waiting
        /// for each view's button.
        /// </summary>
        private static void OpenRename(Play play)
        {
            play.Click("UI_MainMenu/Top/RoleInfo/Avatar").Until("UI_PlayerInfo/Center/BG/PlayerInfo/NameBg/ResetNameButton");
            play.Click("UI_PlayerInfo/Center/BG/PlayerInfo/NameBg/ResetNameButton").Until("UI_Rename/Center/BG/ConfirmButton");
        }

        [Fact]
        public void ChosenAvatarShowsOnTheCardAndTheMainMenu()
        {
            using Play play = LogIn();
            play.Click("UI_MainMenu/Top/RoleInfo/Avatar").Until("UI_PlayerInfo/Center/BG/AvatarBg/ChangeButton");
            play.Click("UI_PlayerInfo/Center/BG/AvatarBg/ChangeButton").Until("UI_PlayerAvatar/Center/BG/ConfirmButton");
            const string Row = "UI_PlayerAvatar/Center/BG/Scroll View/Viewport/AvatarPanel/AvartarBG";
            // The first row is marked as the avatar in use. The row named (Clone)#2 holds
            // avatar_3.
            Assert.True(play.Shows(Row + "/use"));
            Assert.Equal("avatar_3", Sprite(play, Row + "(Clone)#2/Avatar"));
            play.Click(Row + "(Clone)#2");
            Assert.True(play.Shows(Row + "(Clone)#2/select"));
            play.Click("UI_PlayerAvatar/Center/BG/ConfirmButton");
            Confirm(play, "修改成功");
            // The main menu's avatar changes only after the server's reply, so the test polls for
            // it.
            play.Until(() => Sprite(play, "UI_MainMenu/Top/RoleInfo/Avatar/Image") == "avatar_3", "the new avatar");
            Assert.Equal("avatar_3", Sprite(play, "UI_PlayerInfo/Center/BG/AvatarBg/Avatar"));
            Assert.False(play.Shows("UI_PlayerAvatar"));
        }

        [Fact]
        public void HangarBuysTheFourthAircraftWhichThenFightsAndShowsInTheMainMenu()
        {
            using Play play = LogIn();
            // Button2 opens the hangar. aircraft3 is the fourth entry, counting from aircraft0,
            // and is still locked.
            play.Click("UI_MainMenu/Center/Right/Button2").Until(Aircrafts + "aircraft3/avatar");
            Assert.True(play.Shows(Aircrafts + "aircraft0/Fight"));
            Assert.True(play.Shows(Aircrafts + "aircraft3/Lock"));
            play.Click(Aircrafts + "aircraft3");
            Assert.Equal("girl_1004", Sprite(play, "UI_Hangar/Bottom/Girl"));
            // The fourth aircraft costs 500 diamonds, and its girl portrait replaces the current
            // one while it is selected.
            Assert.Equal("500", play.Text("UI_Hangar/Center/Money/Num"));
            Assert.Equal("icon_diamond", Sprite(play, "UI_Hangar/Center/Money/icon"));

            play.Click("UI_Hangar/Center/DesButton");
            Confirm(play, "是否花费500钻石解锁战机“雷霆”？");
            // The fight button appears once the aircraft is owned: 10000 − 500 leaves 9500
            // diamonds.
            play.Until("UI_Hangar/Center/FightButton");
            Assert.False(play.Shows(Aircrafts + "aircraft3/Lock"));
            Assert.Equal("9500", play.Text("UI_Hangar/Top/BG/Diamond/Num"));
            Assert.True(play.Shows("UI_Hangar/Effect/unlock_success"));

            // Sending the new aircraft to fight moves the Fight mark from aircraft0 to aircraft3.
            play.Click("UI_Hangar/Center/FightButton").Until(Aircrafts + "aircraft3/Fight");
            Assert.True(play.Shows("UI_Hangar/Bottom/Fight"));
            Assert.False(play.Shows(Aircrafts + "aircraft0/Fight"));
            play.Click("UI_Hangar/Top/BG/BackButton").Until("UI_MainMenu/Bottom/AircraftGirl");
            // The main menu shows the fighting aircraft's girl and the balance after the purchase.
            Assert.Equal("girl_1004", Sprite(play, "UI_MainMenu/Bottom/AircraftGirl"));
            Assert.Equal("9500", play.Text(Diamond));
        }

        [Fact]
        public void AircraftPurchaseIsRefusedWithoutTheMoney()
        {
            using Play play = LogIn(a => a.Items[2] = 499);
            play.Click("UI_MainMenu/Center/Right/Button2").Until(Aircrafts + "aircraft3");
            play.Click(Aircrafts + "aircraft3").Click("UI_Hangar/Center/DesButton");
            Confirm(play, "解锁失败：货币不足");
        }

        [Fact]
        public void SkinIsBoughtThenUsedAndDescriptionShowsEachAircraft()
        {
            using Play play = LogIn();
            play.Click("UI_MainMenu/Center/Right/Button2").Until(Aircrafts + "aircraft1");
            play.Click(Aircrafts + "aircraft1");
            // Selecting aircraft1 fills the description tab with its attack, its skill and its
            // model.
            Assert.Equal("110", play.Text("UI_Hangar/Center/Label/Description/Property/info/Attack/Value"));
            Assert.Equal("贯穿激光", play.Text("UI_Hangar/Center/Label/Description/Property/SkillName"));
            Assert.True(play.Shows("UI_Hangar/Center/Label/Description/Model/Skin_2003(Clone)"));

            // Going back to aircraft0 and opening the skin tab hides the description tab.
            play.Click(Aircrafts + "aircraft0").Click("UI_Hangar/Center/ButtonList/SkinButton");
            Assert.False(play.Shows("UI_Hangar/Center/Label/Description"));
            Assert.True(play.Shows(Skins + "Skin0/UseButton/Used"));
            // Skin0 is the skin in use. Skin0(Clone) is for sale at 2000 gold, and selecting it
            // previews model 2002.
            Assert.Equal("2000", play.Text(Skins + "Skin0(Clone)/BuyButton/Money/Num"));
            play.Click(Skins + "Skin0(Clone)");
            Assert.Equal("+10", play.Text("UI_Hangar/Center/Label/Skin/PropertyBg/DescriptionBg/property/0/value"));
            Assert.True(play.Shows("UI_Hangar/Center/Label/Skin/PropertyBg/Model/Skin_2002(Clone)"));

            play.Click(Skins + "Skin0(Clone)/BuyButton");
            Confirm(play, "是否花费2000金币购买涂装“烈焰·赤焰”？");
            play.Until(Skins + "Skin0(Clone)/UseButton/Has");
            // 100000 − 2000 = 98000 gold.
            Assert.Equal("98000", play.Text("UI_Hangar/Top/BG/Glod/Num"));
            play.Click(Skins + "Skin0(Clone)/UseButton").Until(Skins + "Skin0(Clone)/UseButton/Used");
            Assert.True(play.Shows(Skins + "Skin0/UseButton/Has"));
            // The server records skin 2002 for aircraft 1001, whose girl the main menu showed at
            // the start.
            Assert.Equal(2002, Account(play).Aircrafts.First(a => a.id == 1001).skin_id);
        }

        [Fact]
        public void BulletPanelOnceOpenedBuysAndUsesABullet()
        {
            using Play play = LogIn();
            play.Click("UI_MainMenu/Center/Right/Button2").Until("UI_Hangar/Center/ButtonList/SkinButton");
            // Its tab button is hidden by the hangar; shown here the way it would be if it were not
            play.Person.Find("UI_Hangar").transform.Find("Center/ButtonList/BulletButton").gameObject.SetActive(true);
            play.Click("UI_Hangar/Center/ButtonList/BulletButton").Until(Bullets + "Bullet0(Clone)/BuyButton");
            // As with skins, the template row holds the bullet in use and the clone is the one for
            // sale, at 1500 gold.
            Assert.True(play.Shows(Bullets + "Bullet0/UseButton/Used"));
            Assert.Equal("1500", play.Text(Bullets + "Bullet0(Clone)/BuyButton/Money/Num"));

            play.Click(Bullets + "Bullet0(Clone)/BuyButton");
            Confirm(play, "是否花费1500金币购买子弹“烈焰·爆裂弹”？");
            play.Until(Bullets + "Bullet0(Clone)/UseButton/Has");
            play.Click(Bullets + "Bullet0(Clone)/UseButton").Until(Bullets + "Bullet0(Clone)/UseButton/Used");
            // 100000 − 1500 = 98500 gold.
            Assert.Equal("98500", play.Text("UI_Hangar/Top/BG/Glod/Num"));
            Assert.Equal("射程", play.Text("UI_Hangar/Center/Label/Bullet/PropertyBg/DescriptionBg/property/2/type"));
            Assert.Equal(3004, Account(play).Aircrafts.First(a => a.id == 1001).bullet_id);
        }

        [Fact]
        public void WingPlaneIsBoughtDeployedWithdrawnAndLevelledUp()
        {
            using Play play = LogIn(a => a.TotalFights = 3);
            play.Click("UI_MainMenu/Center/Right/Button3").Until(Panel + "buy_button");
            Assert.True(play.Shows("UI_WingPlane/Center/ScrollView/Viewport/Wingplanes/WingPlane0/Lock"));
            Assert.Equal("2000", play.Text(Panel + "buy_button/moneyNum"));

            play.Click(Panel + "buy_button");
            Confirm(play, "是否花费2000金币购买僚机“守护者”？");
            play.Until(Panel + "fight_button");
            // 100000 − 2000 = 98000 gold.
            Assert.Equal("98000", play.Text("UI_WingPlane/Top/BG/Glod/Num"));
            Assert.False(play.Shows("UI_WingPlane/Center/ScrollView/Viewport/Wingplanes/WingPlane0/Lock"));

            play.Click(Panel + "fight_button").Until(Panel + "cancelfight_button");
            Assert.True(play.Shows("UI_WingPlane/Center/ScrollView/Viewport/Wingplanes/WingPlane0/Fight"));
            play.Click(Panel + "cancelfight_button").Until(Panel + "fight_button");
            // After withdrawing, the server lists no current wing planes.
            Assert.Empty(Account(play).CurWingPlanes);

            play.Click(Panel + "level_up_button");
            Confirm(play, "是否花费1000金币升级");
            play.Until("UI_WingPlanes_LevelUp/Bottom/CloseButton");
            // Levelling up from 1 to 2 raises the attack from 30 to 40.
            Assert.Equal(new[] { "1", "2", "30", "40" }, new[] { "level/value/oldValue", "level/value/newValue", "attack/value/oldValue", "attack/value/newValue" }
                .Select(p => play.Text("UI_WingPlanes_LevelUp/Center/property/" + p)));
            Assert.Equal("lv:2", play.Text(Panel + "plane/level_info/cur_level"));
            // The level-up cost 1000 gold on top of the purchase: 98000 − 1000 = 97000.
            Assert.Equal("97000", play.Text("UI_WingPlane/Top/BG/Glod/Num"));
            play.Click("UI_WingPlanes_LevelUp/Bottom/CloseButton");
            Assert.False(play.Shows("UI_WingPlanes_LevelUp"));
        }

        [Fact]
        public void WingPlaneLevelUpRefusedByTheServerShowsEachCodesBox()
        {
            using Play play = LogIn(a =>
            {
                a.TotalFights = 3;
                // WingPlanes[0] appears in the list as WingPlane0 and WingPlanes[1] as WingPlane2,
                // and the refusals below rely on that pairing.
                a.WingPlanes.Add(new GameServer.WingPlane { id = 4001, level = 1 });
                a.WingPlanes.Add(new GameServer.WingPlane { id = 4003, level = 1 });
            });
            play.Click("UI_MainMenu/Center/Right/Button3").Until(Panel + "level_up_button");
            // Each time the client's profile is out of date, so only the server refuses
            var refusals = new (string plane, Action<GameServer.Account> change, string box)[]
            {
                ("WingPlane0", a => a.Items[1] = 0, "金币不足"),
                ("WingPlane2", a => a.Items[2] = 0, "钻石不足"),
                ("WingPlane0", a => a.WingPlanes[0].level = 3, "飞机已是最高等级"),
                ("WingPlane2", a => a.WingPlanes.RemoveAt(1), "未拥有此僚机"),
            };
            // Each change reaches only the server, so the client asks for the level-up and it is
            // the server's reply that shows the box.
            foreach (var (plane, change, box) in refusals)
            {
                lock (play.Game.Gate) change(Account(play));
                play.Click("UI_WingPlane/Center/ScrollView/Viewport/Wingplanes/" + plane).Click(Panel + "level_up_button");
                // This first click confirms the price question. The box named in the tuple must
                // follow it.
                play.Click("UI_Message_Box/Center/Button1");
                Confirm(play, box);
                // After a refusal, the level-up view never opens.
                Assert.False(play.Shows("UI_WingPlanes_LevelUp"));
            }
            // None of the refusals changed the shown level.
            Assert.Equal("lv:1", play.Text(Panel + "plane/level_info/cur_level"));
        }

        [Fact]
        public void StoreSellsDiamondsForGoldAndGoldForDiamondsFromEitherShortcut()
        {
            using Play play = LogIn();
            // The gold shortcut opens the store on the tab that sells diamonds for gold.
            play.Click("UI_MainMenu/Top/GameMoney/GameCoin/Button").Until(Goods + "Goods/ConfirmButton");
            Assert.True(play.Shows("UI_Store/Center/PanelBg/GoldButton/Select"));
            Assert.Equal(new[] { "60", "300", "980" }, new[] { "Goods", "Goods(Clone)", "Goods(Clone)#2" }.Select(r => play.Text(Goods + r + "/GoodsNum")));
            Assert.Equal("icon_gold", Sprite(play, Goods + "Goods/ConfirmButton/moneyIcon"));
            play.Click(Goods + "Goods/ConfirmButton");
            // 60 diamonds for 6000 gold: 100000 − 6000 = 94000 gold and 10000 + 60 = 10060
            // diamonds.
            Confirm(play, "是否花费6000金币购买60钻石？");
            Until(play, "UI_Store/Top/GameDiamond/Num", "10060");
            Assert.Equal("94000", play.Text("UI_Store/Top/GameCoin/Text"));

            play.Click("UI_Store/Center/PanelBg/DiamondButton");
            Assert.False(play.Shows("UI_Store/Center/PanelBg/GoldButton/Select"));
            Assert.Equal("icon_diamond", Sprite(play, Goods + "Goods/ConfirmButton/moneyIcon"));
            play.Click(Goods + "Goods(Clone)/ConfirmButton");
            // 5500 gold for 50 diamonds: 94000 + 5500 = 99500 gold and 10060 − 50 = 10010
            // diamonds.
            Confirm(play, "是否花费50钻石购买5500金币？");
            Until(play, "UI_Store/Top/GameCoin/Text", "99500");

            play.Click("UI_Store/Top/BackButton").Until(Gold);
            // The main menu shows both balances as they stand after the two purchases.
            Assert.Equal("99500", play.Text(Gold));
            Assert.Equal("10010", play.Text(Diamond));
            // The diamond shortcut opens the store on the other tab, whose first goods are 1000.
            play.Click("UI_MainMenu/Top/GameMoney/GameDiamond/Button").Until("UI_Store/Center/PanelBg/DiamondButton/Select");
            Assert.Equal("1000", play.Text(Goods + "Goods/GoodsNum"));
        }
    }
}
