/*
 * Sets up the Unity environment and builds the start scene. Setup fixes the data, streaming and
 * save paths and a 1920 by 1080 screen, and registers BuildStart and BuildGame as scene builders;
 * Load and Wait then drive frames. The helpers make named textures, GUI skins and asset prefabs.
 * FillArt, shared with the game scene, fills texture and audio fields that are still empty, so it
 * runs after a component's explicit assignments.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

// What the Unity scenes hold: the scripts' objects and prefabs with their inspector values.
// Missing art is a blank placeholder named after its field.
public static partial class Scenes
{
    /// <summary>
    /// Three weights times three alignments; CreateSkin turns each name, in this order, into one
    /// custom style.
    /// </summary>
    public static readonly string[] styleNames = { "header_left", "header_center", "header_right", "normal_left", "normal_center", "normal_right", "bold_left", "bold_center", "bold_right" };

    public static void Setup(string saveFolder)
    {
        // Walks up from the program's directory until a folder holds src/Assembly-CSharp.csproj;
        // if none does, GetDirectoryName reaches the root and returns null, and Path.Combine
        // throws ArgumentNullException.
        string root = Path.GetFullPath(System.AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(root, "src", "Assembly-CSharp.csproj"))) root = Path.GetDirectoryName(root);

        Application.dataPath = Path.Combine(root, "src");
        Application.streamingAssetsPath = Path.Combine(Application.dataPath, "StreamingAssets");
        // A relative save folder, such as the default save, resolves against the current working
        // directory.
        Application.persistentDataPath = Path.GetFullPath(saveFolder);
        // With a fixed screen size, every layout given in box sides comes out at the same pixels
        // on each run.
        Screen.width = 1920;
        Screen.height = 1080;
        SceneManager.RegisterScene("start", BuildStart);
        SceneManager.RegisterScene("game", BuildGame);
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        // One frame runs right after LoadScene, so the first command from Program already meets a
        // scene that has had a frame.
        PlayerLoop.Frame();
    }

    public static void Wait(float seconds)
    {
        // Sums Time.deltaTime after each frame until it reaches seconds, rounding up to whole
        // frames: at 0.25 per frame, Wait(1) and Wait(0.9) both run four frames, and zero or
        // negative seconds run none.
        for (float waited = 0f; waited < seconds; waited += Time.deltaTime) PlayerLoop.Frame();
    }

    /// <summary>
    /// Makes a square blank texture with the given name, 4 pixels a side unless size is given.
    /// </summary>
    static Texture2D Texture(string name, int size = 4)
    {
        return new Texture2D(size, size) { name = name };
    }

    /// <summary>
    /// Makes count textures named name0 to name(count - 1); for example, Textures("texBonusGold",
    /// 6) gives texBonusGold0 to texBonusGold5.
    /// </summary>
    static Texture2D[] Textures(string name, int count)
    {
        Texture2D[] textures = new Texture2D[count];
        for (int i = 0; i < count; i++) textures[i] = Texture(name + i);
        return textures;
    }

    // blank art for every texture and audio field that has none
    internal static void FillArt(Component component)
    {
        // Only public instance fields of the component's runtime type are scanned; properties,
        // non-public fields and the elements of struct or object arrays are not reached.
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = field.GetValue(component);
            // An empty clip array counts as missing, so it is replaced just like null.
            if (value is AudioClip[] clips && clips.Length == 0) value = null;
            if (value != null) continue;
            // Types are matched exactly, so a field declared as Texture or Object stays null, and
            // fields of other types are left alone.
            if (field.FieldType == typeof(Texture2D)) field.SetValue(component, Texture(field.Name));
            if (field.FieldType == typeof(AudioClip)) field.SetValue(component, new AudioClip { name = field.Name });
            if (field.FieldType == typeof(AudioClip[])) field.SetValue(component, new[] { new AudioClip { name = field.Name } });
        }
    }

    internal static GUISkin CreateSkin()
    {
        GUISkin skin = ScriptableObject.CreateInstance<GUISkin>();
        skin.customStyles = new GUIStyle[styleNames.Length];
        // The custom styles get only their names; everything else in each GUIStyle keeps its
        // defaults.
        for (int i = 0; i < styleNames.Length; i++) skin.customStyles[i] = new GUIStyle { name = styleNames[i] };
        return skin;
    }

    static GameObject Prefab<T>(string name) where T : Component
    {
        GameObject prefab = new GameObject(name) { isAsset = true };
        prefab.AddComponent<T>();
        return prefab;
    }

    public static void BuildStart()
    {
        GUISkin skin = CreateSkin();
        AudioMixer mixer = new AudioMixer();

        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraPilot>();

        startManager menu = new GameObject("startManager").AddComponent<startManager>();
        menu.guiSkinIblis = skin;
        menu.basePlayerStats = Resources.Load<BasePlayerStats>("Data/BasePlayerStats");
        menu.mixerMaster = new AudioMixerGroup { audioMixer = mixer };
        menu.mixerMusic = new AudioMixerGroup { audioMixer = mixer };
        menu.mixerUI = new AudioMixerGroup { audioMixer = mixer };
        menu.goLoading = new GameObject("loading");
        menu.goLoadingScreen = new GameObject("loadingScreen");
        // The shop prefab shares the menu's skin, its UI mixer group and the same loaded
        // BasePlayerStats.
        menu.prefabShop = CreateShopPrefab(skin, menu.mixerUI, menu.basePlayerStats);
        menu.prefabIAP = Prefab<Iap>("IAP");
        // The IAP and GPG prefabs get only their component; FillArt is not called on them.
        menu.goGPGSManager = Prefab<PlayGamesManager>("GPG");

        // Each available language is shown with " (100%)" appended, and one button texture is made
        // per language, so both arrays have the same length.
        List<string> languages = FileIO.GetAvailableLanguages().ConvertAll(language => language + " (100%)");
        menu.localizationText = languages.ToArray();
        menu.texLocalizationBt = Textures("texLocalizationBt", languages.Count);
        menu.texIconDifficulty = Textures("texIconDifficulty", 3);
        menu.texBtDifficulty_ON = Textures("texBtDifficulty_ON", 3);
        menu.texBtDifficulty_OFF = Textures("texBtDifficulty_OFF", 3);
        // The portraits, their mask and the default pinup are 512 pixels a side; the other
        // textures are 4.
        menu.texArcadePortraitWarrior = Texture("texArcadePortraitWarrior", 512);
        menu.texArcadePortraitHunter = Texture("texArcadePortraitHunter", 512);
        menu.texArcadePortraitMask = Texture("texArcadePortraitMask", 512);
        menu.defaultPinup = Texture("defaultPinup", 512);
        FillArt(menu);

        // layout in boxSides (Screen.height / 8 at 16:9)
        menu.posHereticGods = new Rect(-2f, 0.1f, 4f, 1f);
        menu.posVersion = new Vector2(0f, 1.2f);
        menu.posNewsPic = new Rect(1f, 4.5f, 2f, 1f);
        menu.posHighScoreHeight = 1.5f;
        menu.posHighScoreLineHeight = 0.6f;
        menu.posHighScoreDifficulty = 0.2f;
        menu.posHighScoreName = 0.8f;
        menu.posHighScoreLvlTxt = 3.5f;
        menu.posHighScoreLvl = 4.3f;
        menu.posHighScoreStageTxt = 4.6f;
        menu.posHighScoreStage = 5.5f;
        menu.posHighScoreScore = 7f;
        menu.posArcadePortraitBG = new Rect(5f, 1.2f, 4f, 4f);
        menu.posArcadePortraitContinue = new Rect(5f, 1.2f, 4f, 4f);
        menu.posArcadePortraitText = new Rect(3f, 3f, 0f, 0f);
        menu.posArcadePortraitName = new Rect(3f, 5.3f, 0f, 0f);
        menu.posArcadePortraitLvl = new Rect(3f, 5.7f, 0f, 0f);
        menu.posArcadePortraitDelete = new Rect(1f, 1.2f, 1f, 1f);
        menu.posArcadeNewGameInfo = new Rect(3f, 6f, 0f, 0f);
        menu.posArcadeNewGameEnter = new Rect(5f, 6.3f, 4f, 0.6f);
        menu.posArcadeNewGameButton = new Rect(3.5f, 7f, 2f, 0.9f);
        menu.posMessageWindow = new Rect(0f, 1f, 10f, 6f);
        menu.heightMessageHeader = 1.5f;
        menu.posMessageText = new Vector2(-4.5f, 2.2f);
        menu.posLink1Text = new Vector2(-2f, 4.2f);
        menu.posLink1Button = new Vector2(-3f, 4.5f);
        menu.posLink2Text = new Vector2(2f, 4.2f);
        menu.posLink2Button = new Vector2(1f, 4.5f);
        menu.heightMessageButton = 6f;
        menu.heightAcceptCounter = 6f;

        menu.fontSizeVersion = menu.fontsizeHighscoreText = menu.fontsizeHighscoreNumber = menu.fontsizePortraitLvl = 0.3f;
        menu.fontsizeHighscoreInfo = menu.fontSizeStandardText = menu.fontSizeLinkText = menu.fontsizeDifficultyText = 0.25f;
        menu.fontsizePortraitText = menu.fontsizePortraitInfo = menu.fontSizeHeaderText = 0.4f;
        menu.fontsizeDifficulty = 0.3f;
        menu.fontsizeDifficultySelected = 0.35f;
        menu.colorVersion = menu.colorStandardText = menu.colorDifficultyText = menu.colorFinished = Color.white;
        menu.colorHighlight = menu.colorDelFrame = menu.colorDelBG = menu.colorDelNRG = Color.white;
        menu.colorDifficulty = Color.gray;
        menu.colorDifficultySelected = Color.yellow;
    }

    static GameObject CreateShopPrefab(GUISkin skin, AudioMixerGroup mixerUI, BasePlayerStats stats)
    {
        GameObject prefab = Prefab<GUI_shop>("SHOP");
        GUI_shop shop = prefab.GetComponent<GUI_shop>();
        shop.guiSkinIblis = skin;
        shop.mixerUI = mixerUI;
        shop.baseplayerStats = stats;

        // There are ten products: indices 0 to 3 are VIP and 4 to 9 are level caps, each with the
        // cap from levelCaps at the same index, so product 4 caps at 25.
        shop.productInfo = new GUI_shop.ProductWeight[10];
        int[] levelCaps = { 45, 45, 45, 45, 25, 35, 45, 35, 45, 45 };
        for (int i = 0; i < shop.productInfo.Length; i++)
        {
            shop.productInfo[i].pid = (eProductID)i;
            shop.productInfo[i].type = i < 4 ? eProductType.VIP : eProductType.levelCap;
            shop.productInfo[i].levelCap = levelCaps[i];
        }
        // The free soul point tables are parallel by index: entry 2 gives 60 after a delay of 900,
        // and entry 10 gives 100 after 3300.
        shop.freeSpAmount = new[] { 50, 50, 60, 60, 70, 70, 80, 80, 90, 90, 100 };
        shop.freeSpDelay = new[] { 0, 600, 900, 1200, 1500, 1800, 2100, 2400, 2700, 3000, 3300 };
        shop.freeTreasureLevel = new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        // Arrays are reference types, so the treasure delays are the very same array as
        // freeSpDelay, and writing an element of one changes the other.
        shop.freeTreasureDelay = shop.freeSpDelay;
        shop.soulPointDungeonReward = 20;
        shop.soulPointBossReward = 50;
        shop.soulPointFinalReward = 100;

        shop.texProductItem = Textures("texProductItem", 4);
        shop.texBonusBurst = Textures("texBonusBurst", 6);
        shop.texBonusGold = Textures("texBonusGold", 6);
        shop.texBonusShow = Textures("texBonusShow", 6);
        shop.texItemSlotBig = Textures("texItemSlotBig", 4);
        shop.texItemSlot = Textures("texItemSlot", 4);
        FillArt(shop);

        // layout in boxSides; the window slides up to the top of the screen
        shop.slideSpeed = 24f;
        shop.heightWindowFull = shop.heightWindowPart = 0f;
        shop.heightTitle = 0.4f;
        shop.distanceProductButton = 2.5f;
        shop.sizeProductButton = new Vector2(2f, 2f);
        shop.heightProductButton = 3.2f;
        shop.posPointerOffset = new Vector2(1.1f, -0.5f);
        shop.heightProductPrice = 5.3f;
        shop.heightProductInfo = 6f;
        shop.heightSpBonus = 3.9f;
        shop.heightTreasureLevel = 3.9f;
        shop.offsetShadow = 0.02f;
        shop.posPointer = new Rect(-0.5f, 1.3f, 1f, 0.5f);
        // posBar, posBarActive and posBlendLeft start at the same point, 4 to the left of
        // posBlendRight.
        shop.posBar = shop.posBarActive = shop.posBlendLeft = new Vector2(-4f, 1.8f);
        shop.posBlendRight = new Vector2(0f, 1.8f);
        shop.posCapLevel = 0.3f;
        shop.posSoulpoints = new Vector2(0f, 1.1f);
        shop.posSoulpointsBonus = new Vector2(1.2f, 1.1f);
        shop.posSoulpointsText = new Vector2(-0.8f, 1.1f);
        shop.posCloseShopText = new Vector2(1.2f, 6.5f);
        shop.posCloseShopButton = new Vector2(2.2f, 6.8f);
        // Rect is a struct, so the message and treasure gift windows get equal but separate
        // values.
        shop.posMessageWindow = shop.posTreasureGiftWindow = new Rect(0f, 1.5f, 8f, 5f);
        shop.heightMessageHeader = shop.heightTreasureGiftHeader = 2.2f;
        shop.heightMessageText = shop.heightTreasureGiftText = 3.5f;
        shop.heightMessageButton = shop.heightTreasureGiftButton = 5.2f;
        shop.posTreasureGiftIcon = new Rect(-1f, 1f, 2f, 2f);

        shop.fontSizeTitle = shop.fontSizeHeaderText = 0.4f;
        shop.fontSizeSoulpoints = shop.fontSizeCapNumber = shop.fontSizeFreeSoulpoints = shop.fontSizeFreeTreasureLevel = 0.35f;
        shop.fontSizeSoulpointsText = shop.fontSizeCapText = shop.fontSizeShopPrice = shop.fontSizeShopInfo = shop.fontSizeStandardText = 0.25f;
        shop.colorTitle = shop.colorSoulpoints = shop.colorSoulpointsText = shop.colorShopPrice = shop.colorShopInfo = Color.white;
        shop.colorHeaderText = shop.colorStandardText = Color.white;
        shop.colorSoulpointsBonus = Color.yellow;
        return prefab;
    }
}
