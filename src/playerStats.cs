/*
 * Draws a character stats sheet with Unity's immediate-mode GUI and lets the player spend stat
 * points on four attributes. Initialize must run first. It builds the translated labels, finds the
 * player, game and shop controllers, and turns inspector positions given in boxSide units into
 * pixel rectangles. OnGUI rereads the player's values on every pass and limits spendable points by
 * the shop's level cap. It writes each point purchase back to the player and then calls
 * UpdateStats. Pressing a capped button sets lowLevelCap, which swaps the normal footer for a
 * locked overlay, while Update and OnGUI share infoActive to show the info picture.
 */
using UnityEngine;

public class playerStats : MonoBehaviour {
    /// <summary>
    /// Holds each label string, looked up through Localization.Translate once when a Key is
    /// constructed in Initialize, so a language change only shows after Initialize builds a new
    /// Key.
    /// </summary>
    class Key
    {
        public	string	avaliable	= Localization.Translate("gui.playerstats.avaliable");
        public	string	strength	= Localization.Translate("gui.playerstats.strength");
        public	string	dexterity	= Localization.Translate("gui.playerstats.dexterity");
        public	string	vitality	= Localization.Translate("gui.playerstats.vitality");
        public	string	spirituality	= Localization.Translate("gui.playerstats.spirituality");
        public	string	melee	= Localization.Translate("gui.playerstats.melee");
        public	string	ranged	= Localization.Translate("gui.playerstats.ranged");

        public	string	damagePerSecond	= Localization.Translate("gui.playerstats.damagePerSecond");
        public	string	attacksPerSecond	= Localization.Translate("gui.playerstats.attacksPerSecond");
        public	string	attackRating   = Localization.Translate("gui.playerstats.attackRating");
        public	string	critChance	= Localization.Translate("gui.playerstats.critChance");
        public	string	stunChance	= Localization.Translate("gui.playerstats.stunChance");
        public	string	knockBackChance	= Localization.Translate("gui.playerstats.knockBackChance");
        public	string	splinterChance	= Localization.Translate("gui.playerstats.splinterChance");
        public	string	fireDamage	= Localization.Translate("gui.playerstats.fireDamage");
        public	string	poisonDamage	= Localization.Translate("gui.playerstats.poisonDamage");
        public	string	iceDamage= Localization.Translate("gui.playerstats.iceDamage");

        public	string	yourLevel= Localization.Translate("gui.playerstats.yourLevel");
        public	string	levelCap	= Localization.Translate("gui.playerstats.levelCap");
        public	string	increaseLevelCap = Localization.Translate("gui.playerstats.increaseLevelCap");
    }
    /// <summary>
    /// Null until Initialize runs, and OnGUI reads its fields with no null check.
    /// </summary>
    private	Key	keyword;
	public Texture2D texWallPaper;
	public Texture2D texButtonPlusOn;
	public Texture2D texButtonPlusOff;
	public Texture2D texButtonPlusCapOff;
	public GUISkin guiSkinIblis;
	public Texture2D texBtInfo;
	public Texture2D texBtInfoStrong;
	public Texture2D texInfo;
	public Texture2D texNoLevelCapBG;
	public Texture2D texBtClose;
	public Texture2D texBtShop;

	public Texture2D texBlack;

    /// <summary>
    /// Shared by Update, which opens and closes it on mouse presses, and OnGUI, which draws the
    /// info texture while it is true.
    /// </summary>
    bool                infoActive = false;
	/// <summary>
	/// Set when a plus button is pressed while stat points are capped, and cleared by the overlay's
	/// close or shop button. While it is true the stat buttons and attribute values are hidden and
	/// the locked overlay is drawn.
	/// </summary>
	public bool			lowLevelCap;
	/// <summary>
	/// Pixel size of one layout unit, Screen.height divided by gameControl.boxSideDiv. Every
	/// rectangle, offset and font size in this class is scaled by it.
	/// </summary>
	float				boxSide;
	public Rect			rectWindow;
	
	Rect				rectCover;
	Rect				rectStatsBG;
	
	Rect				rectButtonStrPlus;
	Rect				rectButtonDexPlus;
	Rect				rectButtonVitPlus;
	Rect				rectButtonSpiPlus;
	
	Rect				rectStrength;
	Rect				rectDexterity;
	Rect				rectVitality;
	Rect				rectSpirituality;
	
	Rect				rectMelee;
	Rect				rectRanged;
	
	Rect				rectPointsAvaliable;
	Rect				rectName;
	Rect				rectLevel;
	Rect				rectStatPoints;
	
	Rect				rectStr;
	Rect				rectDex;
	Rect				rectVit;
	Rect				rectSpi;
	
	Rect				rectDamPerSecond;
	Rect				rectAttPerSecond;
	Rect				rectAttackrating;
	
	Rect				rectLife;
	Rect				rectLifeFull;
	Rect				rectDefense;
	Rect				rectBlocking;
	Rect				rectResFire;
	Rect				rectResPoison;
	Rect				rectResIce;
	
	Rect				rectCritChance;
	Rect				rectStunChance;
	Rect				rectKnockChance;
	Rect				rectSplintChance;
	Rect				rectIceDam;
	Rect				rectPoisonDam;
	Rect				rectFireDam;

