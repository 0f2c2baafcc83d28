/*
 * Drives the shop window through the start menu the way a player would, then checks shop state,
 * the drawn text and the settings saved on disk. Buttons are found in the text record of the last
 * drawn frame and clicked. Time advances with Wait and PlayerLoop.Frame. Menu creates a save slot,
 * opens the menu and stores the found GUI_shop in the shared field that every helper and test
 * reads, so Menu or OpenShop has to run first. Purchase tests confirm payments through
 * Iap.MarkPaid, and other tests call the soulpoint and level-cap arithmetic directly with fixed
 * earned amounts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : Game
{
    /// <summary>
    /// Set only by Menu and null before it. Buy, Offers and every assertion on shop therefore need
    /// Menu or OpenShop first.
    /// </summary>
    GUI_shop shop;

    /// <summary>
    /// Gives the raw text of the saved settings file. Tests compare it before and after an action
    /// to prove nothing was written, which is stricter than comparing loaded values.
    /// </summary>
    string SettingsFile => File.ReadAllText(Path.Combine(save, "gameSettings.xml"));

    // the start menu with one character, so the shop button shows
    GUI_shop Menu()
    {
        SaveSlot("Hero", 0);
        OpenMenu();
        shop = InstanceFinder.Find<GUI_shop>();
        return shop;
    }

    /// <summary>
    /// Returns after the slide-in has finished. The first test shows the window starting at
    /// Screen.height and reaching 0 within Wait(1), so isActive is true and the product buttons are
    /// drawn.
    /// </summary>
    GUI_shop OpenShop()
    {
        Menu();
        Press("texBtShop");
        Wait(1);
        return shop;
    }

    // clicks the middle of the button drawn with this content in the last frame
    static void Press(string content)
    {
        // Each drawn button is recorded as a line starting with "button [x,y,w,h]" and followed by
        // its quoted content. Matching the content with quotes around it keeps a longer name that
        // contains it from matching.
        string line = GUI.lastFrame.Find(l => l.StartsWith("button [") && l.Contains("\"" + content + "\""));
        Assert.True(line != null, content + " is not drawn as a button");
        // Substring(8, ...) skips the eight characters of "button [" and stops at the bracket,
        // leaving x, y, width and height. For example, "button [135,945,135,135]" is clicked at
        // (202.5, 1012.5).
        int[] r = Array.ConvertAll(line.Substring(8, line.IndexOf(']') - 8).Split(','), int.Parse);
        Click(r[0] + r[2] / 2f, r[1] + r[3] / 2f);
    }

    static string Offers(GUI_shop shop)
    {
        // Renders the offers as one space-separated string. Ad items show their showAdType, and
        // other items show their pid with a trailing * when purchased, so one assertion checks the
        // whole list and its order.
        return string.Join(" ", shop.shopItem.Select(item => item.type == eProductType.ShowAd ? item.showAdType.ToString() : item.pid + (item.purchased ? "*" : "")));
    }

    void Buy(params string[] products)
    {
        // Sets purchase flags directly in the live settings by enum index, bypassing the store and
        // writing no save. Every name must parse as an eProductID, or Enum.Parse throws.
        foreach (string product in products) shop.gameSettings.pidPurchased[(int)Enum.Parse<eProductID>(product)] = true;
    }

    [Fact]
    public void ShopButtonSlidesUpTitleSoulpointsCapBarRestoreAndOffers()
    {
        Menu();
        Press("texBtShop");
        Assert.True(shop.guiActive);
        // The window starts at full screen height. After one frame it lies strictly between the
        // edges, and it reaches 0 only after Wait(1), so it slides up over time.
        Assert.Equal(Screen.height, shop.heightWindow);
        PlayerLoop.Frame();
        Assert.InRange(shop.heightWindow, 1f, Screen.height - 1f);
        Wait(1);

        Assert.Equal(0f, shop.heightWindow);
        Assert.True(shop.isActive);
        // With 0 soulpoints the bar shows cap 8 and next cap 9, matching the LevelCap theory where
        // 49 soulpoints give 8 and 50 give 9.
        foreach (string text in new[] { "\"Raise Your LevelCap\"", "\"Soulpoints:\"", "\"0\" bold_center", "\"your LevelCap\"", "\"8\" bold_center", "\"next LevelCap\"", "\"9\" bold_center", "\"texBtRestore\" button" })
            Assert.True(Drawn(text), text);
        for (int i = 0; i < 4; i++) Assert.True(Drawn("\"texProductItem" + i + "\" button"));
        // These are exact counts, so an extra or missing product row fails here as well as in the
        // button loop above.
        Assert.Equal(8, GUI.lastFrame.Count(l => l.EndsWith(" \nN/A\" bold_center")));
        Assert.Equal(4, GUI.lastFrame.Count(l => l.EndsWith("\"N/A\" normal_center")));
        Assert.True(Drawn("\"texFreeSP\" button"));
        Assert.True(Drawn("daily gift"));
    }

    [Fact]
    public void DailyGiftCountsUpThenTheNextGiftWaitsAndComesWithTheAd()
    {
        OpenShop();
        Press("texFreeSP");
        Wait(0.5f);
        // The gift passes through showBonus with "+50" drawn, then addBonus, then none, with each
        // state lasting about a second.
        Assert.Equal(eShopState.showBonus, Get<eShopState>(shop, "state"));
        Assert.True(Drawn("\"+50\""));
        Wait(1);
        Assert.Equal(eShopState.addBonus, Get<eShopState>(shop, "state"));
        Wait(1);
        Assert.Equal(eShopState.none, Get<eShopState>(shop, "state"));

        // The 50 soulpoints reach cap 9. The save records the gift amount in vid1, counts the
        // gifts taken in freeSoulpointsIndex and keeps the shown total in spOffset.
        Assert.Equal(50f, shop.shopInfo.soulpoints);
        Assert.Equal(9, shop.shopInfo.levelCap);
        GameSettings saved = FileIO.LoadGameSettings();
        Assert.Equal(new[] { 50 }, saved.spEarned.vid1);
        Assert.Equal(1, saved.freeSoulpointsIndex);
        Assert.Equal(50, saved.spEarned.spOffset);
        // The gift button is replaced by a countdown until the next gift. The second gift later
        // shows 14:5 where the first showed 9:5, so the wait grows with freeSoulpointsIndex.
        Assert.True(Drawn("avaliable\nin 9:5"));
        Assert.False(Drawn("\"texFreeSP\" button"));

        // Index 0 of showAdLastTime holds the last soulpoint gift. Moving it 601 seconds back ends
        // the wait, as in the GiftWaits theory row with index 1.
        shop.gameSettings.showAdLastTime[0] = DateTime.Now.AddSeconds(-601);
        Wait(0.1f);
        Assert.True(Drawn("watch Ad"));
        Press("texFreeSP");
        Wait(2.5f);

        Assert.Equal(100f, shop.shopInfo.soulpoints);
        saved = FileIO.LoadGameSettings();
        Assert.Equal(new[] { 50, 50 }, saved.spEarned.vid1);
        Assert.Equal(2, saved.freeSoulpointsIndex);
        Assert.True(Drawn("avaliable\nin 14:5"));
    }

    [Theory]
    [InlineData(eProductID.vip_android, "texProductItem0", 45, true)]
    [InlineData(eProductID.upgrade_1_atrium_android, "texProductItem1", 25, false)]
    public void BuyingGrantsOnlyThePaymentTheStoreReports(eProductID product, string button, int cap, bool vip)
    {
        OpenShop();
        string before = SettingsFile;
        List<string> log = new List<string>();
        // Collects every Unity log message, because the purchase request is expected to log the
        // product id.
        Application.logMessageReceived += (text, stack, type) => log.Add(text);
        Press(button);
        Wait(1);

        Assert.Contains(log, line => line.Contains(product.ToString()));
        // Until the store reports payment, the settings file is unchanged, the cap stays 8 and no
        // message opens.
        Assert.Equal(before, SettingsFile);
        Assert.Equal(8, shop.shopInfo.levelCap);
        Assert.False(shop.showMessageWindow);

        // MarkPaid stands for the store confirming payment. One frame later the thank-you message,
        // the new cap (45 for vip_android, 25 for the atrium upgrade), the vip flag and the
        // soulpoints all follow.
        InstanceFinder.Find<Iap>().MarkPaid(product.ToString());
        PlayerLoop.Frame();

        Assert.True(Drawn("\"Thank you for purchase !\""));
        Assert.True(Drawn(vip ? "Now you are VIP-Member" : "Your LevelCap increased to " + cap));
        Assert.Equal(cap, shop.shopInfo.levelCap);
        Assert.Equal(vip, shop.shopInfo.vip);
        // Soulpoints are reset to those of the new cap, and the saved spOffset drops to 0.
        Assert.Equal(shop.GetSoulpointsFromLevelCap(cap), shop.shopInfo.soulpoints);
        GameSettings saved = FileIO.LoadGameSettings();
        Assert.True(saved.pidPurchased[(int)product]);
        Assert.Equal(0, saved.spEarned.spOffset);
    }

    [Fact]
    public void RestoreWaitsThenTakesOverWhatTheStoreReportsOwned()
    {
        OpenShop();
        string before = SettingsFile;
        Press("texBtRestore");
        // The wait panel appears at once and is gone after 1.5 seconds. With nothing owned, the
        // restore writes nothing and opens no message.
        Assert.True(shop.waitPanel);
        Assert.True(Drawn("\"Wait for connection\""));
        Wait(1.5f);
        Assert.False(shop.waitPanel);
        Assert.False(shop.showMessageWindow);
        Assert.Equal(before, SettingsFile);

        // With false, the store reports the product as owned but the settings stay untouched, as
        // BillingGrantsNothing shows. Only the following restore copies it over.
        InstanceFinder.Find<Iap>().MarkPaid(eProductID.upgrade_1_atrium_android.ToString(), false);
        Press("texBtRestore");
        Wait(1.5f);

        Assert.True(Drawn("\"Restore successful!\""));
        Assert.True(Drawn(eProductID.upgrade_1_atrium_android + "\n"));
        Assert.Equal(25, shop.shopInfo.levelCap);
        Assert.True(FileIO.LoadGameSettings().pidPurchased[(int)eProductID.upgrade_1_atrium_android]);
        // After the restore the offers are rebuilt the same way as the Offers theory row for that
        // purchase: the vip offer moves to vip_25 and the atrium upgrade is starred.
        Assert.Equal("vip_25_android upgrade_1_atrium_android* upgrade_1_purgatory_android upgrade_2_inferno_android freeSoulpoints", Offers(shop));
    }

    [Fact]
    public void ContinueClosesTheMessageAndCloseShopHandsBackToTheMenuWithTheNewCap()
    {
        OpenShop();
        Press("texFreeSP");
        Wait(2.5f);
        shop.InitShowMessage("Notice", "read me");
        PlayerLoop.Frame();
        Assert.True(Drawn("\"Notice\""));
        // While the message window is open the Close button is not drawn, so Continue has to be
        // pressed first.
        Assert.False(Drawn("\"texBtClose\""));

        Press("texBtContinue");
        Assert.False(shop.showMessageWindow);
        PlayerLoop.Frame();
        Press("texBtClose");
        // Close clears isActive at once. The window then slides down over about a second before
        // guiActive goes false and the menu shows the cap of 9 and 50 soulpoints from the gift.
        Assert.False(shop.isActive);
        PlayerLoop.Frame();
        Assert.InRange(shop.heightWindow, 1f, Screen.height - 1f);
        Wait(1);

        Assert.False(shop.guiActive);
        Assert.False(Drawn("\"Close Shop\""));
        Assert.True(Drawn("\"LevelCap: 9\""));
        Assert.True(Drawn("\"Soulpoints: 50\""));
        Assert.True(Drawn("\"texBtShop\" button"));
    }

    [Fact]
    public void VipMemberSeesNoShopButtonInTheMenu()
    {
        OpenShop();
        InstanceFinder.Find<Iap>().MarkPaid(eProductID.vip_35_android.ToString());
        PlayerLoop.Frame();
        // A VIP purchase shows a "VIP Member" header in the message. After closing, the menu shows
        // a VIP line in another style and no shop button.
        Assert.True(Drawn("\"VIP Member\" header_center"));
        Press("texBtContinue");
        PlayerLoop.Frame();
        Press("texBtClose");
        Wait(1);

        Assert.True(shop.IsVip());
        Assert.True(Drawn("\"VIP Member\" bold_left"));
        Assert.False(Drawn("texBtShop"));
    }

    [Fact]
    public void EveryLogMessageIsAppendedToTheDebugLog()
    {
        // The log file is seeded with earlier text to check that the session appends to the log
        // rather than overwriting it.
        File.WriteAllText(Path.Combine(save, "debugLog.txt"), "earlier session\n");
        Menu();
        Debug.Log("plain note");
        Debug.LogWarning("odd note");

        string text;
        // FileShare.ReadWrite lets the read succeed while the game may still hold the log open for
        // writing.
        using (FileStream stream = new FileStream(Path.Combine(save, "debugLog.txt"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        using (StreamReader reader = new StreamReader(stream)) text = reader.ReadToEnd();
        Assert.StartsWith("earlier session\n", text);
        Assert.Contains("NEW SESSION:", text);
        Assert.Contains("Log: plain note\n", text);
        Assert.Contains("Warning: odd note\n", text);
    }

    [Theory]
    [InlineData("", false, 155)]
    [InlineData("", true, 0)]
    [InlineData("upgrade_1_atrium_android", false, 2250)]
    [InlineData("upgrade_1_atrium_android upgrade_1_purgatory_android", true, 4860)]
    public void SoulpointsComeFromGiftsAndGameOrFromTheBestPurchasedCapPlusOffset(string bought, bool iapOnly, int soulpoints)
    {
        Menu();
        shop.gameSettings.spEarned.game.Add(100);
        shop.gameSettings.spEarned.vid1.AddRange(new[] { 20, 30 });
        shop.gameSettings.spEarned.vid2.Add(5);
        shop.gameSettings.spEarned.spOffset = 40;
        if (bought.Length > 0) Buy(bought.Split(' '));

        Assert.Equal(soulpoints, shop.GetSoulpoints(iapOnly));
    }

    [Fact]
    public void PurchasesBelowCap25OrAboveTheMaximumAreBounded()
    {
        Menu();
        shop.gameSettings.spEarned.game.Add(100);
        shop.gameSettings.spEarned.spOffset = 40;
        shop.productInfo[(int)eProductID.upgrade_1_atrium_android].levelCap = 20;
        Buy("upgrade_1_atrium_android");
        Assert.Equal(100, shop.GetSoulpoints());

        shop.productInfo[(int)eProductID.upgrade_1_atrium_android].levelCap = 60;
        Assert.Equal(shop.GetSoulpointsFromLevelCap(45), shop.GetSoulpoints());
    }

    [Theory]
    [InlineData(49, 8)]
    [InlineData(50, 9)]
    [InlineData(8510, 45)]
    public void LevelCapIsTheLastCapTheSoulpointsReach(int soulpoints, int cap)
    {
        Menu();
        shop.gameSettings.spEarned.game.Add(soulpoints);
        // GetLevelCapFromSoulpoints is private and is reached by reflection through Call. The
        // public GetLevelCap must agree when the same amount is earned in game.
        Assert.Equal(cap, (int)Call(shop, "GetLevelCapFromSoulpoints", soulpoints));
        Assert.Equal(cap, shop.GetLevelCap());
    }

    [Fact]
    public void LevelCapIsAtLeast8()
    {
        Menu();
        // Replaces the stats with a start cap of 5 and a max cap of 3. The raw lookup then returns
        // 5, while GetLevelCap still raises the result to 8.
        BasePlayerStats stats = ScriptableObject.CreateInstance<BasePlayerStats>();
        stats.startCap = 5;
        stats.maxCap = 3;
        stats.soulPoints = new float[] { 0, 10, 20, 30 };
        stats.soulPointsPerCost = 10;
        shop.baseplayerStats = stats;

        Assert.Equal(5, (int)Call(shop, "GetLevelCapFromSoulpoints", 0));
        Assert.Equal(8, shop.GetLevelCap());
    }

    [Fact]
    public void SoulpointsOfEachCapLeadBackToThatCap()
    {
        Menu();
        // The round trip must hold for each cap from 8 to 45. Caps outside that range give 0
        // soulpoints.
        for (int cap = 8; cap <= 45; cap++) Assert.Equal(cap, (int)Call(shop, "GetLevelCapFromSoulpoints", shop.GetSoulpointsFromLevelCap(cap)));
        Assert.Equal(0, shop.GetSoulpointsFromLevelCap(7));
        Assert.Equal(0, shop.GetSoulpointsFromLevelCap(46));
    }

    [Theory]
    [InlineData("upgrade_1_atrium_android upgrade_1_purgatory_android upgrade_1_inferno_android", false)]
    [InlineData("vip_android", true)]
    public void VipIsAnyPurchasedVipProduct(string bought, bool vip)
    {
        Menu();
        // Three upgrades together do not make a VIP, while a single vip product does.
        if (bought.Length > 0) Buy(bought.Split(' '));
        Assert.Equal(vip, shop.IsVip());
    }

    [Theory]
    [InlineData("", 0, "vip_android upgrade_1_atrium_android upgrade_2_purgatory_android upgrade_3_inferno_android freeSoulpoints")]
    [InlineData("upgrade_1_atrium_android", 0, "vip_25_android upgrade_1_atrium_android* upgrade_1_purgatory_android upgrade_2_inferno_android freeSoulpoints")]
    [InlineData("upgrade_1_atrium_android upgrade_1_purgatory_android", 0, "vip_35_android upgrade_1_atrium_android* upgrade_1_purgatory_android* upgrade_1_inferno_android freeSoulpoints")]
    [InlineData("upgrade_2_purgatory_android upgrade_2_inferno_android", 0, "vip_45_android upgrade_2_purgatory_android* upgrade_2_inferno_android*")]
    [InlineData("upgrade_1_atrium_android upgrade_1_inferno_android upgrade_3_inferno_android", 0, "vip_45_android upgrade_1_atrium_android* upgrade_1_inferno_android*")]
    [InlineData("vip_25_android upgrade_1_atrium_android", 0, "vip_25_android* upgrade_1_atrium_android*")]
    public void OffersFollowTheLevelCapAndThePurchases(string bought, int soulpoints, string offers)
    {
        Menu();
        shop.gameSettings.spEarned.game.Add(soulpoints);
        if (bought.Length > 0) Buy(bought.Split(' '));
        // InitShop rebuilds shopItem from the current settings, so it must come after Buy and the
        // earned amount. The rows show the vip offer moving to vip_25, vip_35 and vip_45, and
        // bought items being starred.
        shop.InitShop(eShopFrom.startMenue, 0);
        Assert.Equal(offers, Offers(shop));
    }

    [Theory]
    [InlineData(eShopFrom.startMenue, 10, 0, "freeSoulpoints")]
    [InlineData(eShopFrom.startMenue, 11, 0, "")]
    [InlineData(eShopFrom.menue, 10, 10, "freeSoulpoints freeTreasure")]
    [InlineData(eShopFrom.menue, 11, 11, "")]
    public void FreeGiftsAreOfferedUpToIndex10AndTreasureNotInTheStartMenu(eShopFrom from, int soulpointIndex, int treasureIndex, string gifts)
    {
        Menu();
        shop.gameSettings.freeSoulpointsIndex = soulpointIndex;
        shop.gameSettings.freeTreasureIndex = treasureIndex;
        // The soulpoint gift is offered up to index 10 and dropped at 11. The treasure gift
        // appears only when the shop is opened from the in-game menu.
        shop.InitShop(from, 0);
        Assert.Equal(gifts, string.Join(" ", shop.shopItem.Where(item => item.type == eProductType.ShowAd).Select(item => item.showAdType)));
    }

    [Theory]
    [InlineData(0, 0, " \ndaily gift", true)]
    [InlineData(1, 0, "avaliable\nin 9:5", false)]
    [InlineData(1, 601, " \nwatch Ad", true)]
    public void GiftWaitsItsDelayAfterTheLastOne(int index, int secondsAgo, string price, bool clickable)
    {
        OpenShop();
        shop.gameSettings.freeSoulpointsIndex = index;
        shop.gameSettings.showAdLastTime[0] = DateTime.Now.AddSeconds(-secondsAgo);
        // One frame redraws the price text after the index and time change. At index 0 the gift is
        // free at once. At index 1 a fresh gift shows a countdown and no button, and after 601
        // seconds it offers the ad.
        PlayerLoop.Frame();
        Assert.True(Drawn("\"" + price));
        Assert.Equal(clickable, Drawn("\"texFreeSP\" button"));
    }

    [Theory]
    [InlineData(0, 200, 11, 200)]
    [InlineData(8480, 50, 45, 8510)]
    public void CountUpRaisesTheCapAtEachCapPassedAndStopsAtTheMaximum(int before, int gift, int cap, int shown)
    {
        Menu();
        shop.gameSettings.spEarned.game.Add(before);
        // The gift size is changed before the shop opens. From 0, a gift of 200 passes caps 9 to
        // 11. From 8480, a gift of 50 would make 8530 but stops at 8510, the amount that reaches
        // cap 45.
        shop.freeSpAmount[0] = gift;
        Press("texBtShop");
        Wait(1);
        Press("texFreeSP");
        Wait(2.5f);

        Assert.Equal(cap, shop.shopInfo.levelCap);
        Assert.Equal(shown, shop.shopInfo.soulpoints);
        Assert.Equal(shown, FileIO.LoadGameSettings().spEarned.spOffset);
        Assert.Equal(cap, shop.GetLevelCap());
    }

    [Fact]
    public void CapBarPastHalfwayToTheLastCapShowsNoCapBeyondIt()
    {
        Menu();
        // 8400 soulpoints sit past halfway to cap 45, so the bar's next-cap label stays at 45 and
        // never shows 46.
        shop.gameSettings.spEarned.game.Add(8400);
        Press("texBtShop");
        Wait(1);
        Assert.True(Drawn("\"45\" bold_center"));
        Assert.False(Drawn("\"46\" bold_center"));
    }

    [Fact]
    public void BillingGrantsNothingUnlessATestMarksItPaid()
    {
        Menu();
        Iap iap = InstanceFinder.Find<Iap>();
        string[] products = Enum.GetNames(typeof(eProductID));
        iap.InitializePurchasing();
        // Buying every product after initializing purchasing must grant nothing in the store, in
        // the saved settings or as VIP.
        foreach (string product in products) iap.Purchase(product);
        Wait(1);

        Assert.DoesNotContain(true, iap.GetProductPurchaseState(products));
        Assert.DoesNotContain(true, FileIO.LoadGameSettings().pidPurchased);
        Assert.False(shop.IsVip());

        // After marking only index 4 as paid, the store owns exactly that product, while the live
        // settings stay all false.
        iap.MarkPaid(products[4], false);
        bool[] owned = iap.GetProductPurchaseState(products);
        Assert.Equal(new[] { 4 }, Enumerable.Range(0, owned.Length).Where(i => owned[i]));
        Assert.DoesNotContain(true, shop.gameSettings.pidPurchased);
    }
}
