// Start the game, choose a server, and the center service down (issue: the game boots to its login screen).
using Xunit;

namespace Tests
{
    public class LoginScreenTests
    {
        [Fact]
        public void WithNoOpenServerTheLastByIdIsChosen()
        {
            using var play = new Play();
            // With these three states no server counts as open, so the login screen shows the last
            // server by id.
            play.Center.RuntimeStates = new[] { 200, 0, 300 };
            play.Start();
            // The login screen writes the tip as a number, a space and 服, while the server list
            // uses no space, as the assertions below show.
            Assert.Equal("3 服", play.Text("UI_Login/Center/CurrentServer/Tip"));
        }

        [Fact]
        public void DownloadOfferedFilesShowsTheBarThenTheLoginScreen()
        {
            using var play = new Play();
            play.Center.OfferFile("patch.txt", new byte[] { 1, 2, 3 });
            // A fresh folder per run means the bytes read back below can only come from this
            // test's download.
            Download.DownloadManager.SaveFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString());
            play.Person.Start();
            // Until is chained, so the download bar must appear before the login screen does.
            play.Until("UI_Download/Bar").Until("UI_Login/Bottom/StartButton");
            Assert.Equal(new byte[] { 1, 2, 3 }, System.IO.File.ReadAllBytes(System.IO.Path.Combine(Download.DownloadManager.SaveFolder, "patch.txt")));
        }

        [Fact]
        public void StartShowsTheFirstOpenServerAndChoosingAnotherShowsItOnTheLoginScreen()
        {
            using var play = new Play().Start();
            // With the default center the second server is the first open one.
            Assert.Equal("2 服", play.Text("UI_Login/Center/CurrentServer/Tip"));
            Assert.Equal("Loopback", play.Text("UI_Login/Center/CurrentServer/Name"));
            Assert.False(play.Shows("UI_Download"));
            play.Click("UI_Login/Center/CurrentServer").Until("UI_ServerList/Center/Grid/Server");
            Assert.Equal("1服", play.Text("UI_ServerList/Center/Grid/Server/Tip"));
            // The grid's first entry keeps the name Server and later entries are its clones, so
            // each path picks one entry by its position.
            Assert.Equal("2服", play.Text("UI_ServerList/Center/Grid/Server(Clone)/Tip"));

            // Choosing an entry closes the list and puts that server on the login screen.
            play.Click("UI_ServerList/Center/Grid/Server");
            Assert.False(play.Shows("UI_ServerList"));
            Assert.Equal("1 服", play.Text("UI_Login/Center/CurrentServer/Tip"));

            // Leaving by Back closes the list but keeps the earlier choice of server 1.
            play.Click("UI_Login/Center/CurrentServer").Until("UI_ServerList/Top/Back").Click("UI_ServerList/Top/Back");
            Assert.False(play.Shows("UI_ServerList"));
            Assert.Equal("1 服", play.Text("UI_Login/Center/CurrentServer/Tip"));
        }

        [Fact]
        public void CenterServiceDownShowsTheServerListErrorWhoseButtonClosesIt()
        {
            // Start waits for the error box's button, because the login screen is never shown when
            // the server list cannot be fetched.
            using var play = new Play(center: false).Start("UI_Message_Box/Center/Button1");
            Assert.Equal("请求服务器列表失败", play.Text("UI_Message_Box/Center/Content"));
            Assert.False(play.Shows("UI_Login"));
            play.Click("UI_Message_Box/Center/Button1");
            Assert.False(play.Shows("UI_Message_Box"));
        }
    }
}