	//Locked
	Rect	rectWinLocked;
	Rect	rectTextLocked;
	Rect	rectButtonLocked;
	Rect	rectButtonShop;
	Rect	rectLevelLocked;
	Rect	rectLevelCapLocked;

	/// <summary>
	/// The inspector values below are in boxSide units, and InitGUI multiplies each by boxSide. For
	/// example, an x of 0.5 with a 90 pixel boxSide lands at 45 pixels.
	/// </summary>
	[Header("StatPoints locked")]			
	public Rect		posWinLock;
	public	Rect	posTextLock;
	public	Rect	posButtonLock;
	public	Rect	posButtonShop;
	public Vector2		posLevelLocked;
	public Vector2		posLevelCapLocked;
	public float	fontSizeTextLock;
	public Color	colorTextLock;
	public float	fontSizeLevelCap;

	[Header("Border")]			
	public Rect		posName;
	public Rect		posLevel;
	
	[Header("Stats")]			
	public Vector2	posPointsAvaliable;
	public Rect		posStatPoints;
	public Rect		posButtonStrPlus;
	public Rect		posButtonDexPlus;
	public Rect		posButtonVitPlus;
	public Rect		posButtonSpiPlus;
	public Rect		posStr;
	public Rect		posDex;
	public Rect		posVit;
	public Rect		posSpi;
	public Vector2	posStrength;
	public Vector2	posDexterity;
	public Vector2	posVitality;
	public Vector2	posSpirituality;
	public Vector2	posMelee;
	public Vector2	posRanged;
	
	[Header("Def & Life")]			
	public Rect		posDefense;
	public Rect		posBlocking;
	public Rect		posLife;
	public Rect		posLifeFull;
	public Rect		posResFire;
	public Rect		posResBleeding;
	public Rect		posResPoison;
	
	[Header("Attack")]			
	public Rect		posDamPerSecond;
	public Rect 	posAttPerSecond;
	public Rect 	posAttackrating;
	public Rect 	posCritChance;
	public Rect 	posStunChance;
	public Rect 	posKnockChance;
	public Rect 	posSplintChance;
	public Rect 	posFireDam;
	public Rect 	posPoisonDam;
	public Rect 	posBleedChance;
	
	/// <summary>
	/// Horizontal distance, in boxSide units, from each melee value to its ranged value in the
	/// second column.
	/// </summary>
	[Header("Ranged")]			
	public float	rangedTab;
	
	[Header("Text")]	
	public Vector2 textTab;
	public	float	fontsizeText;
	public	Color	textColor;
	public Color	colorStatsText;
	public Color	colorMeleeRanged;
	
	[Header("FontSize")]		
	public	float	fontsizeName;
	public	float	fontsizeLevel;
	public	float	fontsizeStatpoints;
	public	float	fontsizeStats;
	public	float	fontsizeRes;
	public	float	fontsizeValues;
	public	float	fontsizeStatsText;
	public	float	fontsizeMeleeRanged;
	
	/// <summary>
	/// Gates both Update and OnGUI. While it is false, neither draws nor reacts to input.
	/// </summary>
	public	bool			guiActive;
	
	public	Player_Control	playerControl;
	Game_Control		gameControl;
	GUI_shop				shopControl;

	/// <summary>
	/// Sets up everything Update and OnGUI depend on: the Key labels, the three controllers and the
	/// pixel rectangles. It must run before guiActive is true. Controller lookup comes before
	/// InitGUI because InitGUI reads gameControl.boxSideDiv. Calling it again rebuilds translations
	/// and layout from the current Screen.height.
	/// </summary>
	public void Initialize () {
		keyword = new Key();
		gameControl = InstanceFinder.Find<Game_Control>();
		playerControl = InstanceFinder.Find<Player_Control>();	
		shopControl = InstanceFinder.Find<GUI_shop>();

		InitGUI ();
	}
	
	/// <summary>
	/// Handles the info overlay's mouse input here rather than in OnGUI. The toggle therefore
	/// happens once per frame on the press, not once per GUI event.
	/// </summary>
	void Update () {
        if (guiActive)
        {

            // While the info overlay is open, the next mouse press anywhere closes it, and the
            // return stops that same press from reopening it in this frame.
            if (infoActive)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    infoActive = false;
                }
                return;
            }

