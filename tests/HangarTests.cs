using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests
{
    // Hangar jobs run through the program: a returning player (side and nickname chosen, today's
    // bonus taken, tutorial done) starts the game, presses a key on the loader and acts in the hangar.
    public class HangarTests
    {
        private const string TwoTanks = "{\"vehicleId\":1,\"status\":\"Bought\"},{\"vehicleId\":6,\"status\":\"Bought\"}";

        // Saved state of a returning player; extraPrefs are more "name":int pairs, vehicles the saved vehicle states.
        private static string Player(string extraPrefs = "", string vehicles = null)
        {
            string folder = HostRun.NewDataFolder();
            long today = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400;
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"),
                "{\"ints\":{\"ServerId\":0,\"Profile_Bloc\":0,\"Profile_NickChosen\":1,\"Profile_HangarTutorialCompleted\":1,"
                + "\"Profile_DailyDate\":" + today + extraPrefs + "},\"floats\":{},\"strings\":{\"URL\":\"http://127.0.0.1:8080\"}}");
            if (vehicles != null)
            {
                File.WriteAllText(Path.Combine(folder, "ProfileInfo.json"),
                    "{\"playerId\":100001,\"playerName\":\"Tanker\",\"vehicleUpgrades\":[" + vehicles + "]}");
            }
            return folder;
        }

        private static string InHangar(string input, string folder)
        {
            return HostRun.Run("wait 3\ntap Loader\nwait 2\n" + input, folder);
        }

        // The part of the printed screen that shows one window.
        private static string Window(string screen, string name)
        {
            int start = screen.LastIndexOf("== " + name + " ", StringComparison.Ordinal);
            Assert.True(start >= 0, name + " not shown:\n" + screen + HostRun.Log);
            int end = screen.IndexOf("\n== ", start + 1, StringComparison.Ordinal);
            return end < 0 ? screen.Substring(start) : screen.Substring(start, end - start);
        }

        [Fact]
        public void SelectingAnotherOwnedTankMakesItTheHangarsVehicle()
        {
            string screen = InHangar("screen\ntap PanelBot Bottom#1\nwait 1\nscreen", Player("", TwoTanks));
            string[] parts = screen.Split("== PanelBot ");
            Assert.Contains("Vehicle: M4 Sherman", parts[1]);
            Assert.Contains("Vehicle: T-34", Window(screen, "PanelTop"));
            Assert.Contains("[Model] CurrentUnit set to 1 T-34", HostRun.Log);
        }

        [Fact]
        public void TopPanelShowsBalanceExperienceNicknameAndPremiumTime()
        {
            long vipEnd = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 2 * 86400 + 3600;
            string screen = InHangar("screen", Player(",\"Profile_Silver\":1234,\"Profile_Gold\":56,\"Profile_Expa\":78,\"Profile_VipEnd\":" + vipEnd,
                "{\"vehicleId\":1,\"status\":\"Bought\"}"));
            string top = Window(screen, "PanelTop");
            Assert.Contains("Text: Tanker", top);
            Assert.Contains("VIPTime: 2d", top);
            Assert.Contains("Value: 78\n  Value: 1234\n  Value: 56", top);
        }

        // The second slot of the camouflage group is the decal slot: the shop opens on decals with the Star decal (1 000 silver).
        private const string BuyStarDecal = "tap Equipment Equipment#2\nwait 2\ntap Shop buttonBuy\nwait 2\nscreen";

        [Fact]
        public void BuyingADecalChargesItsPriceAndPutsItOnTheTank()
        {
            string folder = Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            string screen = InHangar(BuyStarDecal, folder);
            Assert.Contains("ButtonCaption: Installed", Window(screen, "Shop"));
            Assert.Contains("\"Profile_Silver\": 4000", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
            string profile = File.ReadAllText(Path.Combine(folder, "ProfileInfo.json"));
            Assert.Contains("\"ownedDecals\":[{\"id\":501", profile);
            Assert.Contains("\"decalId\":501", profile);

            screen = InHangar("tap Equipment Equipment#2\nwait 2\nscreen", folder);
            Assert.Contains("ButtonCaption: Installed", Window(screen, "Shop"));
        }

        [Fact]
        public void BuyingWithTooLittleMoneyShowsTheShortfallAndChargesNothing()
        {
            string folder = Player(",\"Profile_Silver\":400", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            string screen = InHangar(BuyStarDecal, folder);
            string box = Window(screen, "MessageBox");
            Assert.Contains("Title: Not enough money", box);
            Assert.Contains("PriceValue_1: 600", box);
            Assert.Contains("ButtonCaption: Buy", Window(screen, "Shop"));
            Assert.Contains("\"Profile_Silver\": 400", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
            Assert.DoesNotContain("\"id\":501", File.ReadAllText(Path.Combine(folder, "ProfileInfo.json")));
        }

        // Three slots come free and two more are sold (100 and 200 gold); with one bought the last tile sells
        // the second, and once both are bought that tile is an empty slot that leads to the tanks tree.
        [Fact]
        public void HangarSlotsAreSoldUpToTheMaximum()
        {
            string folder = Player(",\"Profile_Gold\":500,\"Profile_HangarSlots\":1", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            string screen = InHangar("tap PanelBot Bottom#4\nwait 2\nscreen\ntap PanelBot Bottom#4\nwait 2\nscreen", folder);
            string prefs = File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json"));
            Assert.Contains("\"Profile_Gold\": 300", prefs);
            Assert.Contains("\"Profile_HangarSlots\": 2", prefs);
            Assert.Contains("Value: 300", screen.Split("== TanksTree ")[0]);
        }

        // The upgrades button of the tanks panel shows a module's delivery progress, then the "!" badge once delivered.
        [Fact]
        public void DeliveredModuleRaisesTheUpgradesBadge()
        {
            string screen = InHangar("tap PanelBot btnUpgrades\nwait 2\ntap Module button\nwait 1\ntap PanelTop btnBack\nwait 2\nscreen\nwait 70\nscreen",
                Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}"));
            string[] panels = screen.Split("== PanelBot ");
            Assert.Contains("[notificator]", panels[1].Split("\n== ")[0]);
            Assert.Contains("Percent: 5%", panels[1].Split("\n== ")[0]);
            string panel = Window(screen, "PanelBot");
            Assert.Contains("[notificator]", panel);
            Assert.Contains("Value: !", panel);
        }

        // KV-1 is researched for 2 000 experience, bought for 30 000 silver and sold back for 15 000.
        [Fact]
        public void TankIsResearchedBoughtAndSoldFromTheTree()
        {
            string folder = Player(",\"Profile_Expa\":2500,\"Profile_Silver\":40000",
                "{\"vehicleId\":1,\"status\":\"Bought\"},{\"vehicleId\":2,\"status\":\"Unlocked\"}");
            string screen = InHangar("tap PanelBot btnTree\nwait 2\ntap TanksTree KV-1\nwait 1\nscreen\ntap TanksTree button\nwait 2\n"
                + "tap TanksTree button\nwait 2\nscreen\ntap TanksTree button\nwait 2\nscreen", folder);
            string[] trees = screen.Split("== TanksTree ");
            Assert.Contains("Text: Research", trees[1]);
            Assert.Contains("Value: Sell", trees[2]);
            Assert.Contains("Text: Buy", trees[3]);
            string prefs = File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json"));
            Assert.Contains("\"Profile_Expa\": 500", prefs);
            Assert.Contains("\"Profile_Silver\": 25000", prefs);
            Assert.Contains("\"vehicleId\":2,\"status\":\"Examined\"", File.ReadAllText(Path.Combine(folder, "ProfileInfo.json")));
        }

        [Fact]
        public void TreeListsANationsTanksAndPreviewsOne()
        {
            string screen = InHangar("tap PanelBot btnTree\nwait 2\nscreen\ntap TanksTree Tab#1\nwait 1\ntap TanksTree eye\nwait 2\nscreen",
                Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}"));
            string[] trees = screen.Split("== TanksTree ");
            Assert.Contains("Name: T-34", trees[1]);
            Assert.Contains("Name: KV-1", trees[1]);
            Assert.DoesNotContain("Name: M4 Sherman", trees[1]);
            Assert.Contains("Name: M4 Sherman", trees[2]);
            Assert.DoesNotContain("Name: T-34", trees[2]);
            Assert.Contains("Title: M4 Sherman", trees[2]);
            Assert.Contains("[tanksCont disabled]", trees[2]);
            Assert.Contains("'Sherman(Clone)' try on camouflage", HostRun.Log);
        }

        // Russia's tanks are of levels I and II, NATO's one tank (the M4 Sherman) of level II: a tab picked while the
        // first tab's tanks are still being added shows only its own level.
        [Fact]
        public void TreeTabShowsOnlyItsOwnLevels()
        {
            string screen = InHangar("tap PanelBot btnTree\ntap TanksTree Tab#1\nwait 2\nscreen",
                Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}"));
            string tree = Window(screen, "TanksTree");
            Assert.Contains("rankPrefab(Clone): II\n", tree);
            Assert.DoesNotContain("rankPrefab(Clone): I\n", tree);
            Assert.DoesNotContain("InvalidOperationException", HostRun.Log);
        }

        // The tree's tiles show each tank's price: KV-1 is researched for 2 000 experience.
        [Fact]
        public void TreeTileShowsTheTanksPrice()
        {
            string screen = InHangar("tap PanelBot btnTree\nwait 2\nscreen", Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}"));
            Assert.Contains("Name: KV-1\n  Level: 2\n  PriceValue: 2 000\n", Window(screen, "TanksTree"));
        }

        // The first consumables slot offers the repair kit (300 silver, sold back for 150). The tank's consumables are
        // saved when the shop closes and read back at the next start.
        [Fact]
        public void ConsumableIsKeptForTheNextStartAndSoldBack()
        {
            string folder = Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            InHangar("tap Equipment Equipment#3\nwait 2\ntap Shop buttonBuy\nwait 2\ntap PanelTop btnBack\nwait 2", folder);
            Assert.Contains("\"id\":201", File.ReadAllText(Path.Combine(folder, "JSONData", "1.txt")));

            string screen = InHangar("tap Equipment Equipment#3\nwait 2\nscreen\ntap Shop buttonBuy\nwait 2\nscreen", folder);
            string[] shops = screen.Split("== Shop ");
            Assert.Contains("Title: Repair kit", shops[1]);
            Assert.Contains("ButtonCaption: Sell", shops[1]);
            Assert.Contains("ButtonCaption: Buy", shops[2]);
            Assert.Contains("\"Profile_Silver\": 4850", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
        }

        // The switch is kept for the tank and read back at the next start.
        [Fact]
        public void AutoRefillOfConsumablesIsSwitchedOff()
        {
            string folder = Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            string screen = InHangar("tap Equipment Equipment#3\nwait 2\nscreen\ntap Shop toggle\nwait 1\nscreen", folder);
            string[] shops = screen.Split("== Shop ");
            Assert.Contains("[toggle selected]\n  ", shops[1]);
            Assert.Contains("[toggle]\n  ", shops[2]);
            Assert.Contains("Text: Auto-replenish", shops[2]);

            screen = InHangar("tap Equipment Equipment#3\nwait 2\nscreen", folder);
            Assert.Contains("[toggle]\n  ", Window(screen, "Shop"));
        }

        // The ammunition slots open the Ammunition window: three armour-piercing shells (10 silver each) are chosen
        // with the plus button and bought, then one is sold back for 5; the tank keeps two.
        [Fact]
        public void ShellsAreBoughtAndSoldByTheNumberChosen()
        {
            string folder = Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            string screen = InHangar("tap Equipment Equipment#6\nwait 2\ntap Ammunition plus1\ntap Ammunition plus1\ntap Ammunition plus1\nscreen\n"
                + "tap Ammunition button1\nwait 2\ntap Ammunition minus1\nscreen\ntap Ammunition button1\nwait 2\ntap PanelTop btnBack\nwait 2", folder);
            string[] windows = screen.Split("== Ammunition ");
            Assert.Contains("value1: 3", windows[1]);
            Assert.Contains("Value: 30\n  Text: Buy", windows[1]);
            Assert.Contains("value1: 2", windows[2]);
            Assert.Contains("Value: 5\n  Text: Sell", windows[2]);
            Assert.Contains("\"Profile_Silver\": 4975", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
            Assert.Contains("\"id\":101,\"name\":\"Armour-piercing shell\",\"slotType\":1,\"slotID\":8,\"amount\":{\"min\":0,\"current\":2",
                File.ReadAllText(Path.Combine(folder, "JSONData", "1.txt")));
        }

        // The tank's two saved armour-piercing shells are both sold: the tank's saved consumables no longer hold them.
        [Fact]
        public void SellingAllShellsEmptiesTheTanksSavedConsumables()
        {
            string folder = Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            Directory.CreateDirectory(Path.Combine(folder, "JSONData"));
            File.WriteAllText(Path.Combine(folder, "JSONData", "1.txt"), "{\"0\":{\"id\":101,\"name\":\"\",\"slotType\":1,\"slotID\":8,"
                + "\"amount\":{\"min\":0,\"current\":2,\"max\":-1},\"amountBase\":{\"min\":0,\"current\":2,\"max\":-1}}}");
            InHangar("tap Equipment Equipment#6\nwait 2\ntap Ammunition minus1\ntap Ammunition minus1\ntap Ammunition button1\nwait 2\n"
                + "tap PanelTop btnBack\nwait 2", folder);
            Assert.DoesNotContain("\"id\":101", File.ReadAllText(Path.Combine(folder, "JSONData", "1.txt")));
        }

        // The first camouflage slot opens the shop on camouflages; the tanks panel lists them and the chosen one is
        // put on the tank to try before it is bought.
        [Fact]
        public void CamouflageIsTriedOnInTheShop()
        {
            string screen = InHangar("tap Equipment Equipment#1\nwait 2\ntap PanelBot Bottom\nwait 1\nscreen",
                Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}"));
            Assert.Contains("PriceValue: 2 000", Window(screen, "PanelBot"));
            string shop = Window(screen, "Shop");
            Assert.Contains("Title: Forest camouflage", shop);
            Assert.Contains("ButtonCaption: Buy", shop);
            Assert.Contains("[Model] T34(Clone) camouflage 401 Grass", HostRun.Log);
        }

        // The code has no crew screen to open: the crew link tells what the crew is for.
        [Fact]
        public void CrewLinkShowsTheCrewNotice()
        {
            string screen = InHangar("tap Hangar crewLink\nwait 2\nscreen", Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}"));
            string box = Window(screen, "MessageBox");
            Assert.Contains("Title: Crew", box);
            Assert.Contains("Message: Train the crew to improve the tank.", box);
        }

        // The bank's premium tab sells 7 days of premium for 30 gold (Resources/GameData/gameData.json).
        private const string BuyPremium = "tap PanelTop user\nwait 2\nscreen\ntap Donation button\nwait 5\nscreen";

        [Fact]
        public void PremiumIsBoughtInTheBankForGold()
        {
            string folder = Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            long before = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            string screen = InHangar(BuyPremium, folder);
            string bank = Window(screen, "Donation");
            Assert.Contains("Value: 30\n  Title: 7 days", bank);
            string prefs = File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json"));
            Assert.Contains("\"Profile_Gold\": 20", prefs);
            int at = prefs.IndexOf("\"Profile_VipEnd\": ", StringComparison.Ordinal);
            Assert.True(at > 0, prefs);
            long vipEnd = long.Parse(prefs.Substring(at + 18).Split(',', '\n')[0]);
            Assert.InRange(vipEnd, before + 604800 - 5, before + 604800 + 60);
        }

        [Fact]
        public void BankRefusesAPurchaseTheBalanceCannotCover()
        {
            string folder = Player(",\"Profile_Gold\":25", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            string screen = InHangar(BuyPremium, folder);
            string box = Window(screen, "MessageBox");
            Assert.Contains("Title: Not enough money", box);
            Assert.Contains("PriceValue_1: 5", box);
            string prefs = File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json"));
            Assert.Contains("\"Profile_Gold\": 25", prefs);
            Assert.DoesNotContain("Profile_VipEnd", prefs);
        }

        // The M4 Sherman (500 gold) is offered at 20% off (Resources/GameData/gameData.json): the bank's first tab lists
        // it for 400; once bought it leaves the list.
        [Fact]
        public void DiscountedTankIsBoughtInTheBankAtItsSalePrice()
        {
            string folder = Player(",\"Profile_Gold\":450", "{\"vehicleId\":1,\"status\":\"Bought\"},{\"vehicleId\":6,\"status\":\"Examined\"}");
            string screen = InHangar("tap PanelTop btnDonate\nwait 2\nscreen\ntap Donation button\nwait 2\nscreen", folder);
            string[] banks = screen.Split("== Donation ");
            Assert.Contains("Value: 400\n  DiscountValue: 500\n  DiscountText: Sale\n  Title: M4 Sherman", banks[1]);
            Assert.DoesNotContain("M4 Sherman", banks[2]);
            Assert.Contains("\"Profile_Gold\": 50", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
            Assert.Contains("\"vehicleId\":6,\"status\":\"Bought\"", File.ReadAllText(Path.Combine(folder, "ProfileInfo.json")));
        }

        // The bank opens on the gold tab, whose pack is sold for real money at the store's price (the product list's
        // 0.99 USD): the purchase goes to the store, which answers unpaid; the screen is unlocked again and nothing is
        // credited. The premium tab is a tap away.
        [Fact]
        public void GoldBoughtForMoneyIsRefusedByTheStore()
        {
            string folder = Player(",\"Profile_Gold\":50", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            string screen = InHangar("tap PanelTop gold\nwait 2\ntap Donation button\nwait 2\nscreen\ntap Donation Tab#4\nwait 1\nscreen", folder);
            string[] banks = screen.Split("== Donation ");
            Assert.Contains("Value: 0.99 USD\n  Title: 100", banks[1]);
            Assert.DoesNotContain("== Locker ", banks[0] + banks[1]);
            Assert.Contains("Title: 7 days", banks[2]);
            Assert.Contains("OnPurchaseFailed: FAIL. Product: 'telrono.tankforce.gold_package_0', PurchaseFailureReason: PurchasingUnavailable", HostRun.Log);
            Assert.Contains("\"Profile_Gold\": 50", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
        }

        // The first cannon upgrade costs 1 000 silver and is delivered in a minute; a speed-up costs 10 gold.
        [Fact]
        public void ModuleUpgradeIsDeliveredAndCanBeSpedUp()
        {
            string folder = Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            string screen = InHangar("tap PanelBot btnUpgrades\nwait 2\ntap Module button\nwait 2\nscreen", folder);
            string module = Window(screen, "Module");
            Assert.Contains("Text: Delivery", module);
            Assert.Contains("Value: Speed up 10", module);
            Assert.Contains("\"awaitedModule\":\"Cannon\"", File.ReadAllText(Path.Combine(folder, "ProfileInfo.json")));

            screen = HostRun.Run("wait 3\ntap Loader\nwait 2\ntap PanelBot btnUpgrades\nwait 2\ntap Module button\nwait 2\nscreen", folder);
            string prefs = File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json"));
            Assert.Contains("\"Profile_Silver\": 4000", prefs);
            Assert.Contains("\"Profile_Gold\": 40", prefs);
            string profile = File.ReadAllText(Path.Combine(folder, "ProfileInfo.json"));
            Assert.Contains("\"awaitedModule\":\"None\"", profile);
            Assert.Contains("\"Cannon\":1", profile);
        }

        [Fact]
        public void DeliveredModuleRaisesItsLevelAndPrice()
        {
            string folder = Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            string screen = InHangar("tap PanelBot btnUpgrades\nwait 2\ntap Module button\nwait 70\nscreen", folder);
            Assert.Contains("Value: 3 000", Window(screen, "Module"));
            Assert.Contains("\"Cannon\":1", File.ReadAllText(Path.Combine(folder, "ProfileInfo.json")));
        }

        // The tree shows the Sherman's offer (20% off 500 gold) as the price it charges.
        [Fact]
        public void TreeShowsTheDiscountedPriceItCharges()
        {
            string folder = Player(",\"Profile_Gold\":450", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            string screen = InHangar("tap PanelBot btnTree\nwait 2\ntap TanksTree Tab#1\nwait 1\ntap TanksTree M4 Sherman\nwait 1\nscreen\n"
                + "tap TanksTree button\nwait 2", folder);
            Assert.Contains("Time: 500\n  Value: 400\n  Text: Buy", Window(screen, "TanksTree"));
            Assert.Contains("\"Profile_Gold\": 50", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
        }

        // The silver counter opens the bank's silver tab: its pack of 10 000 silver costs 10 gold; with 5 gold left
        // the next one is refused.
        [Fact]
        public void SilverPackIsBoughtForGoldUntilTheGoldRunsShort()
        {
            string folder = Player(",\"Profile_Gold\":15", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            string screen = InHangar("tap PanelTop silver\nwait 2\nscreen\ntap Donation button\nwait 3", folder);
            Assert.Contains("[Tab#2 selected]", Window(screen, "Donation"));
            Assert.Contains("\"Profile_Silver\": 15000", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));

            screen = InHangar("tap PanelTop silver\nwait 2\ntap Donation button\nwait 2\nscreen", folder);
            Assert.Contains("Title: Not enough money", Window(screen, "MessageBox"));
            string prefs = File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json"));
            Assert.Contains("\"Profile_Gold\": 5", prefs);
            Assert.Contains("\"Profile_Silver\": 15000", prefs);
        }

        // A module upgrade (1 000 silver) with 500 silver: "Not enough money" → OK opens the bank on its silver tab.
        [Fact]
        public void NotEnoughSilverLeadsToTheBanksSilverTab()
        {
            string screen = InHangar("tap PanelBot btnUpgrades\nwait 2\ntap Module button\nwait 1\ntap MessageBox buttonAccept\nwait 2\nscreen",
                Player(",\"Profile_Silver\":500", "{\"vehicleId\":1,\"status\":\"Bought\"}"));
            Assert.Contains("[Tab#2 selected]", Window(screen, "Donation"));
            Assert.Contains("Text: Silver", Window(screen, "Donation"));
        }

        // The hangar's Offers button opens the bank on its offers tab (the kit in Resources/GameData/gameData.json makes
        // the offers count), which lists the discounted M4 Sherman.
        [Fact]
        public void OffersButtonOpensTheBanksOffersTab()
        {
            string screen = InHangar("tap Hangar btnActions\nwait 2\nscreen", Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}"));
            string bank = Window(screen, "Donation");
            Assert.Contains("[Tab selected]", bank);
            Assert.Contains("Title: M4 Sherman", bank);
            Assert.Contains("Text: Actions", bank);
        }

        // The M4 Sherman's offer ships as a full-screen sale (Resources/GameData/gameData.json): once the hangar has
        // appeared, its window shows and the Offers button counts down to the offer's end; its Buy buys the tank at the
        // sale price (400 of the 500 gold).
        [Fact]
        public void FullScreenSaleShowsCountsDownAndSellsTheTank()
        {
            string folder = Player(",\"Profile_Gold\":1000", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            string[] screens = InHangar("screen\nnext\nwait 2\nscreen\ntap FullScreenSale buttonBuy\nwait 3", folder)
                .Split("unknown command: next");
            Assert.Contains("== FullScreenSale (WndFullScreenSale)", screens[0]);
            int before = Seconds(Window(screens[0], "Hangar")), after = Seconds(Window(screens[1], "Hangar"));
            Assert.InRange(before - after, 1, 3);
            Assert.Contains("{\"vehicleId\":6,\"status\":\"Bought\"", File.ReadAllText(Path.Combine(folder, "ProfileInfo.json")));
            Assert.Contains("\"Profile_Gold\": 600", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
        }

        private static int Seconds(string window)
        {
            Match m = Regex.Match(window, "Time: ([0-9]+):([0-9]{2})");
            return int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value);
        }

        // The T-34 a player starts with is researched (bought), so the KV-1 it leads to is open for research
        // (Resources/GameData/vehiclesDataStorage.json): with 2 000 of its 2 500 experience it is researched.
        [Fact]
        public void KV1IsResearchedByAPlayerWhoOwnsTheT34()
        {
            string folder = Player(",\"Profile_Expa\":2500", "{\"vehicleId\":1,\"status\":\"Bought\"}");
            string screen = InHangar("tap PanelBot btnTree\nwait 2\ntap TanksTree KV-1\nwait 1\nscreen\ntap TanksTree button\nwait 2\nscreen", folder);
            string[] trees = screen.Split("== TanksTree ");
            Assert.Contains("Text: Research", trees[1]);
            Assert.Contains("Text: Buy", trees[2]);
            Assert.Contains("\"Profile_Expa\": 500", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
            Assert.Contains("\"vehicleId\":2,\"status\":\"Examined\"", File.ReadAllText(Path.Combine(folder, "ProfileInfo.json")));
        }

        // The module window, shown beside the upgrades window, takes the upgrades window's first ModuleTypeSelected
        // after its own Init: the cannon's price shows and nothing fails.
        [Fact]
        public void UpgradesOpenOnTheCannonWithNoException()
        {
            string screen = InHangar("tap PanelBot btnUpgrades\nwait 2\nscreen", Player("", "{\"vehicleId\":1,\"status\":\"Bought\"}"));
            string module = Window(screen, "Module");
            Assert.Contains("Value: 1 000", module);
            Assert.Contains("Title: Cannon", module);
            Assert.DoesNotContain("NullReferenceException", HostRun.Log);
        }

        // The selected tank is kept in the profile: the next start opens on the T-34 rather than the first tank.
        [Fact]
        public void SelectedTankIsTheHangarsVehicleAtTheNextStart()
        {
            string folder = Player("", TwoTanks);
            InHangar("tap PanelBot Bottom#1\nwait 1", folder);
            Assert.Contains("\"selectedVehicleId\":1", File.ReadAllText(Path.Combine(folder, "ProfileInfo.json")));
            string screen = InHangar("screen", folder);
            Assert.Contains("Vehicle: T-34", Window(screen, "PanelTop"));
            Assert.Contains("[Model] CurrentUnit set to 1 T-34", HostRun.Log);
        }

        // The UI sounds of the hangar's tank items and the tree's research and buy buttons are in the
        // first scene's sound table, played through the UI mixer's source.
        [Fact]
        public void HangarAndTreeButtonSoundsAreFoundInTheSoundTable()
        {
            InHangar("tap PanelBot btnTree\nwait 2\ntap TanksTree KV-1\nwait 1\ntap TanksTree button\nwait 2\ntap TanksTree button\nwait 2",
                Player(",\"Profile_Expa\":2500,\"Profile_Silver\":40000", "{\"vehicleId\":1,\"status\":\"Bought\"},{\"vehicleId\":2,\"status\":\"Unlocked\"}"));
            Assert.Contains("[Model] CurrentUnit set to 1 T-34", HostRun.Log);
            Assert.DoesNotContain("- not found", HostRun.Log);
        }
    }
}
