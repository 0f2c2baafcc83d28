/*
 * Drives the start scene through the harness's simulated frames, timers and clicks, then checks
 * what the GUI drew, what the settings and save files hold and which scene is active. Helpers
 * write localization files into a streaming assets folder under the save directory, skip the
 * intro, and read slot table rows from the last drawn frame. Private members of startManager are
 * reached through Get and Call. Order matters inside each test: the scene is loaded first, waits
 * pass timed thresholds before buttons are clicked, and extra frames let input take effect.
 * SignedInUser is assigned to Social.localUser to reach the signed-in branches of the compare
 * methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using Xunit;

public class StartMenuTests : Game
{
    /// <summary>
    /// A local user that always reports itself authenticated; the compare tests assign it to
    /// Social.localUser after checking the signed-out result.
    /// </summary>
    class SignedInUser : ILocalUser
    {
        public bool authenticated => true;
        public string userName => "player";
    }

    /// <summary>
    /// Slot table rows are the last frame's lines ending in the header_left style. Callers take the
    /// text between the first two quotes as the slot name, so an unused row reads as a line of
    /// dashes.
    /// </summary>
    static List<string> Rows()
    {
        return GUI.lastFrame.FindAll(line => line.EndsWith("header_left"));
    }

    void Languages(params string[] files)
    {
        // Points streaming assets at a folder inside the save directory, so language files written
        // here are the ones Localization finds.
        Application.streamingAssetsPath = Path.Combine(save, "StreamingAssets");
        Directory.CreateDirectory(Path.Combine(Application.streamingAssetsPath, "Localization"));
        foreach (string file in files)
        {
            // Each argument is "Language:greeting", split at the colon. For example "German:Hallo"
            // writes greeting=Hallo to the German path; parts[0] must parse as a SystemLanguage
            // name.
            string[] parts = file.Split(':');
            File.WriteAllText(Localization.GetLanguagePath(Enum.Parse<SystemLanguage>(parts[0])), "greeting=" + parts[1] + "\n");
        }
    }

    void SkipIntro()
    {
        Scenes.Load("start");
        // 3.1 seconds passes the three-second mark after which the intro test expects the skip
        // button to be drawn, so the click at the same point lands on it.
        Wait(3.1f);
        Click(960, 1012);
        PlayerLoop.Frame();
    }

    [Fact]
    public void IntroShowsALanguageButtonAFileAndTheSkipButtonAfterThreeSeconds()
    {
        Scenes.Load("start");
        Transform camera = InstanceFinder.Find<CameraPilot>().transform;
        // At 2.9 seconds only the language button and its label are drawn, the skip button is not,
        // and the camera has already turned away from identity.
        Wait(2.9f);
        Assert.Single(GUI.lastFrame.FindAll(line => line.Contains("texLocalizationBt")));
        Assert.True(Drawn("\"English (100%)\""));
        Assert.False(Drawn("texBtSkipIntro"));
        Assert.NotEqual(Quaternion.identity, camera.rotation);

        // 2.9 plus 0.2 makes 3.1 seconds, past the threshold, so this click reaches the skip
        // button.
        Wait(0.2f);
        Click(960, 1012);
        PlayerLoop.Frame();
        // The rotation is taken after the skip and compared half a second later, so any further
        // camera motion would fail the test.
        Quaternion stopped = camera.rotation;
        Wait(0.5f);
        Assert.Equal(stopped, camera.rotation);
        startManager menu = InstanceFinder.Find<startManager>();
        Assert.Equal("clipMenuLoop", Get<AudioSource>(menu, "thisAudioMusic").clip.name);
        Assert.True(Drawn("Early Access Information"));
    }

    [Fact]
    public void FinishIntroSavesAChangedLanguageAndLoadsItsFile()
    {
        Languages("English:Hello", "German:Hallo");
        Scenes.Load("start");
        // One click on the language button before the skip; with English and German files present
        // the test expects German to be saved and loaded.
        Click(1850, 200);
        Wait(3.1f);
        Click(960, 1012);
        PlayerLoop.Frame();

        Assert.Equal(SystemLanguage.German, FileIO.LoadGameSettings().selectedLanguage);
        Assert.Equal("Hallo", Localization.Translate("greeting"));
    }

    [Fact]
    public void FinishIntroLoadsEnglishWhenTheLanguageHasNoFile()
    {
        Languages("English:Hello");
        // French is saved but has no file, so finishing the intro must fall back to the English
        // greeting.
        FileIO.SaveGameSettings(new GameSettings { selectedLanguage = SystemLanguage.French, spEarned = new GUI_shop.SpEarned() }, false);
        SkipIntro();
        // One more frame after the skip before the greeting is translated.
        PlayerLoop.Frame();
        Assert.Equal("Hello", Localization.Translate("greeting"));
    }

    [Fact]
    public void AgreeButtonAfterThreeSecondsStartsTheFirstStartLoading()
    {
        SkipIntro();
        startManager menu = InstanceFinder.Find<startManager>();
        // The agree button is still hidden 2.8 seconds after the skip and is clickable at 3.1
        // seconds.
        Wait(2.8f);
        Assert.False(Drawn("texBtAgree"));
        Wait(0.3f);
        Click(960, 877);
        // The flag is checked straight after the click, with no frame in between.
        Assert.True(menu.setupDataFirstStart);
    }

    [Fact]
    public void FirstStartWithoutSavesCreatesDefaultsAndAnEmptyStash()
    {
        OpenMenu();
        Assert.False(FileIO.LoadGameSettings().alreadyPlayed);
        Assert.Empty(FileIO.LoadStash().inventoryItem);
        Assert.True(Drawn("\"no SaveGames\""));
    }

    [Fact]
    public void NewCharacterIsFilteredRefusedWhenTakenAndStartedInItsOwnSlot()
    {
        // "Hero" already exists. Seven backspaces clear the seven-letter default "newName" before
        // typing "hero", and the test expects the taken name to be refused with the field reset to
        // "newName" despite the different case.
        SaveSlot("Hero", 100);
        startManager menu = OpenMenu();
        Click(1500, 890);
        Input.TypeText("\b\b\b\b\b\b\bhero");
        PlayerLoop.Frame();
        Click(1580, 1000);
        Assert.Equal("newName", Get<string>(menu, "selectedArcadeGame"));

        // "Ab c!d" keeps only "Abcd". Appending "efghijklmnop" would give 16 letters, and the
        // field stops at 12, "Abcdefghijkl".
        Input.TypeText("\b\b\b\b\b\b\bAb c!d");
        PlayerLoop.Frame();
        Assert.Equal("Abcd", Get<string>(menu, "selectedArcadeGame"));
        Input.TypeText("efghijklmnop");
        PlayerLoop.Frame();
        Assert.Equal("Abcdefghijkl", Get<string>(menu, "selectedArcadeGame"));
        Click(1580, 1000);
        Assert.True(Drawn("Start new ARCADE game ?"));
        // Confirms the dialog; 0.3 seconds is enough for the game scene to become active.
        Click(757, 742);
        Wait(0.3f);

        Assert.Equal("Abcdefghijkl", FileIO.LoadGameSettings().gameToPlay);
        Assert.Contains(FileIO.LoadAllArcadeGames(), data => data.player_name == "Abcdefghijkl" && data.player_lvl == 1);
        Assert.Equal("game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SlotTableListsByScoreAndContinuesTheSelectedSlot()
    {
        // Rows are expected by score from highest to lowest: High 3000, Mid 200, Low 10, then an
        // empty row of dashes.
        SaveSlot("Low", 10, 2, 1);
        SaveSlot("High", 3000, 9, 15);
        SaveSlot("Mid", 200, 5, 3);
        OpenMenu();
        Assert.Equal(new[] { "High", "Mid", "Low", "----------" }, Rows().GetRange(0, 4).ConvertAll(line => line.Split('"')[1]));
        Assert.True(Drawn("\"The Abbey\""));
        // The score is drawn with a group separator.
        Assert.True(Drawn("\"3,000\""));

        // With rows 81 pixels apart starting at 243, the third row (Low) is at 243 + 81 × 2 = 405.
        Click(400, 243 + 81 * 2);
        Assert.True(Drawn("pinup_Low"));
        Assert.True(Drawn("\"Low\" header_center"));
        Assert.True(Drawn("\"LEVEL 2\""));

        // Continuing writes the selected slot's name to gameToPlay and loads the game scene.
        Click(1515, 432);
        Wait(0.3f);
        Assert.Equal("Low", FileIO.LoadGameSettings().gameToPlay);
        Assert.Equal("game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void HoldingDeleteTwoSecondsDeletesTheSlotAndReleasingEarlierDoesNot()
    {
        SaveSlot("Keep", 20);
        SaveSlot("Gone", 10);
        // A pinup for "Keep" is written so the test can check that deleting the slot also removes
        // its image.
        File.WriteAllBytes(Path.Combine(save, "Keep_pinup.png"), new Texture2D(4, 4).EncodeToPNG());
        OpenMenu();

        // "Keep" has the higher score and sits in the first row. Holding for one second leaves
        // both slots; holding for 2.1 seconds deletes it.
        Input.PressMouse(new Vector2(1850, 230));
        Wait(1f);
        Input.ReleaseMouse();
        PlayerLoop.Frame();
        Assert.Equal(2, FileIO.LoadAllArcadeGames().Count);

        Input.PressMouse(new Vector2(1850, 230));
        Wait(2.1f);
        Input.ReleaseMouse();
        PlayerLoop.Frame();
        Assert.Equal("Gone", Assert.Single(FileIO.LoadAllArcadeGames()).player_name);
        Assert.False(File.Exists(Path.Combine(save, "Keep_pinup.png")));
        // After the delete the table is rebuilt, so "Gone" moves into the first row.
        Assert.Equal("Gone", Rows()[0].Split('"')[1]);
    }

    [Fact]
    public void MuteButtonPausesTheMusicAndInfoStaysUntilTheNextPress()
    {
        startManager menu = OpenMenu();
        AudioSource music = Get<AudioSource>(menu, "thisAudioMusic");
        Click(60, 60);
        Assert.False(music.isPlaying);
        Click(60, 60);
        Assert.True(music.isPlaying);

        // Two frames pass after the press before the info box is checked. It stays up after
        // release and is only closed by the next click on the same point.
        Input.PressMouse(new Vector2(1850, 60));
        PlayerLoop.Frame();
        PlayerLoop.Frame();
        Assert.True(Drawn("] texInfo"));
        Input.ReleaseMouse();
        PlayerLoop.Frame();
        PlayerLoop.Frame();
        Assert.True(Drawn("] texInfo"));
        Click(1850, 60);
        Assert.False(Drawn("] texInfo"));
    }

    [Fact]
    public void SignInFailsAndLoadingGoesOnWithLocalData()
    {
        SaveSlot("Hero", 100);
        startManager menu = OpenMenu();
        // The sign-in attempt fails here, and within half a second loading has finished with the
        // local slot, leaving the sign-in button drawn.
        Click(540, 60);
        Wait(0.5f);
        Assert.False(menu.setupDataFirstStart);
        Assert.True(Drawn("\"Hero\" header_left"));
        Assert.True(Drawn("texBtSignIn"));
    }

    [Fact]
    public void SkipButtonAfterTenSecondsLoadsLocalDataWhileTheCloudIsSilent()
    {
        SaveSlot("Hero", 100);
        startManager menu = OpenMenu();
        Click(540, 60);
        // Setting the expected cloud count to int.MaxValue keeps loading waiting for cloud data.
        // At 9.5 seconds it is still loading and the skip button is hidden; by 10.1 seconds the
        // skip can be clicked.
        menu.cloudPlayerDataCount = int.MaxValue;
        Wait(9.5f);
        Assert.True(menu.setupDataFirstStart);
        Assert.False(Drawn("texBtGPGskip"));
        Wait(0.6f);
        Click(960, 877);
        Wait(0.5f);
        Assert.False(menu.setupDataFirstStart);
        Assert.True(Drawn("\"Hero\" header_left"));
    }

    [Fact]
    public void AlreadyPlayedShowsTheShopButtonAndTheLevelCap()
    {
        // A settings file with alreadyPlayed and 100 game soulpoints is expected to show the shop
        // button, cap 9 and 100 soulpoints.
        GameSettings settings = new GameSettings { alreadyPlayed = true, spEarned = new GUI_shop.SpEarned { game = new List<int> { 100 }, vid1 = new List<int>() } };
        FileIO.SaveGameSettings(settings, false);
        OpenMenu();
        Assert.True(Drawn("texBtShop"));
        Assert.True(Drawn("\"LevelCap: 9\""));
        Assert.True(Drawn("\"Soulpoints: 100\""));
    }

    [Fact]
    public void MessagePrompterDrawsTheMessagesAndCountsRepeats()
    {
        Scenes.Load("start");
        startManager menu = InstanceFinder.Find<startManager>();
        // The two identical prompts become one line counted as §2, below a "shop instantiated"
        // line that is already there after the scene loads.
        menu.AddMessagePrompt("hello");
        menu.AddMessagePrompt("hello");
        PlayerLoop.Frame();
        Assert.True(Drawn("\"> shop instantiated\" bold_left"));
        Assert.True(Drawn("\"> hello§2\" bold_left"));
    }

    [Fact]
    public void ReturningToTheStartSceneReloadsSettingsAndCharacters()
    {
        SaveSlot("Hero", 100);
        startManager menu = OpenMenu();
        // The first slot is continued into the game scene, and a second slot is saved while away.
        // Reloading start must build a new startManager without the intro and list both slots by
        // score, Hero 100 before Second 50.
        Click(1515, 432);
        Wait(0.3f);
        SaveSlot("Second", 50);

        Scenes.Load("start");
        PlayerLoop.Frame();
        Assert.NotSame(menu, InstanceFinder.Find<startManager>());
        Assert.False(Drawn("texBtSkipIntro"));
        Assert.Equal(new[] { "Hero", "Second" }, Rows().GetRange(0, 2).ConvertAll(line => line.Split('"')[1]));
    }

    [Fact]
    public void PauseAndQuitSaveTheCheckedSettings()
    {
        startManager menu = OpenMenu();
        // A null pidPurchased is expected back with 10 entries after the pause save, which shows
        // the settings pass through the check before saving; quit saves as well.
        menu.gameSettings.pidPurchased = null;
        menu.gameSettings.graphicsQuality = 1;
        PlayerLoop.ApplicationPause(true);
        Assert.Equal(1, FileIO.LoadGameSettings().graphicsQuality);
        Assert.Equal(10, FileIO.LoadGameSettings().pidPurchased.Length);

        menu.gameSettings.graphicsQuality = 2;
        PlayerLoop.ApplicationQuit();
        Assert.Equal(2, FileIO.LoadGameSettings().graphicsQuality);
    }

    [Fact]
    public void CheckGameSettingsRepairsArraysOfTheWrongLength()
    {
        Scenes.Load("start");
        startManager menu = InstanceFinder.Find<startManager>();
        // Arrays that are too short are replaced: pidPurchased gets 10 entries, audioVolume and
        // audioMute 6, showAdLastTime 2. A missing vid1 list is created and the existing game list
        // is kept.
        GameSettings settings = new GameSettings { pidPurchased = new bool[3], audioVolume = new float[2], showAdLastTime = new DateTime[1] };
        settings.spEarned.game = new List<int> { 5 };

        GameSettings checkedSettings = (GameSettings)Call(menu, "CheckGameSettings", settings);
        Assert.Equal(10, checkedSettings.pidPurchased.Length);
        Assert.Equal(6, checkedSettings.audioVolume.Length);
        Assert.Equal(6, checkedSettings.audioMute.Length);
        Assert.Equal(2, checkedSettings.showAdLastTime.Length);
        Assert.NotNull(checkedSettings.spEarned.vid1);
        Assert.Equal(new List<int> { 5 }, checkedSettings.spEarned.game);

        // An array longer than needed is kept as the same instance. Null settings produce defaults
        // whose first volume is 0.8.
        DateTime[] longer = new DateTime[3];
        settings.showAdLastTime = longer;
        Assert.Same(longer, ((GameSettings)Call(menu, "CheckGameSettings", settings)).showAdLastTime);
        Assert.Equal(0.8f, ((GameSettings)Call(menu, "CheckGameSettings", new object[] { null })).audioVolume[0]);
    }

    [Theory]
    [InlineData(3, 13, 0)]
    [InlineData(2, 13, 0)]
    [InlineData(2, 11, 4)]
    public void UpdateFreeGiftDateResetsTheGiftsAfterTwelveHours(int timestamps, int hoursAgo, int indexAfter)
    {
        Scenes.Load("start");
        startManager menu = InstanceFinder.Find<startManager>();
        // Rows: three or two timestamps 13 hours old reset both gift indexes from 4 to 0, while
        // two timestamps 11 hours old keep 4. In every row the array ends with length 2, including
        // when it started with 3.
        menu.gameSettings = new GameSettings { freeSoulpointsIndex = 4, freeTreasureIndex = 4, showAdLastTime = new DateTime[timestamps] };
        Array.Fill(menu.gameSettings.showAdLastTime, DateTime.Now.AddHours(-hoursAgo));
        Call(menu, "UpdateFreeGiftDate");
        Assert.Equal(indexAfter, menu.gameSettings.freeSoulpointsIndex);
        Assert.Equal(indexAfter, menu.gameSettings.freeTreasureIndex);
        Assert.Equal(2, menu.gameSettings.showAdLastTime.Length);
    }

    [Fact]
    public void ComparePlayerDataFixesProgressAndEstimatesTheMinimumLevelCap()
    {
        // A Purgatory save at stage index 11 is expected to give minLevelCap 16 and an Inferno
        // difficulty limit. It also fills stageCleared with 12 true entries, for stages 0 to 11,
        // in every slot.
        SaveSlot("Hero", 100, 10, 11);
        FileIO.SaveArcadeGame(new ArcadeData { player_name = "Mage", player_str = 40, player_dex = 30, player_skillPointsUsed = 12, difficulty = eGameDifficulty.Purgatory, stageIndex = 11 });
        startManager menu = OpenMenu();

        Assert.Equal(16, Get<int>(menu, "minLevelCap"));
        Assert.Equal(eGameDifficulty.Inferno, FileIO.LoadGameSettings().difficultyLimit);
        foreach (ArcadeData data in FileIO.LoadAllArcadeGames())
        {
            Assert.Equal(12, data.stageCleared.Length);
            Assert.DoesNotContain(false, data.stageCleared);
        }
        // The game soulpoints are set from the soulPoints table indexed by the cap minus 8, times
        // 10; for cap 16 that is entry 8.
        Assert.Equal(menu.basePlayerStats.soulPoints[16 - 8] * 10, menu.gameSettings.spEarned.game[0]);
    }

    [Fact]
    public void ComparePlayerDataMergesTheCloudSlots()
    {
        Scenes.Load("start");
        startManager menu = InstanceFinder.Find<startManager>();
        menu.gameSettings = (GameSettings)Call(menu, "CreateDefaultGameSettings");
        Social.localUser = new SignedInUser();
        // The unnamed local entry is dropped. Slots are ordered by score, Cloud 9 before Both 5,
        // and Both ends up as the cloud instance.
        menu.localPlayerData = new List<ArcadeData> { new ArcadeData { player_name = "Both", player_exp = 10 }, new ArcadeData() };
        menu.cloudPlayerData = new List<ArcadeData> { new ArcadeData { player_name = "Both", player_exp = 20, score = 5 }, new ArcadeData { player_name = "Cloud", score = 9 } };

        Call(menu, "ComparePlayerData");
        Assert.Equal(new[] { "Cloud", "Both" }, menu.localPlayerData.ConvertAll(data => data.player_name));
        Assert.Same(menu.cloudPlayerData[0], menu.localPlayerData[1]);
    }

    [Fact]
    public void CompareSettingsDataKeepsTheSaveWithMoreSoulpoints()
    {
        Scenes.Load("start");
        startManager menu = InstanceFinder.Find<startManager>();
        Func<int, GameSettings> played = sp => new GameSettings { alreadyPlayed = true, spEarned = new GUI_shop.SpEarned { game = new List<int> { sp }, vid1 = new List<int>() } };
        // Signed out, local settings are kept even with fewer soulpoints (50 against 80), and null
        // local settings give fresh unplayed ones. Signed in, the cloud's 80 beats 50, and a tie
        // at 80 keeps local.
        menu.localSettings = played(50);
        menu.cloudSettings = played(80);

        Assert.Same(menu.localSettings, Call(menu, "CompareSettingsData"));
        menu.localSettings = null;
        Assert.False(((GameSettings)Call(menu, "CompareSettingsData")).alreadyPlayed);

        Social.localUser = new SignedInUser();
        Assert.Same(menu.cloudSettings, Call(menu, "CompareSettingsData"));
        menu.localSettings = played(80);
        Assert.Same(menu.localSettings, Call(menu, "CompareSettingsData"));
    }

    [Fact]
    public void CompareStashDataKeepsTheStashWithMoreItems()
    {
        Scenes.Load("start");
        startManager menu = InstanceFinder.Find<startManager>();
        Func<int, StoryData> stash = count => new StoryData { inventoryItem = new List<List<StoryData.ItemSave>> { new List<StoryData.ItemSave>(new StoryData.ItemSave[count]) } };
        // Signed out, the local stash is kept. Signed in, two cloud items beat one local, and a
        // one-to-one tie keeps local. When both stashes hold only an empty list, the result has no
        // inventory lists at all.
        menu.localStashData = stash(1);
        menu.cloudStashData = stash(2);

        Assert.Same(menu.localStashData, Call(menu, "CompareStashData"));
        Social.localUser = new SignedInUser();
        Assert.Same(menu.cloudStashData, Call(menu, "CompareStashData"));
        menu.cloudStashData = stash(1);
        Assert.Same(menu.localStashData, Call(menu, "CompareStashData"));
        menu.localStashData = menu.cloudStashData = stash(0);
        Assert.Empty(((StoryData)Call(menu, "CompareStashData")).inventoryItem);
    }

    [Fact]
    public void AddMessagePromptCountsRepeatsOfTheSameText()
    {
        Scenes.Load("start");
        startManager menu = InstanceFinder.Find<startManager>();
        // A repeat is counted on the line with the same text even when another message came in
        // between: a, b, a, a, b ends as "a§3" and the coloured b as §2. The second argument wraps
        // the text in a colour tag.
        menu.AddMessagePrompt("a");
        menu.AddMessagePrompt("b", true);
        menu.AddMessagePrompt("a");
        menu.AddMessagePrompt("a");
        menu.AddMessagePrompt("b", true);
        List<string> lines = Get<List<string>>(menu, "messagePrompter");
        Assert.Equal(new[] { "a§3", "<color=#cc3300>b</color>§2" }, lines.GetRange(lines.Count - 2, 2));
    }

    [Theory]
    [InlineData(1080, 1080, 11f)]
    [InlineData(1024, 768, 10f)]
    [InlineData(1440, 900, 9f)]
    [InlineData(1920, 1080, 8f)]
    public void CalculateAspectRatioGivesWiderScreensLargerBoxes(int width, int height, float boxSideDiv)
    {
        // The screen size is set before loading, and boxSideDiv comes out as 11 for a square, 10
        // for 4:3, 9 for 16:10 and 8 for 16:9.
        Screen.width = width;
        Screen.height = height;
        Scenes.Load("start");
        Assert.Equal(boxSideDiv, InstanceFinder.Find<startManager>().boxSideDiv);
    }

    [Fact]
    public void CreatePinUpsBlendsThePortraitOverTheClassBackgroundByTheMask()
    {
        // A 2 by 1 portrait: red on the left, magenta on the right.
        Texture2D portrait = new Texture2D(2, 1);
        portrait.SetPixels(new[] { Color.red, new Color(1f, 0f, 1f, 1f) });
        File.WriteAllBytes(Path.Combine(save, "Archer_pinup.png"), portrait.EncodeToPNG());
        Scenes.Load("start");
        startManager menu = InstanceFinder.Find<startManager>();
        // The mask's red channel is 0.25 and the class background is blue. The slot with ranged
        // damage uses this background, so the left pixel is 1 × 0.25 + 0 × 0.75 = 0.25 red and 0 ×
        // 0.25 + 1 × 0.75 = 0.75 blue.
        menu.texArcadePortraitMask.SetPixels(Fill(new Color(0.25f, 0f, 0f, 1f)));
        menu.texArcadePortraitHunter.SetPixels(Fill(Color.blue));

        List<ArcadeData> players = new List<ArcadeData> { new ArcadeData { player_name = "Archer", damTotalRanged = 5 } };
        Texture2D pinup = ((List<Texture2D>)Call(menu, "CreatePinUps", players))[0];

        Assert.Equal("pinup_Archer", pinup.name);
        Color blended = pinup.GetPixel(0, 0);
        Assert.Equal(0.25f, blended.r, 0.01f);
        Assert.Equal(0.75f, blended.b, 0.01f);
        Assert.Equal(Color.blue, pinup.GetPixel(1, 0));
    }

    static Color[] Fill(Color color)
    {
        // SetPixels needs one colour per pixel, so this array fits textures of 512 by 512.
        Color[] pixels = new Color[512 * 512];
        Array.Fill(pixels, color);
        return pixels;
    }
}
