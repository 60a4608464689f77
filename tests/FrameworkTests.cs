// The rules the boot path rests on: Facade's message body, UIManager's close/destroy, the deferred
// state switch, and ConfigData loading every table.
using System.Collections.Generic;
using System.Reflection;
using GameFramework;
using LANVAZA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class FrameworkTests
    {
        private class Listener : IView
        {
            public readonly List<object> Bodies = new List<object>();

            public void OnMessage(IMessage message)
            {
                Bodies.Add(message.Body);
            }
        }

        /// <summary>
        /// Each expected entry traces one send: an explicit null gives null, no extra argument also
        /// gives null, a single argument arrives unwrapped as 0.5f, and two arguments arrive
        /// together as object[] { 1, "two" }.
        /// </summary>
        [Fact]
        public void FacadeBodyIsNullTheArgumentOrTheArray()
        {
            var listener = new Listener();
            Facade.Instance.RegisterMessage(listener, new List<string> { "BodyRule" });
            Facade.Instance.SendMessageCommand("BodyRule", null);
            Facade.Instance.SendMessageCommand("BodyRule");
            Facade.Instance.SendMessageCommand("BodyRule", 0.5f);
            Facade.Instance.SendMessageCommand("BodyRule", 1, "two");
            // Sending a name nobody registered for must neither throw nor reach this listener, so
            // Bodies gains nothing here.
            Facade.Instance.SendMessageCommand("NoListener", 1);
            // The removal list includes a name this listener never registered; the call is
            // expected to pass without an exception and still unregister "BodyRule", so the later
            // send of 2 is not recorded.
            Facade.Instance.RemoveMessage(listener, new List<string> { "BodyRule", "NeverRegistered" });
            Facade.Instance.SendMessageCommand("BodyRule", 2);

            Assert.Equal(new object[] { null, null, 0.5f, new object[] { 1, "two" } }, listener.Bodies);
        }

        [Fact]
        public void ClosedViewKeepsItsMessagesAndADestroyedOneIsBuiltAfresh()
        {
            using var play = new Play().Start();
            UIManager.Instance.OpenMessageBox("first", "ok", UIManager.Instance.CloseMessageBox);
            GameObject box = play.Person.Find("UI_Message_Box");

            // Closing without the destroy flag only deactivates the box, so the same GameObject
            // still receives SetMessageBox and its content text updates while hidden.
            UIManager.Instance.CloseUI(GameConst.UI_MESSAGE_BOX);
            Assert.False(box.activeSelf);
            // With five arguments the body is an object[] whose first element is the content text.
            Facade.Instance.SendMessageCommand("SetMessageBox", "while hidden", "", null, "", null);
            Assert.Equal("while hidden", box.transform.Find("Center/Content").GetComponent<Text>().text);

            // Reopening after a plain close reuses the hidden instance instead of building a new
            // one.
            UIManager.Instance.OpenUI(GameConst.UI_MESSAGE_BOX);
            Assert.Same(box, play.Person.Find("UI_Message_Box"));
            // With true the box is destroyed; the short wait lets Unity run its deferred Destroy,
            // after which UnityEngine.Object's equality override makes box == null true.
            UIManager.Instance.CloseUI("UI_Message_Box", true);
            play.Person.Wait(0.05);
            Assert.True(box == null);

            // The rebuilt box shows empty content, so the text set while hidden lived only on the
            // destroyed instance.
            UIManager.Instance.OpenUI(GameConst.UI_MESSAGE_BOX);
            Assert.Equal("", play.Text("UI_Message_Box/Center/Content"));
        }

        [Fact]
        public void StateSwitchWaitsForTheNextFrameAndARepeatIsHarmless()
        {
            using var play = new Play();
            // Only the person is started here, not play.Start, so the frame before the first state
            // switch can still be inspected.
            play.Person.Start();
            Assert.Null(GameStateManager.Instance.CurrState);
            // The switch to the first state happens only after one more frame.
            play.Person.Frame();
            Assert.Equal("GameStateLogin", GameStateManager.Instance.CurrState.StateName);
            play.Until("UI_Login/Bottom/StartButton");

            // Requesting the state that is already current must not start the download step again
            // or take the login screen away; the wait gives it time to do so if it did.
            GameStateManager.Instance.SetNextState("GameStateLogin");
            play.Person.Wait(0.2);
            Assert.False(play.Shows("UI_Download"));
            Assert.True(play.Shows("UI_Login/Bottom/StartButton"));
        }

        [Fact]
        public void ConfigDataLoadsEveryTable()
        {
            ConfigData.LoadConfigData();
            // Every public instance field of ConfigData is checked by reflection, so a newly added
            // table field is covered without editing this test.
            foreach (FieldInfo field in typeof(ConfigData).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Assert.True(field.GetValue(ConfigData.Instance) != null, field.Name + " not loaded");
            }
            // The sign-up tests index init_aircrafts, so it must hold at least one id.
            Assert.NotEmpty(ConfigData.Instance.lanvaza_global.init_aircrafts);
        }
    }
}
