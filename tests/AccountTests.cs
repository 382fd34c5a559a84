using System;
using System.IO;
using Xunit;

namespace Program.Tests
{
    // Run through the program: the e-mail account (register, log in, the address and password
    // checks of the send button) and the social sign-in, which the stand-in refuses.
    public class AccountTests
    {
        // First start up to the login window (server by Enter, any key on the loader, the first side).
        private const string ToLogin = "wait 1\nkey Return\nwait 2\nkey Escape\nwait 1\ntap PickParty button\nwait 1\n";


        // A returning player who has a side and a name and has seen the tutorial and today's bonus.
        private static string Player()
        {
            string folder = HostRun.NewDataFolder();
            long today = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400;
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"),
                "{\"ints\":{\"ServerId\":0,\"Profile_Bloc\":0,\"Profile_NickChosen\":1,\"Profile_HangarTutorialCompleted\":1,"
                + "\"Profile_DailyDate\":" + today + "},\"floats\":{},\"strings\":{\"URL\":\"http://127.0.0.1:8080\"}}");
            return folder;
        }

        private static string Window(string screen, string name, int nth)
        {
            string[] parts = screen.Split("== " + name + " ", StringSplitOptions.None);
            string part = parts[nth];
            int next = part.IndexOf("\n== ", StringComparison.Ordinal);
            return next < 0 ? part : part.Substring(0, next);
        }

        [Fact]
        public void MailRegisterOnTheLoginScreenSendsTheConfirmationAndKeepsTheAddress()
        {
            string folder = HostRun.NewDataFolder();
            string screen = HostRun.Run(ToLogin + "tap Login btnSocial4\nwait 1\n" +
                "tap Login mailInput1\ntype tanker@mail.test\ntap Login mailInput2\ntype secret1\ntap Login buttonB\nwait 1\nscreen", folder);

            Assert.Contains("Message: A confirmation was sent to your e-mail", screen);
            Assert.Contains("\"Profile_Email\": \"tanker@mail.test\"", HostRun.Prefs(folder));
            Assert.Contains("\"Profile_EmailConfirmed\": 0", HostRun.Prefs(folder));
            Assert.DoesNotContain("Exception", HostRun.Log);
        }

        // Social screen → Mail row → the mail window's login tab: the account is signed in, the factory keeps the mail
        // platform and the player is led back to the hangar.
        [Fact]
        public void MailLoginFromTheSocialScreenLinksTheAccountAndReturnsToTheHangar()
        {
            string folder = Player();
            string screen = HostRun.Run("wait 2\ntap Loader\nwait 2\n" + HostRun.CloseSale + "tap Hangar btnFacebook\nwait 1\ntap Social button#4\nwait 1\n" +
                "tap Mail tabLogin\ntap Mail mailInput1\ntype tanker@mail.test\ntap Mail mailInput2\ntype secret1\nscreen\n" +
                "tap Mail buttonB\nwait 1\nscreen", folder);

            Assert.Contains("[tabLogin selected]", Window(screen, "Mail", 1));
            Assert.Contains("[tabRegister#1]", Window(screen, "Mail", 1));
            Assert.Contains("TF: PlatformUserLoginned: Mail", HostRun.Log);
            string after = screen.Substring(screen.LastIndexOf("== PanelBot", StringComparison.Ordinal));
            Assert.DoesNotContain("== Mail", after);
            Assert.DoesNotContain("== Social", after);
            Assert.Contains("== Hangar (WndHangar)", after);
            Assert.Contains("\"Profile_EmailConfirmed\": 1", HostRun.Prefs(folder));
            Assert.DoesNotContain("Exception", HostRun.Log);
        }

        // The platform of the network signs in through the stand-in, which refuses: the failure is logged as the
        // Android platform logs it, and the player stays on the login screen without a name or an account.
        [Fact]
        public void SocialSignInRefusedIsReportedAndTheLoginScreenStays()
        {
            string folder = HostRun.NewDataFolder();
            string screen = HostRun.Run(ToLogin + "tap Login btnSocial2\nwait 1\ntap Login btnSocial3\nwait 1\nscreen", folder);

            Assert.Contains("TF: Vkontakte login FAILED !!!", HostRun.Log);
            Assert.Contains("TF: Odnoklassniki login FAILED !!!", HostRun.Log);
            Assert.DoesNotContain("PlatformUserLoginned", HostRun.Log);
            Assert.StartsWith("== Login (WndLogin)", screen);
            Assert.DoesNotContain("Profile_NickChosen", HostRun.Prefs(folder));
            Assert.DoesNotContain("Profile_Email", HostRun.Prefs(folder));
        }

        // Send is enabled only for an address with "@" of at least 4 characters and a password of at least 4; the mail
        // window starts with it disabled. Each screen follows one more typed value.
        [Fact]
        public void SendNeedsAnAddressWithAtOfFourCharactersAndAPasswordOfFour()
        {
            string screen = HostRun.Run("wait 2\ntap Loader\nwait 2\ntap Hangar btnFacebook\nwait 1\ntap Social button#4\nwait 1\nscreen\n" +
                "tap Mail mailInput2\ntype abcd\ntap Mail mailInput1\ntype tanker.mail.test\nscreen\n" +
                "tap Mail mailInput1\ntype a@b\nscreen\ntap Mail mailInput1\ntype a@bc\nscreen\n" +
                "tap Mail mailInput2\ntype abc\nscreen\ntap Mail mailInput2\ntype abcd\nscreen", Player());

            Assert.Contains("[buttonB#100 disabled]", Window(screen, "Mail", 1));
            Assert.Contains("[buttonB#100 disabled]", Window(screen, "Mail", 2));
            Assert.Contains("[buttonB#100 disabled]", Window(screen, "Mail", 3));
            Assert.Contains("[buttonB#100]", Window(screen, "Mail", 4));
            Assert.Contains("[buttonB#100 disabled]", Window(screen, "Mail", 5));
            Assert.Contains("[buttonB#100]", Window(screen, "Mail", 6));
        }

        // A row of the Social screen tries the sign-in, which the stand-in refuses.
        [Fact]
        public void SocialRowTriesTheSignInAndTheRefusalIsLogged()
        {
            HostRun.Run("wait 2\ntap Loader\nwait 2\ntap Hangar btnFacebook\nwait 1\ntap Social button#1\nwait 1", Player());

            Assert.Contains("TF: Reaction Button Click FBLogin", HostRun.Log);
            Assert.Contains("TF: Facebook login FAILED !!!", HostRun.Log);
        }
    }
}
