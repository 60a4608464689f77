// Tasks and achievements, activities and awards, world chat (issue: the main menu's task, activity and chat features).
using System;
using System.Linq;
using LANVAZA;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts new servers through Play and logs in as "pilot", so money and progress are
    /// checked relative to values read during the test.
    /// </summary>
    public class TasksActivitiesChatTests
    {
        /// <summary>
        /// As the tests read it, the first row of the list sits at Task and later rows at
        /// Task(Clone).
        /// </summary>
        private const string Tasks = "UI_Achievement/Center/PanelBg/ScrollView/Viewport/Tasks/";
        private const string Chat = "UI_Chat/Bottom/Scroll View/Viewport/ChatContent/";

        [Fact]
        public void ClaimingAFinishedTaskCreditsItsRewardAndClearsTheRedDot()
        {
            using var play = new Play().Start().LogIn("pilot");
            // The red dot on the task button marks something claimable; the test waits for it
            // before opening the panel.
            play.Until("UI_MainMenu/Center/Left/Button0/Prompt");
            play.Click("UI_MainMenu/Center/Left/Button0").Until(Tasks + "Task/ConfirmButton");
            // The login task is already done, 1/1, by the login itself.
            Assert.Equal("登录游戏( 1/1 )", play.Text(Tasks + "Task/TargetText"));
            Assert.Equal("x 200", play.Text(Tasks + "Task/AwardList/Award0/Num"));
            Assert.True(play.Shows("UI_Achievement/Center/PanelBg/DayButton/Prompt"));
            // Gold is read just before the claim, so the check is relative and does not depend on
            // a new player's starting amount.
            int gold = Money(1);

            play.Click(Tasks + "Task/ConfirmButton").Until("UI_Message_Box/Center/Button1");
            Assert.Equal("领取成功", play.Text("UI_Message_Box/Center/Content"));
            // The claimed row disappears only after the message box is dismissed.
            play.Click("UI_Message_Box/Center/Button1").Until(() => !play.Shows(Tasks + "Task"), "the claimed task hidden");
            Assert.Equal(gold + 200, Money(1));
            // Claiming the one finished daily task also clears the red dot on its tab.
            Assert.False(play.Shows("UI_Achievement/Center/PanelBg/DayButton/Prompt"));

            play.Click("UI_Achievement/Top/BackButton").Until("UI_MainMenu/Center/Left/Button0");
            // Back in the main menu the dot is gone and the coin label shows the new total, gold +
            // 200.
            Assert.False(play.Shows("UI_MainMenu/Center/Left/Button0/Prompt"));
            Assert.Equal((gold + 200).ToString(), play.Text("UI_MainMenu/Top/GameMoney/GameCoin/Text"));
        }

        [Fact]
        public void AnUnfinishedTaskShowsItsProgressAndGoesBackToTheMainMenu()
        {
            using var play = new Play().Start().LogIn("pilot");
            // A row with a GoToButton is one not yet finished.
            play.Click("UI_MainMenu/Center/Left/Button0").Until(Tasks + "Task(Clone)/GoToButton");
            Assert.Equal("完成大乱斗( 0/3 )", play.Text(Tasks + "Task(Clone)/TargetText"));
            // An unfinished row offers no claim button.
            Assert.False(play.Shows(Tasks + "Task(Clone)/ConfirmButton"));
            // Records that no longer hold a listed task (the login task) redraw without it
            new s2c_task_profile { args = GameData.MainMenuStateData.TaskInfos.Where(t => t.id != 1).ToArray() }.ProcessAction();
            // With the login task gone, the fight task is redrawn into the first row, Task.
            Assert.Equal("完成大乱斗( 0/3 )", play.Text(Tasks + "Task/TargetText"));
            // GoTo closes the task panel and returns to the main menu, where the fight buttons
            // are.
            play.Click(Tasks + "Task(Clone)/GoToButton").Until("UI_MainMenu/Center/Right/Button0");
            Assert.False(play.Shows("UI_Achievement"));
        }

        [Fact]
        public void FoughtFightsFinishTasksAndLightTheirTab()
        {
            using var play = new Play().Start().LogIn("pilot");
            play.Click("UI_MainMenu/Center/Left/Button0").Until(Tasks + "Task/ConfirmButton");
            // Before any fight the achievement tab has no red dot.
            Assert.False(play.Shows("UI_Achievement/Center/PanelBg/AchiButton/Prompt"));
            play.Click("UI_Achievement/Top/BackButton").Until("UI_MainMenu/Center/Left/Button0");
            // Fights are credited to the server-side account the client logged in with.
            var account = play.Game.GetAccount(GameData.userAccount);
            // Three fights, each with 2 as the last argument: 3 fights meet the 0/3 target, and 3
            // × 2 = 6 gives the 6/10 read below.
            for (int i = 0; i < 3; i++) play.Game.FightEnded(account, "chaos", false, 2);

            play.Click("UI_MainMenu/Center/Left/Button0").Until(Tasks + "Task(Clone)/ConfirmButton");
            Assert.Equal("完成大乱斗( 3/3 )", play.Text(Tasks + "Task(Clone)/TargetText"));
            Assert.Equal("击落敌机( 6/10 )", play.Text(Tasks + "Task(Clone)#3/TargetText"));
            // The same fights finish an achievement, which lights its tab.
            Assert.True(play.Shows("UI_Achievement/Center/PanelBg/AchiButton/Prompt"));
            play.Click("UI_Achievement/Center/PanelBg/AchiButton").Until(Tasks + "Task/ConfirmButton");
            Assert.Equal("完成战斗( 1/1 )", play.Text(Tasks + "Task/TargetText"));
        }

        [Fact]
        public void ClaimingASevenDayAwardShowsItAndCreditsIt()
        {
            using var play = new Play().Start().LogIn("pilot");
            const string day1 = "UI_Activity/Center/SevenDayPanel/login1";
            // Wait until the activity button shows its red dot.
            play.Until("UI_MainMenu/Center/Left/Button2/Prompt");
            play.Click("UI_MainMenu/Center/Left/Button2").Until(day1 + "/yellowBg");
            Assert.Equal("x 500", play.Text(day1 + "/award/1/num"));
            // Day 2 keeps the blue background, not the yellow one day 1 shows.
            Assert.True(play.Shows("UI_Activity/Center/SevenDayPanel/login2/blueBg"));
            int gold = Money(1);

            // Clicking the day itself claims it and opens the award view with one award entry.
            play.Click(day1).Until("UI_ReceviedAward/Center/panel/awardTemp(Clone)");
            // The award view writes "x500" with no space, unlike the panel's "x 500".
            Assert.Equal("x500", play.Text("UI_ReceviedAward/Center/panel/awardTemp(Clone)/num"));
            Assert.Equal(gold + 500, Money(1));
            // After the claim the day shows as received and loses its yellow background.
            Assert.True(play.Shows(day1 + "/received"));
            Assert.False(play.Shows(day1 + "/yellowBg"));
            play.Click("UI_ReceviedAward/Center/BackButton");
            // No Until here: the award view is gone after the click's own short wait.
            Assert.False(play.Shows("UI_ReceviedAward"));
        }

        [Fact]
        public void EachActivityPageShowsItsAwardsAndTheirStates()
        {
            using var play = new Play().Start().LogIn("pilot");
            const string center = "UI_Activity/Center/";
            play.Click("UI_MainMenu/Center/Left/Button2").Until(center + "SevenDayPanel");

            play.Click(center + "CommonBg/ButtonList/MonthButton").Until(center + "MonthPanel/ScrollView/Viewport/content/temp(Clone)/cur");
            // The month shown follows the local clock, so it changes with the machine's date.
            Assert.Equal(DateTime.Now.Month.ToString(), play.Text(center + "MonthPanel/Image/month"));
            Assert.Equal("x200", play.Text(center + "MonthPanel/ScrollView/Viewport/content/temp(Clone)/num"));
            // The second row carries no current-day mark.
            Assert.False(play.Shows(center + "MonthPanel/ScrollView/Viewport/content/temp(Clone)#2/cur"));

            string row = center + "RechargePanel/ScrollView/Viewport/content/temp(Clone)";
            // With nothing recharged, the row offers Goto under its normal state.
            play.Click(center + "CommonBg/ButtonList/RechargeButton").Until(row + "/normal/Goto");
            Assert.Equal("累计充值30元", play.Text(row + "/title"));
            // Progress is written as amount over target, 0 of 30.
            Assert.Equal("0/30", play.Text(row + "/Slider/Text"));
            Assert.Equal("x 3000", play.Text(row + "/award/1/num"));

            play.Click(center + "CommonBg/ButtonList/FirstRechargeButton").Until(center + "FirstRechargePanel/RechargeButton");
            Assert.True(play.Shows(center + "FirstRechargePanel/awards/temp(Clone)#2/icon"));

            // The fourth consumption row is the one whose target is 5 diamonds.
            row = center + "ConsumePanel/ScrollView/Viewport/content/temp(Clone)#4";
            play.Click(center + "CommonBg/ButtonList/ConsumeButton").Until(row + "/normal/Goto");
            Assert.Equal("今日消费5钻石", play.Text(row + "/title"));
            Assert.Equal("0/5", play.Text(row + "/Slider/Text"));
            Assert.True(play.Shows(row + "/award/1/icon"));
        }

        [Fact]
        public void SpentDiamondsMakeTheConsumptionAwardClaimable()
        {
            using var play = new Play().Start().LogIn("pilot");
            play.Click("UI_MainMenu/Bottom/Chat/ChatButton").Until("UI_Chat/Bottom/freeButton");
            // The paid line costs 5 diamonds, exactly the fourth row's target.
            SendFreeThenPaid(play);
            // Closing the chat shows the main menu, where the activity dot appears once the
            // spending has counted.
            play.Click("UI_Chat/Bottom/on_off").Until(() => play.Shows("UI_MainMenu/Center/Left/Button2/Prompt"), "the red dot");
            const string center = "UI_Activity/Center/", row = center + "ConsumePanel/ScrollView/Viewport/content/temp(Clone)#4";
            // Click waits only a moment, so the test waits for finish/receive, which appears only
            // when the row can be claimed.
            play.Click("UI_MainMenu/Center/Left/Button2").Click(center + "CommonBg/ButtonList/ConsumeButton").Until(row + "/finish/receive");
            Assert.True(play.Shows(center + "CommonBg/ButtonList/ConsumeButton/Prompt"));
            // The spent 5 of 5 now fills the bar.
            Assert.Equal("5/5", play.Text(row + "/Slider/Text"));
            int gold = Money(1);
            play.Click(row + "/finish/receive").Until("UI_ReceviedAward/Center/panel/awardTemp(Clone)");
            Assert.Equal("x500", play.Text("UI_ReceviedAward/Center/panel/awardTemp(Clone)/num"));
            Assert.Equal(gold + 500, Money(1));
            Assert.True(play.Shows(row + "/received"));
            // With its one claimable row taken, the consumption tab loses its dot.
            Assert.False(play.Shows(center + "CommonBg/ButtonList/ConsumeButton/Prompt"));
        }

        [Fact]
        public void AChatLineReachesTheChatViewAndTheMainMenuOfEveryPlayer()
        {
            using var play = new Play().Start().LogIn("pilot");
            // The second player logs in over its own connection, creating its player if needed,
            // before any line is sent, so it is connected when the broadcast goes out.
            using var other = new RawPlayer(play, "other", "Other");
            play.Click("UI_MainMenu/Bottom/Chat/ChatButton").Until("UI_Chat/Bottom/freeButton");
            play.Person.Type("UI_Chat/Bottom/InputField", "hello");
            // The sender's own line also shows up in the list as an OtherContent row.
            play.Click("UI_Chat/Bottom/freeButton").Until(Chat + "OtherContent(Clone)");
            string me = play.Text("UI_MainMenu/Top/RoleInfo/Text_Name");
            Assert.Equal("hello", play.Text(Chat + "OtherContent(Clone)/chatBG/Text"));
            Assert.Equal(me, play.Text(Chat + "OtherContent(Clone)/name"));
            // The main-menu preview reads name, colon, content.
            Assert.Equal(me + ":hello", play.Text("UI_MainMenu/Bottom/Chat/Text"));
            // Sending clears the input field.
            Assert.Equal("", play.Person.Find("UI_Chat/Bottom/InputField").GetComponent<UnityEngine.UI.InputField>().text);
            // The broadcast's content is itself JSON carrying the line and the sender's name.
            var heard = JObject.Parse(other.Receive<s2c_chat_receive>().content);
            Assert.Equal("hello", (string)heard["content"]);
            Assert.Equal(me, (string)heard["name"]);

            // The line sent must be JSON with a content field, in the same shape the game sends.
            other.Send(new c2s_chat_world { content = "{\"content\":\"hi there\"}" });
            // The second row, #2, is the other player's line.
            play.Until(Chat + "OtherContent(Clone)#2");
            Assert.Equal("hi there", play.Text(Chat + "OtherContent(Clone)#2/chatBG/Text"));
            Assert.Equal("Other", play.Text(Chat + "OtherContent(Clone)#2/name"));
            Assert.Equal("Other:hi there", play.Text("UI_MainMenu/Bottom/Chat/Text"));
        }

        [Fact]
        public void ChatLinesOfOthersArriveBeforeTheChatIsFirstOpened()
        {
            using var play = new Play().Start().LogIn("pilot");
            using var other = new RawPlayer(play, "other", "Other");
            other.Send(new c2s_chat_world { content = "{\"content\":\"early\"}" });
            // The preview updates while the chat view has never been opened; opening it afterwards
            // still lists the line.
            play.Until(() => play.Text("UI_MainMenu/Bottom/Chat/Text") == "Other:early", "the preview");
            play.Click("UI_MainMenu/Bottom/Chat/ChatButton").Until(Chat + "OtherContent(Clone)");
            Assert.Equal("early", play.Text(Chat + "OtherContent(Clone)/chatBG/Text"));
        }

        [Fact]
        public void DuringTheCoolDownAChatLineCostsDiamonds()
        {
            using var play = new Play().Start().LogIn("pilot");
            play.Click("UI_MainMenu/Bottom/Chat/ChatButton").Until("UI_Chat/Bottom/freeButton");
            // Waiting 2.2 s after opening the chat separates its opening time from the free line's
            // time, which the count-down check at the end relies on.
            play.Person.Wait(2.2);
            int diamonds = Money(2);
            SendFreeThenPaid(play);
            Assert.Equal("paid", play.Text(Chat + "OtherContent(Clone)#2/chatBG/Text"));
            // The diamonds fall by 5, the price shown on the cost button.
            play.Until(() => Money(2) == diamonds - 5, "the diamonds spent");
            Assert.Equal((diamonds - 5).ToString(), play.Text("UI_MainMenu/Top/GameMoney/GameDiamond/Num"));
            // The cool-down counts from the free line, not from opening the chat
            play.Until(() => play.Text("UI_Chat/Bottom/FreeCD/Text") != "", "the count-down");
            // Reading 29 right after the paid line shows the count started at the free line, sent
            // moments before, and not at the opening 2.2 s earlier.
            Assert.Equal("29", play.Text("UI_Chat/Bottom/FreeCD/Text"));
        }

        // What the game shows of item id (1 gold, 2 diamonds).
        private static int Money(int id)
        {
            // This reads the client's profile, so it reflects only what the game has received from
            // the server.
            return SingletonPtr<ProfileData>.Instance.GetMoneyNumByType(id);
        }

        // In the open chat: a free line, then (in its cool-down) a paid one.
        private static void SendFreeThenPaid(Play play)
        {
            // Type sets the whole text of the field before each send.
            play.Person.Type("UI_Chat/Bottom/InputField", "free");
            play.Click("UI_Chat/Bottom/freeButton").Until(Chat + "OtherContent(Clone)");
            Assert.Equal("5", play.Text("UI_Chat/Bottom/costButton/num"));
            // After a free line the free button is hidden and the cool-down shows in its place.
            Assert.True(play.Shows("UI_Chat/Bottom/FreeCD") && !play.Shows("UI_Chat/Bottom/freeButton"));
            play.Person.Type("UI_Chat/Bottom/InputField", "paid");
            // A paid line first asks for confirmation in a message box.
            play.Click("UI_Chat/Bottom/costButton").Until("UI_Message_Box/Center/Button1");
            Assert.Equal("确定花费钻石进行聊天吗？", play.Text("UI_Message_Box/Center/Content"));
            // Only the box's confirm button sends the paid line, which becomes the second row.
            play.Click("UI_Message_Box/Center/Button1").Until(Chat + "OtherContent(Clone)#2");
        }
    }
}
