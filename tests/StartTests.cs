using Xunit;

namespace Program.Tests
{
    // The start, the server, the account and the first steps, run through the program as the host starts it.
    public class StartTests
    {
        // First start up to the login window: the server is picked with Enter (the list's row is disabled while the
        // server has no ping here), the loader waits for any key (a touch or a key), and the first side is chosen.
        private const string ToLogin = "wait 1\nkey Return\nwait 2\nkey Escape\nwait 1\ntap PickParty button\nwait 1\n";


        [Fact]
        public void FirstStartReachesHangarAndSecondStartRemembersServer()
        {
            string folder = HostRun.NewDataFolder();
            string screen = HostRun.Run(
                "wait 1\nscreen\ntap PickServer Text\nwait 1\nscreen\nkey Return\nwait 2\nscreen\n" +
                "tap Loader\nwait 1\nscreen\ntap PickParty button\nwait 1\ntype Tanker\ntap Login buttonB\nwait 2\ntap DailyBonus button\nwait 1\n" + HostRun.CloseSale + "screen", folder);
            string[] screens = screen.Split("== PickServer", System.StringSplitOptions.None);

            // Shown twice: a tap on the row of a server without ping is ignored.
            Assert.Equal(3, screens.Length);
            Assert.Contains("Text: Local", screens[1]);
            Assert.Contains("== Loader (WndLoader)", screen);
            Assert.Contains("Value: 100%", screen);
            Assert.Contains("== PickParty (WndPickParty)", screen);
            string hangar = screen.Substring(screen.LastIndexOf("== PickParty"));
            Assert.Contains("== PanelBot (WndPanelBot)", hangar);
            Assert.Contains("== PanelTop (WndPanelTop)", hangar);
            Assert.Contains("== Tutorial (WndTutorial)", hangar);
            Assert.DoesNotContain("at RENRELOR.WndTutorial", HostRun.Log);
            Assert.Contains("== Equipment (WndEquipment)", hangar);
            Assert.Contains("== Hangar (WndHangar)", hangar);
            Assert.Contains("Text: Tanker", hangar);
            Assert.Contains("\"ServerId\": 0", HostRun.Prefs(folder));
            Assert.Contains("\"Profile_Bloc\": 0", HostRun.Prefs(folder));

            screen = HostRun.Run("wait 2\nscreen\ntap Loader\nwait 2\nscreen", folder);
            Assert.DoesNotContain("PickServer", screen);
            Assert.StartsWith("== Loader (WndLoader)", screen);
            Assert.Contains("== Hangar (WndHangar)", screen);
            Assert.Contains("Text: Tanker", screen);
        }

        [Fact]
        public void ShortNicknameKeepsSendDisabledAndSkippingKeepsTheGuestName()
        {
            string folder = HostRun.NewDataFolder();
            string screen = HostRun.Run(ToLogin + "type Bob\ntap Login buttonB\nwait 1\nscreen\n" +
                "tap Login buttonT\nwait 2\ntap DailyBonus button\nwait 1\nscreen", folder);

            int hangar = screen.IndexOf("== Hangar (WndHangar)");
            Assert.Contains("[buttonB#100 disabled]", screen.Substring(0, hangar));
            Assert.True(hangar > 0);
            Assert.DoesNotContain("Text: Bob", screen);
            Assert.Contains("\"Profile_NickChosen\": 1", HostRun.Prefs(folder));
        }

        [Fact]
        public void MailModeBlocksSendingWithoutAddressAndSendsPasswordRecovery()
        {
            string screen = HostRun.Run(ToLogin + "tap Login btnSocial4\nwait 1\nscreen\n" +
                "tap Login mailInput1\ntype tanker@mail.test\ntap Login buttonT\nwait 1\nscreen");

            Assert.Contains("Title: Enter your e-mail", screen);
            Assert.Contains("[buttonB#100 disabled]", screen);
            Assert.Contains("== MessageBox (WndMessageBox)", screen);
            Assert.Contains("Message: A new password was sent to your e-mail", screen);
        }

        [Fact]
        public void HangarBackAsksBeforeQuitting()
        {
            string screen = HostRun.Run(ToLogin + "type Tanker\ntap Login buttonB\nwait 2\ntap DailyBonus button\nwait 1\n" +
                "tap PanelTop btnBack\nwait 1\nscreen\ntap MessageBox buttonCancel\nwait 1\nscreen\n" +
                "tap PanelTop btnBack\nwait 1\ntap MessageBox buttonAccept\nwait 1\nscreen");

            Assert.Contains("Message: Quit the game?", screen);
            string cancelled = screen.Substring(screen.IndexOf("Quit the game?"));
            cancelled = cancelled.Substring(cancelled.IndexOf("== "));
            Assert.DoesNotContain("== MessageBox", cancelled);
            Assert.Contains("== Hangar (WndHangar)", cancelled);
            Assert.EndsWith("(the game has quit)\n", screen);
        }

        [Fact]
        public void SocialSignInIsRefusedAndLoginBackQuits()
        {
            string folder = HostRun.NewDataFolder();
            string screen = HostRun.Run(ToLogin + "tap Login btnSocial1\nwait 2\nscreen\n" +
                "tap Login buttonBack\nwait 1\nscreen\ntap MessageBox buttonAccept\nwait 1", folder);

            Assert.Contains("Platform Login Facebook", HostRun.Log);
            Assert.StartsWith("== Login (WndLogin)", screen);
            Assert.Contains("Message: Quit the game?", screen);
            Assert.EndsWith("(the game has quit)\n", screen);
            Assert.DoesNotContain("Profile_NickChosen", HostRun.Prefs(folder));
        }

        [Fact]
        public void NewPlayerPicksTheSecondSideAndTheThirdCannotBeConfirmed()
        {
            string folder = HostRun.NewDataFolder();
            string screen = HostRun.Run("wait 1\nkey Return\nwait 2\nkey Escape\nwait 1\n" +
                "tap PickParty party2\nwait 1\nscreen\ntap PickParty party1\nwait 1\nscreen\ntap PickParty button\nwait 1", folder);

            string[] screens = screen.Split("== PickParty", System.StringSplitOptions.None);
            Assert.Contains("[button disabled]", screens[1]);
            Assert.Contains("Text: China: coming soon.", screens[1]);
            Assert.Contains("[button]", screens[2]);
            Assert.Contains("\"Profile_Bloc\": 1", HostRun.Prefs(folder));
            Assert.DoesNotContain("Exception", HostRun.Log);
        }
    }
}