            // Tests the same top-left boxSide square where OnGUI draws the info button, so a press
            // there opens the overlay.
            if (Input.GetMouseButtonDown(0))
            {
                Rect rectInfo = new Rect(0f, 0f, boxSide, boxSide);
                if (rectInfo.Contains(MousePosGUI()))
                {
                    infoActive = true;
                }
            }

        }

    }

    /// <summary>
    /// Input.mousePosition counts y from the bottom of the screen and GUI rectangles count from the
    /// top, so y is flipped. With a 1080 pixel screen, a mouse y of 1000 becomes 80.
    /// </summary>
    Vector2 MousePosGUI()
    {
        return new Vector2(Input.mousePosition.x,
                    Screen.height - Input.mousePosition.y);
    }

     /// <summary>
     /// Unity calls this several times per frame for layout, input and repaint. Every value is
     /// reread from the player on each pass, and button clicks are seen on the input pass. Font
     /// sizes are written into shared skin styles just before each group of labels because the same
     /// style index is reused at different sizes.
     /// </summary>
     void OnGUI () {
		if (guiActive) {
			GUI.skin = guiSkinIblis;
			// Depth 5 decides how this panel stacks against other OnGUI panels.
			GUI.depth = 5;
			// Opening the stats sheet also opens the inventory when the inventory is off, so the two
			// panels show together.
			if (!gameControl.guiInfo[(int)eGuiMode.inventory].on)
			{
				gameControl.setGUI(eGuiMode.inventory, true);
			}

			// The wallpaper fills the top 8 by 5 boxes and the black cover fills the 5 by 5 boxes
			// beneath it.
			GUI.DrawTexture(rectCover, texBlack);
			GUI.DrawTexture(rectStatsBG, texWallPaper);

			GUI.skin.customStyles[1].fontSize = (int)(boxSide * fontsizeName);
			GUI.color = new Color (0.96f, 0.88f, 0.79f);
			GUI.Label(rectName, gameControl.playerName,"header_center");
			
			GUI.skin.customStyles[2].fontSize = (int)(boxSide * fontsizeLevel);
			// Level 7 with a level cap of 10 reads "7/10", with the cap part in a second colour.
			// With a cap of 50 or more, only "7" is shown.
			string strLvlText = $"<color=#94ff00>{playerControl.lvl}</color>";
			if (shopControl.shopInfo.levelCap < 50)
				strLvlText = $"<color=#94ff00>{playerControl.lvl}</color><color=#f06100>/{shopControl.shopInfo.levelCap}</color>";
			GUI.Label(rectLevel, strLvlText,"header_right");
			
			string	strStatPoints;
			// Starts as the player's unspent points and may be lowered by the cap below. This
			// value, not avaliable itself, decides which button set is drawn.
			int statPointsLeft = playerControl.statPoints.avaliable;
			bool capStat = false;
			if (shopControl.shopInfo.levelCap > 0)
			{
				// Worked example: cap 10 and 5 points per level give (10 - 1) * 5 = 45 allowed. If
				// 40 are already spent across the four stats, statPointsMax is 5. With 8 unspent
				// this shows "5 (8)" and only 5 can be spent. With 45 spent, max is 0, capStat is
				// set and "0 (8)" is shown.
				int LvlCapSP = (shopControl.shopInfo.levelCap - 1) * playerControl.init.statPointPerLevel;
				int wearSP = playerControl.statPoints.dex + playerControl.statPoints.str +
							playerControl.statPoints.vit + playerControl.statPoints.spi;
				int statPointsMax = LvlCapSP - wearSP;
				if (statPointsMax < statPointsLeft)
				{
					// Points exist but the cap allows none, so the buttons switch to the capped
					// look that opens the locked overlay.
					if (statPointsMax <= 0)
						capStat = true;
					strStatPoints =$"<color=#94ff00>{statPointsMax}</color> <color=#f06100>({statPointsLeft})</color>";
					statPointsLeft = statPointsMax;
				}
				else
				strStatPoints =$"<color=#94ff00>{statPointsLeft}</color>";
			}
			else
			strStatPoints =$"<color=#94ff00>{statPointsLeft}</color>";
			GUI.skin.customStyles[6].fontSize = (int)(boxSide * fontsizeStatpoints);
			GUI.Label(rectStatPoints, strStatPoints, "bold_left");

			// Stat buttons, attribute captions and attribute values are drawn only while the
			// locked overlay is closed.
			if (!lowLevelCap)
			{
				if (statPointsLeft > 0)
				{
					GUI.color = Color.white;
					// The else-if chain stops at the first button that reports a click, so one
					// click raises exactly one stat by one and takes one from avaliable before
					// UpdateStats recomputes the player.
					if (GUI.Button(rectButtonStrPlus, texButtonPlusOn, "button"))
					{
						gameControl.SfxPlay(eUIsoundType.skillUp, eUIspeakerType.ambient, null);
						playerControl.statPoints.str++;
						playerControl.statPoints.avaliable -= 1;
						playerControl.UpdateStats();
					}
					else if (GUI.Button(rectButtonDexPlus, texButtonPlusOn, "button"))
					{
						gameControl.SfxPlay(eUIsoundType.skillUp, eUIspeakerType.ambient, null);
						playerControl.statPoints.dex++;
						playerControl.statPoints.avaliable -= 1;
						playerControl.UpdateStats();
					}
					else if (GUI.Button(rectButtonVitPlus, texButtonPlusOn, "button"))
					{
						gameControl.SfxPlay(eUIsoundType.skillUp, eUIspeakerType.ambient, null);
						playerControl.statPoints.vit++;
						playerControl.statPoints.avaliable--;
						// A player who was at full life is set back to lifeMax after UpdateStats.
						// Full health therefore follows any new maximum, while a wounded player
						// keeps their current life.
						if (playerControl.life == playerControl.lifeMax)
						{
							playerControl.UpdateStats();
							playerControl.life = playerControl.lifeMax;
						}
						else
						playerControl.UpdateStats();
					}
					else if (GUI.Button(rectButtonSpiPlus, texButtonPlusOn, "button"))
					{
						gameControl.SfxPlay(eUIsoundType.skillUp, eUIspeakerType.ambient, null);
						playerControl.statPoints.spi++;
						playerControl.statPoints.avaliable -= 1;
						playerControl.UpdateStats();
					}
				}

				else if (statPointsLeft <= 0 && !capStat)
				{
					// Reached when no points remain and the cap is not the reason. The buttons
					// draw in their off look, and clicking them changes nothing.
					GUI.color = Color.white;
					if (GUI.Button(rectButtonStrPlus, texButtonPlusOff, "button"))
					{

					}
					else if (GUI.Button(rectButtonDexPlus, texButtonPlusOff, "button"))
					{}
					else if (GUI.Button(rectButtonVitPlus, texButtonPlusOff, "button"))
					{}
					else if (GUI.Button(rectButtonSpiPlus, texButtonPlusOff, "button"))
					{}
				}

				else if (capStat)
				{
					// A click on any capped button sets lowLevelCap, so the overlay appears from
					// the next pass on. The || stops at the first button that reports the click.
					GUI.color = Color.white;
					if (GUI.Button(rectButtonStrPlus, texButtonPlusCapOff, "button") ||
						GUI.Button(rectButtonDexPlus, texButtonPlusCapOff, "button") ||
						GUI.Button(rectButtonSpiPlus, texButtonPlusCapOff, "button") ||
						GUI.Button(rectButtonVitPlus, texButtonPlusCapOff, "button"))
					{
						lowLevelCap = true;
					}
				}

				// Captions and values share style 7, so its font size is set for the captions
				// first and then reset for the values.
				GUI.skin.customStyles[8].fontSize = (int)(boxSide * fontsizeStatsText);
				GUI.color = colorStatsText;
				GUI.Label(rectPointsAvaliable, keyword.avaliable, "bold_right");
				
				GUI.skin.customStyles[7].fontSize = (int)(boxSide * fontsizeStatsText);
				GUI.Label(rectStrength, keyword.strength, "bold_center");
				GUI.Label(rectDexterity, keyword.dexterity, "bold_center");
				GUI.Label(rectVitality, keyword.vitality, "bold_center");
				GUI.Label(rectSpirituality, keyword.spirituality, "bold_center");

				GUI.skin.customStyles[7].fontSize = (int)(boxSide * fontsizeStats);
				GUI.color = new Color (0.8f, 0.8f, 0.8f);
				// The :0 format rounds to a whole number, so 12.6 is shown as 13.
				GUI.Label(rectStr, $"{playerControl.str:0}", "bold_center");
				GUI.Label(rectDex, $"{playerControl.dex:0}", "bold_center");
				GUI.Label(rectVit, $"{playerControl.vit:0}", "bold_center");
				GUI.Label(rectSpi, $"{playerControl.spi:0}", "bold_center");
			}
			// From here on, life, defence and resistances are drawn whether or not the locked
			// overlay is open.
			GUI.skin.customStyles[7].fontSize = (int)(boxSide * fontsizeRes);
			GUI.color = new Color (0.71f, 0.63f, 0.45f);
			GUI.Label(rectLife, $"{playerControl.life:0}", "bold_center");

			GUI.skin.customStyles[7].fontSize = (int)(boxSide * fontsizeRes);
			GUI.color = new Color (0.41f, 0.33f, 0.15f);
			GUI.Label(rectLifeFull, $"{playerControl.lifeMax:0}", "bold_center");
			
			GUI.color = new Color (0.71f, 0.63f, 0.45f);
			GUI.Label(rectDefense, $"{playerControl.defense.rating:0}", "bold_center");
			GUI.color = new Color (1f, 0.2f, 1f);
			GUI.Label(rectBlocking, $"{playerControl.cast.force:0}", "bold_center");
			
			GUI.color = new Color (0.39f, 0.56f, 0.62f);
			// The ✠ prefix marks a value that exactly equals its maximum from playerControl.init.
			// The comparison is exact equality, so a value just under the maximum gets no mark.
			if (playerControl.resistFire == playerControl.init.resistFireMax)
			GUI.Label(rectResFire, $"✠{playerControl.resistFire:0}%", "bold_center");
			else
			GUI.Label(rectResFire, $"{playerControl.resistFire:0}%", "bold_center");	
			
			if (playerControl.poisonCure == playerControl.init.resistPoisonMax)
			GUI.Label(rectResPoison, $"✠{playerControl.poisonCure:0}%", "bold_center");
			else
			GUI.Label(rectResPoison, $"{playerControl.poisonCure:0}%", "bold_center");	
			
			if (playerControl.resistIce == playerControl.init.resistIceMax)
			GUI.Label(rectResIce, $"✠{playerControl.resistIce:0}%", "bold_center");
			else
			GUI.Label(rectResIce, $"{playerControl.resistIce:0}%", "bold_center");	
			
			
			GUI.skin.customStyles[7].fontSize = (int)(boxSide * fontsizeMeleeRanged);
			GUI.color = colorMeleeRanged;
			GUI.Label(rectMelee, keyword.melee, "bold_center");
			GUI.Label(rectRanged, keyword.ranged, "bold_center");
			
			// Each caption sits at a fixed x and at its value row's top plus textTab.y. Moving a
			// value rectangle vertically moves its caption with it.
			GUI.skin.customStyles[3].fontSize = (int)(boxSide * fontsizeText);//normal_left
			GUI.color = textColor;
			GUI.Label(new Rect( textTab.x * boxSide, rectDamPerSecond.yMin + textTab.y * boxSide, 0, 0),keyword.damagePerSecond, "normal_left");		
			GUI.Label(new Rect( textTab.x * boxSide, rectAttPerSecond.yMin + textTab.y * boxSide, 0, 0),keyword.attacksPerSecond, "normal_left");		
			GUI.Label(new Rect( textTab.x * boxSide, rectAttackrating.yMin + textTab.y * boxSide, 0, 0),keyword.attackRating, "normal_left");	
			GUI.Label(new Rect( textTab.x * boxSide, rectCritChance.yMin + textTab.y * boxSide, 0, 0), keyword.critChance, "normal_left");
			GUI.Label(new Rect( textTab.x * boxSide, rectStunChance.yMin + textTab.y * boxSide, 0, 0), keyword.stunChance, "normal_left");	
			GUI.Label(new Rect( textTab.x * boxSide, rectKnockChance.yMin + textTab.y * boxSide, 0, 0), keyword.knockBackChance, "normal_left");
			GUI.Label(new Rect( textTab.x * boxSide, rectSplintChance.yMin + textTab.y * boxSide, 0, 0), keyword.splinterChance, "normal_left");
			GUI.Label(new Rect( textTab.x * boxSide, rectFireDam.yMin + textTab.y * boxSide, 0, 0),keyword.fireDamage, "normal_left");
			GUI.Label(new Rect( textTab.x * boxSide, rectPoisonDam.yMin + textTab.y * boxSide, 0, 0), keyword.poisonDamage, "normal_left");
			GUI.Label(new Rect( textTab.x * boxSide, rectIceDam.yMin + textTab.y * boxSide, 0, 0), keyword.iceDamage, "normal_left");
			
			// Shows the fist attack unless a melee weapon is equipped, in which case the melee
			// attack's values fill the first column.
			int indAtt = (int)eAttackMode.fist;			
			if(playerControl.attEquip[(int)eAttackMode.melee].weapon)indAtt=(int)eAttackMode.melee;
			GUI.skin.customStyles[7].fontSize = (int)(boxSide * fontsizeValues);//bold_center
			GUI.color = Color.white;
			// Damage is divided by speed, and attacks per second is 1/speed. For example, damMin
			// 12, damMax 20 and speed 0.5 show "24 - 40" and "2.0".
			GUI.Label(rectDamPerSecond, $"{playerControl.attack[indAtt].damMin/playerControl.attack[indAtt].speed:0} - {playerControl.attack[indAtt].damMax/playerControl.attack[indAtt].speed:0}", "bold_center");
			if (playerControl.attack [indAtt].speed == playerControl.init.attackSpeedMeleeMax)
			GUI.Label(rectAttPerSecond, $"✠{1.0f/playerControl.attack[indAtt].speed:0.0}", "bold_center");
			else
			GUI.Label(rectAttPerSecond, $"{1.0f/playerControl.attack[indAtt].speed:0.0}", "bold_center");
			
			GUI.Label(rectAttackrating, $"{playerControl.attack[indAtt].rating:0}", "bold_center");
			
			if (playerControl.attack[indAtt].chanceToCrit == playerControl.init.chanceToCritMeleeMax)
			GUI.Label(rectCritChance, $"✠{playerControl.attack[indAtt].chanceToCrit:0}%", "bold_center");
			else
			GUI.Label(rectCritChance, $"{playerControl.attack[indAtt].chanceToCrit:0}%", "bold_center");
			
			if (playerControl.attack [indAtt].stunChance == playerControl.init.stunChanceMax)
			GUI.Label(rectStunChance, $"✠{playerControl.attack[indAtt].stunChance:0}%", "bold_center");
			else
			GUI.Label(rectStunChance, $"{playerControl.attack[indAtt].stunChance:0}%", "bold_center");
			
			if (playerControl.attack [indAtt].knockBack == playerControl.init.knockBackChanceMax)
			GUI.Label(rectKnockChance, $"✠{playerControl.attack[indAtt].knockBack:0}%", "bold_center");
			else
			GUI.Label(rectKnockChance, $"{playerControl.attack[indAtt].knockBack:0}%", "bold_center");
			
			if (playerControl.attack [indAtt].splinterChance == playerControl.init.splinterChanceMax)
			GUI.Label(rectSplintChance, $"✠{playerControl.attack[indAtt].splinterChance:0}%", "bold_center");
			else
			GUI.Label(rectSplintChance, $"{playerControl.attack[indAtt].splinterChance:0}%", "bold_center");
			
			GUI.Label(rectFireDam, $"{playerControl.attack[indAtt].damFire:0}", "bold_center");
			GUI.Label(rectPoisonDam, $"{playerControl.attack[indAtt].damPoison:0}", "bold_center");
			GUI.Label(rectIceDam, $"{playerControl.attack[indAtt].damIce:0}", "bold_center");
			// The ranged column repeats each attack row shifted right by rangedTab boxes, using
			// the ranged maximums for speed and crit.
			if(playerControl.attEquip[(int)eAttackMode.ranged].weapon)
			{
				GUI.Label(new Rect(rectDamPerSecond.x + rangedTab * boxSide, rectDamPerSecond.y, rectDamPerSecond.width, rectDamPerSecond.height), $"{playerControl.attack[(int)eAttackMode.ranged].damMin/playerControl.attack[(int)eAttackMode.ranged].speed:0} - {playerControl.attack[(int)eAttackMode.ranged].damMax/playerControl.attack[(int)eAttackMode.ranged].speed:0}", "bold_center");
				if (playerControl.attack [(int)eAttackMode.ranged].speed == playerControl.init.attackSpeedRangedMax)
				GUI.Label(new Rect(rectAttPerSecond.x + rangedTab * boxSide, rectAttPerSecond.y, rectAttPerSecond.width, rectAttPerSecond.height), $"✠{1.0f/playerControl.attack[(int)eAttackMode.ranged].speed:0.0}", "bold_center");
				else
				GUI.Label(new Rect(rectAttPerSecond.x + rangedTab * boxSide, rectAttPerSecond.y, rectAttPerSecond.width, rectAttPerSecond.height), $"{1.0f/playerControl.attack[(int)eAttackMode.ranged].speed:0.0}", "bold_center");
				
				GUI.Label(new Rect(rectAttackrating.x + rangedTab * boxSide, rectAttackrating.y, rectAttackrating.width, rectAttackrating.height), $"{playerControl.attack[(int)eAttackMode.ranged].rating:0}", "bold_center");
				
				if (playerControl.attack[(int)eAttackMode.ranged].chanceToCrit == playerControl.init.chanceToCritRangedMax)
				GUI.Label(new Rect(rectCritChance.x + rangedTab * boxSide, rectCritChance.y, rectCritChance.width, rectCritChance.height), $"✠{playerControl.attack[(int)eAttackMode.ranged].chanceToCrit:0}%", "bold_center");
				else
				GUI.Label(new Rect(rectCritChance.x + rangedTab * boxSide, rectCritChance.y, rectCritChance.width, rectCritChance.height), $"{playerControl.attack[(int)eAttackMode.ranged].chanceToCrit:0}%", "bold_center");
				
				if (playerControl.attack [(int)eAttackMode.ranged].stunChance == playerControl.init.stunChanceMax)
				GUI.Label(new Rect(rectStunChance.x + rangedTab * boxSide, rectStunChance.y, rectStunChance.width, rectStunChance.height), $"✠{playerControl.attack[(int)eAttackMode.ranged].stunChance:0}%", "bold_center");
				else
				GUI.Label(new Rect(rectStunChance.x + rangedTab * boxSide, rectStunChance.y, rectStunChance.width, rectStunChance.height), $"{playerControl.attack[(int)eAttackMode.ranged].stunChance:0}%", "bold_center");
				
				if (playerControl.attack[(int)eAttackMode.ranged].knockBack == playerControl.init.knockBackChanceMax)
				GUI.Label(new Rect(rectKnockChance.x + rangedTab * boxSide, rectKnockChance.y, rectKnockChance.width, rectKnockChance.height), $"✠{playerControl.attack[(int)eAttackMode.ranged].knockBack:0}%", "bold_center");
				else
				GUI.Label(new Rect(rectKnockChance.x + rangedTab * boxSide, rectKnockChance.y, rectKnockChance.width, rectKnockChance.height), $"{playerControl.attack[(int)eAttackMode.ranged].knockBack:0}%", "bold_center");
				
				if (playerControl.attack [(int)eAttackMode.ranged].splinterChance == playerControl.init.splinterChanceMax)
				GUI.Label(new Rect(rectSplintChance.x + rangedTab * boxSide, rectSplintChance.y, rectSplintChance.width, rectSplintChance.height), $"✠{playerControl.attack[(int)eAttackMode.ranged].splinterChance:0}%", "bold_center");
				else
				GUI.Label(new Rect(rectSplintChance.x + rangedTab * boxSide, rectSplintChance.y, rectSplintChance.width, rectSplintChance.height), $"{playerControl.attack[(int)eAttackMode.ranged].splinterChance:0}%", "bold_center");
				
				GUI.Label(new Rect(rectFireDam.x + rangedTab * boxSide, rectFireDam.y, rectFireDam.width, rectFireDam.height), $"{playerControl.attack[(int)eAttackMode.ranged].damFire:0}", "bold_center");
				GUI.Label(new Rect(rectPoisonDam.x + rangedTab * boxSide, rectPoisonDam.y, rectPoisonDam.width, rectPoisonDam.height), $"{playerControl.attack[(int)eAttackMode.ranged].damPoison:0}", "bold_center");
				GUI.Label(new Rect(rectIceDam.x + rangedTab * boxSide, rectIceDam.y, rectIceDam.width, rectIceDam.height), $"{playerControl.attack[(int)eAttackMode.ranged].damIce:0}", "bold_center");
			}else{
				// Without a ranged weapon, only the damage row of the second column shows text.
				GUI.Label(new Rect(rectDamPerSecond.x + rangedTab * boxSide, rectDamPerSecond.y, rectDamPerSecond.width, rectDamPerSecond.height), $"no Weapon", "bold_center");
			}

			// The locked overlay takes the place of the info button, so the info button is drawn
			// only while the overlay is closed.
			if (lowLevelCap)
			{
				GUI.color = new Color(1,1,1,0.85f);
				// Dims the panel from 3 boxes down to the bottom of the screen at 85 percent
				// opacity, leaving the name and level header visible.
				GUI.DrawTexture(new Rect(0,3 * boxSide, 5 * boxSide, Screen.height),texBlack);
				
				GUI.color = Color.white;
				GUI.DrawTexture(rectWinLocked, texNoLevelCapBG);
				
				GUI.color = colorTextLock;
				GUI.skin.customStyles[6].fontSize = (int)(boxSide * fontSizeLevelCap);
				// Puts the player's level on the left and the shop's level cap on the right, each
				// in the colour used by the header level text.
				GUI.Label(rectLevelLocked, $"<color=#94ff00>{playerControl.lvl}</color> ← {keyword.yourLevel}", "bold_left");
				GUI.skin.customStyles[8].fontSize = (int)(boxSide * fontSizeLevelCap);
				GUI.Label(rectLevelCapLocked, $"{keyword.levelCap} → <color=#f06100>{shopControl.shopInfo.levelCap}</color>", "bold_right");
				GUI.skin.customStyles[7].fontSize = (int)(boxSide * fontSizeTextLock);
				GUI.Label(rectTextLocked, keyword.increaseLevelCap, "bold_center");
				
				GUI.color = Color.white;
				if (GUI.Button(rectButtonLocked,texBtClose, "button"))
				{
					lowLevelCap = false;
				}
				// Closes the overlay, turns off the inventory and stats screens, and opens the
				// shop from the menu. The game is saved only when the current dungeon is the hub.
				if (GUI.Button(rectButtonShop,texBtShop, "button"))
				{
					lowLevelCap = false;
					gameControl.setGUI(eGuiMode.inventory, false);
					gameControl.setGUI(eGuiMode.stats,false);
					shopControl.InitShop(eShopFrom.menue,0f,0);
					if (gameControl.dungeon.type == eLevelType.hub)
					gameControl.SaveGame();
				}
			}
			else
			{
				// With hints on, the stronger info icon pulses. With hints off, a plain icon is
				// drawn at full brightness.
				if (!gameControl.gameSettings.showHints)
				{
					GUI.color = Color.white;
					GUI.DrawTexture(new Rect(0, 0, boxSide, boxSide),texBtInfo, ScaleMode.StretchToFill,true);
				}
				else
				{
					// (sin + 2) / 3 keeps the brightness between 1/3 and 1. A sine of 1 gives 1.0
					// and a sine of -1 gives about 0.33, with one cycle roughly every 1.26
					// seconds.
					float pulsGui = (Mathf.Sin (Time.time * 5f) + 2f) / 3f;
					GUI.color = new Color (pulsGui, pulsGui, pulsGui,1f);
					GUI.DrawTexture(new Rect(0, 0, boxSide, boxSide),texBtInfoStrong, ScaleMode.StretchToFill,true);
				}	
				GUI.color = Color.white;
				if (infoActive)
				{
					// The info picture covers the left 8 boxes from top to bottom and is drawn
					// last, so it lies over the panel.
					GUI.DrawTexture(new Rect(0, 0, 8 * boxSide, Screen.height),texInfo, ScaleMode.StretchToFill,true);
				}
			}


		}
	}
		
	/// <summary>
	/// Converts every layout value from boxSide units to pixels once. A later change to screen
	/// height or inspector values is not seen until this runs again through Initialize.
	/// </summary>
	void InitGUI () {
		// With a 1080 pixel screen and boxSideDiv of 12, boxSide is 90, so the panel is 450 pixels
		// wide.
		boxSide = Screen.height / gameControl.boxSideDiv;
		
		rectWindow = new Rect(0,0, 5 * boxSide, Screen.height);
		rectName = new Rect(posName.x * boxSide, posName.y * boxSide, posName.width * boxSide, posName.height * boxSide);
		rectLevel = new Rect(posLevel.x * boxSide, posLevel.y * boxSide, posLevel.width * boxSide, posLevel.height * boxSide);
		rectStatPoints = new Rect(posStatPoints.x * boxSide, posStatPoints.y * boxSide, posStatPoints.width * boxSide, posStatPoints.height * boxSide);
		
		rectStr = new Rect(posStr.x * boxSide, posStr.y * boxSide, posStr.width * boxSide, posStr.height * boxSide);
		rectDex = new Rect(posDex.x * boxSide, posDex.y * boxSide, posDex.width * boxSide, posDex.height * boxSide);
		rectVit = new Rect(posVit.x * boxSide, posVit.y * boxSide, posVit.width * boxSide, posVit.height * boxSide);
		rectSpi = new Rect(posSpi.x * boxSide, posSpi.y * boxSide, posSpi.width * boxSide, posSpi.height * boxSide);
		
		rectButtonStrPlus = new Rect(posButtonStrPlus.x * boxSide, posButtonStrPlus.y * boxSide, posButtonStrPlus.width * boxSide, posButtonStrPlus.height * boxSide);
		rectButtonDexPlus = new Rect(posButtonDexPlus.x * boxSide, posButtonDexPlus.y * boxSide, posButtonDexPlus.width * boxSide, posButtonDexPlus.height * boxSide);
		rectButtonVitPlus = new Rect(posButtonVitPlus.x * boxSide, posButtonVitPlus.y * boxSide, posButtonVitPlus.width * boxSide, posButtonVitPlus.height * boxSide);
		rectButtonSpiPlus = new Rect(posButtonSpiPlus.x * boxSide, posButtonSpiPlus.y * boxSide, posButtonSpiPlus.width * boxSide, posButtonSpiPlus.height * boxSide);
		
		rectDamPerSecond = new Rect(posDamPerSecond.x * boxSide, posDamPerSecond.y * boxSide, posDamPerSecond.width * boxSide, posDamPerSecond.height * boxSide);
		rectAttPerSecond = new Rect(posAttPerSecond.x * boxSide, posAttPerSecond.y * boxSide, posAttPerSecond.width * boxSide, posAttPerSecond.height * boxSide);
		rectAttackrating = new Rect(posAttackrating.x * boxSide, posAttackrating.y * boxSide, posAttackrating.width * boxSide, posAttackrating.height * boxSide);
		
		rectLife = new Rect(posLife.x * boxSide, posLife.y * boxSide, posLife.width * boxSide, posLife.height * boxSide);
		rectLifeFull = new Rect(posLifeFull.x * boxSide, posLifeFull.y * boxSide, posLifeFull.width * boxSide, posLifeFull.height * boxSide);
		rectDefense = new Rect(posDefense.x * boxSide, posDefense.y * boxSide, posDefense.width * boxSide, posDefense.height * boxSide);
		rectBlocking = new Rect(posBlocking.x * boxSide, posBlocking.y * boxSide, posBlocking.width * boxSide, posBlocking.height * boxSide);
		rectResFire = new Rect(posResFire.x * boxSide, posResFire.y * boxSide, posResFire.width * boxSide, posResFire.height * boxSide);
		rectResPoison = new Rect(posResPoison.x * boxSide, posResPoison.y * boxSide, posResPoison.width * boxSide, posResPoison.height * boxSide);
		// The ice resistance row takes its position from posResBleeding, and further down the ice
		// damage row takes posBleedChance. Those two inspector fields move the ice rows.
		rectResIce = new Rect(posResBleeding.x * boxSide, posResBleeding.y * boxSide, posResBleeding.width * boxSide, posResBleeding.height * boxSide);
		
		rectCritChance = new Rect(posCritChance.x * boxSide, posCritChance.y * boxSide, posCritChance.width * boxSide, posCritChance.height * boxSide);
		rectStunChance = new Rect(posStunChance.x * boxSide, posStunChance.y * boxSide, posStunChance.width * boxSide, posStunChance.height * boxSide);
		rectKnockChance = new Rect(posKnockChance.x * boxSide, posKnockChance.y * boxSide, posKnockChance.width * boxSide, posKnockChance.height * boxSide);
		rectSplintChance = new Rect(posSplintChance.x * boxSide, posSplintChance.y * boxSide, posSplintChance.width * boxSide, posSplintChance.height * boxSide);
		rectIceDam = new Rect(posBleedChance.x * boxSide, posBleedChance.y * boxSide, posBleedChance.width * boxSide, posBleedChance.height * boxSide);
		rectPoisonDam = new Rect(posPoisonDam.x * boxSide, posPoisonDam.y * boxSide, posPoisonDam.width * boxSide, posPoisonDam.height * boxSide);
		rectFireDam = new Rect(posFireDam.x * boxSide, posFireDam.y * boxSide, posFireDam.width * boxSide, posFireDam.height * boxSide);

		//Locked
		rectWinLocked = new Rect(posWinLock.xMin * boxSide, posWinLock.yMin * boxSide,
					posWinLock.width * boxSide, posWinLock.height * boxSide);
		rectTextLocked = new Rect(posTextLock.xMin * boxSide, posTextLock.yMin * boxSide,
					posTextLock.width * boxSide, posTextLock.height * boxSide);
		// Only the top-left corner comes from the inspector. Both overlay buttons are fixed at 2
		// by 1 boxes.
		rectButtonLocked = new Rect(posButtonLock.xMin * boxSide, posButtonLock.yMin * boxSide,
					2 * boxSide, boxSide);
		rectButtonShop = new Rect(posButtonShop.xMin * boxSide, posButtonShop.yMin * boxSide,
					2 * boxSide, boxSide);
		// These label rectangles have zero width and height, so only their anchor point comes from
		// the layout values.
		rectLevelLocked = new Rect(posLevelLocked.x * boxSide, posLevelLocked.y * boxSide,
					 0, 0);
		rectLevelCapLocked = new Rect(posLevelCapLocked.x * boxSide, posLevelCapLocked.y * boxSide,
					 0, 0);

		// The cover starts at 8 boxes down, where the wallpaper ends, so the two stack into one 5
		// box wide column.
		rectCover = new Rect(0,8 * boxSide, 5 * boxSide, 5 * boxSide);
		rectStatsBG = new Rect(0,0, 5 * boxSide, 8 * boxSide);
		
		rectPointsAvaliable = new Rect(posPointsAvaliable.x * boxSide, posPointsAvaliable.y * boxSide, 0, 0);
		rectStrength = new Rect(posStrength.x * boxSide, posStrength.y * boxSide, 0, 0);
		rectDexterity = new Rect(posDexterity.x * boxSide, posDexterity.y * boxSide, 0, 0);
		rectVitality = new Rect(posVitality.x * boxSide, posVitality.y * boxSide, 0, 0);
		rectSpirituality = new Rect(posSpirituality.x * boxSide, posSpirituality.y * boxSide, 0, 0);
		rectMelee = new Rect(posMelee.x * boxSide, posMelee.y * boxSide, 0, 0);
		rectRanged = new Rect(posRanged.x * boxSide, posRanged.y * boxSide, 0, 0);
	}
}
