/*
 * Builds and draws item tooltip windows: a main window for a chosen item and, when there is one, a
 * second window for the item equipped in the same body slot. Initialize must run first, because it
 * creates the localized Key strings, the per-window header and detail lists, and the screen unit
 * boxSide. ShowItemInfo records where the item came from, picks the comparison item and calls
 * CreateItemInfo, which fills header[i], details[i] and rectWindow[i] with rich-text lines for
 * each window. OnGUI then only paints those cached lines on repaint events while toggleInfo has
 * switched display on, so the text stays fixed until ShowItemInfo runs again.
 */
using System.Collections.Generic;
using UnityEngine;

public class item_info : MonoBehaviour {
    #region Variables
    [HeaderAttribute("Colors")]
    public Color[]                          colorItemQuality;
	public Color 						    colorAttribute;
	/// <summary>
	/// Indexed by (int)eDamageType, so it needs entries for physic, fire, poison and ice. The
	/// weapon damage line and the fire, poison and ice affix lines read from it.
	/// </summary>
	public Color[]						    colorDamageType;
	/// <summary>
	/// Used for a requirement number that the player's current stat or level does not reach;
	/// numbers that are met use colorAttribute instead.
	/// </summary>
	public Color 							colorRequirement;
	public Color 							colorSet;
	/// <summary>
	/// Set member names use colorSetItemEquiped when the member's ID is in the equipped set record,
	/// and this color otherwise.
	/// </summary>
	public Color 							colorSetItem;
	public Color 							colorSetItemEquiped;
	public Color 							colorText;
	
    [HeaderAttribute("Fontsize")]
	public float 							fontSizeText;
    public float                            fontSizeHeader;

    /// <summary>
    /// Localized labels, created in Initialize, so the strings reflect the language that was active
    /// at that call.
    /// </summary>
    private Key                             keyword;
	/// <summary>
	/// Window titles indexed by windowTypeIndex: 0 inventory, 1 equipped, 2 stash, 3 loot, 4
	/// merchant, 5 gambler. The compare window always uses index 1.
	/// </summary>
	private string[] 						windowHeader;

	/// <summary>
	/// Set only by toggleInfo; OnGUI draws nothing while it is false, but the cached text is kept.
	/// </summary>
	private bool 							guiActive;
	/// <summary>
	/// Holds one or two items: index 0 is the shown item and index 1 the equipped item it is
	/// compared with. The same index selects header, details and rectWindow.
	/// </summary>
	private List<ItemClass> 				infoItem;
	private ItemClass 						compareItem;
	/// <summary>
	/// Layout unit in pixels, computed once in Initialize from the screen height; the sizes, fonts
	/// and offsets here are multiples of it.
	/// </summary>
	private float 							boxSide;

	private Rect[] 							rectWindow;
	private Rect 							rectUnidentified;
	/// <summary>
	/// In boxSide units: xMin is an offset from the main window's horizontal centre, and yMin is
	/// measured from the window's top.
	/// </summary>
	public Rect						        posUnidentified;
	private Rect 							rectUnidentifiedText;
	/// <summary>
	/// Only y is read, as the distance in boxSide units from the window top to the unidentified
	/// hint text.
	/// </summary>
	public Vector2							posUnidentifiedText;

	public Texture2D 						texUnidentified;
	/// <summary>
	/// Top-left corner of the compare window: the left screen edge for inventory items, or the
	/// right five-box column for stash, loot, merchant and gambler items.
	/// </summary>
	private Vector2 						compareWindowOrigin;
	private int 							windowTypeIndex;
	/// <summary>
	/// Per-window line lists rebuilt by CreateItemInfo. OnGUI draws the header lines first and
	/// places the details below however many header lines there are.
	/// </summary>
	private List<string>[] 					details;
	private List<string>[] 					header;

	private Texture2D 						texWallpaper;
	public Texture2D 						texInfo;
    public Texture2D                        texInfoUnique;
	public Texture2D 						texCompare;

	public GUISkin 							guiSkinIblis;
	public Player_Control 					playerControl;

	private GUI_Inventory 					inventoryControl;
	private Game_Control 					gameControl;

	private bool							isGambler;
	private bool							isMerchant;
    private bool                            isUnique;
	private bool 							isUnidentifiedInventory;
	private bool 							isUnidentifiedGambler;
	private bool 							isUnidentifiedLoot;
	private bool 							isUnidentifiedStash;
	#endregion	
	
	#region Variables
	public float 							heightHeader;			// Height of header in boxSide
	public float 							heightHeaderline;		// Height of lines in boxSide
	public float 							heightInfo;				// Height of additional info in boxSide
	public float	 						heightInfoLine;			// Height of additional info lines in boxSide
    #endregion
    
	/// <summary>
	/// Must run before ShowItemInfo or toggleInfo(true), since it creates every list and array the
	/// other methods index into. Calling it again replaces them and recomputes boxSide for the
	/// current screen height.
	/// </summary>
	public void Initialize() {
		keyword = new Key();
		int itemTypeCount = System.Enum.GetNames(typeof(eItemType)).Length;
		keyword.itemType = new string[itemTypeCount];
		// Casting i back to the enum assumes the values run from 0 without gaps, because
		// CreateItemInfo indexes these arrays with (int)type and (int)wType.
		for (int i = 0; i < itemTypeCount; i++) {
            keyword.itemType[i] = Localization.Translate("enum.itemType." + ((eItemType)i).ToString());
		}
		
		int weaponTypeCount = System.Enum.GetNames(typeof(eWeaponType)).Length;
		keyword.weaponType = new string[weaponTypeCount];
		for (int i = 0; i < weaponTypeCount; i++) {
		    keyword.weaponType[i] = Localization.Translate("enum.weaponType." + ((eWeaponType)i).ToString());
		}
		
		// This order fixes what windowTypeIndex means. ShowItemInfo casts eItemFrom straight to an
		// index here for stash, loot, merchant and gambler, so those enum values must be 2 to 5 in
		// this order.
		windowHeader = new string[6] { keyword.itemPlaceInventory, keyword.itemPlaceEquip, keyword.itemPlaceStash, keyword.itemPlaceLoot, keyword.itemPlaceMerchant, keyword.itemPlaceGambler };
		details = new List<string>[2];
		details[0] = new List<string>();
		details[1] = new List<string>();
		
		header = new List<string>[2];
		header[0] = new List<string>();
		header[1] = new List<string>();
		
		inventoryControl = InstanceFinder.Find<GUI_Inventory>();
		gameControl = InstanceFinder.Find<Game_Control>();
		// Example: with a screen height of 1080 and boxSideDiv 18, boxSide is 60, so the five-box
		// side columns used for layout are 300 pixels wide.
		boxSide = Screen.height / gameControl.boxSideDiv;
		
		rectWindow = new Rect[2];
		rectWindow[0] = new Rect();
		rectWindow[1] = new Rect();
		infoItem = new List<ItemClass>();
	}
	
	void OnGUI() {
		// Layout and input events are skipped, so all drawing happens in the repaint pass; nothing
		// drawn here reacts to clicks.
		if (Event.current.type != EventType.Repaint) return;
		
		if (guiActive) {
			GUI.skin = guiSkinIblis;
			// Depth orders this script's GUI against other scripts' GUI calls; lower depth draws
			// on top.
			GUI.depth = 4;
			
			for (int i = 0; i < infoItem.Count; i++) {
				// Inside the group, rectangles are relative to the window's top-left corner.
				GUI.BeginGroup(rectWindow[i]);
				
				// Only the main window switches to the unique wallpaper; the compare window always
				// uses texCompare.
				if (i == 0) {
                    if (isUnique) { texWallpaper = texInfoUnique;   }
					else          { texWallpaper = texInfo;         }
				}
				else { texWallpaper = texCompare; }
				
				GUI.color = Color.white;
				GUI.DrawTexture(new Rect(0, 0, rectWindow[i].width, rectWindow[i].height), texWallpaper);
				
				// Custom style 1 serves both the title and the item name lines. It is resized just
				// before each use, first for the title and then again below for the names.
				GUI.skin.customStyles[1].fontSize = (int)(boxSide*fontSizeText);
				if (i == 0) {
					GUI.Label(new Rect(0, 0f, rectWindow[i].width, boxSide*.5f), windowHeader[windowTypeIndex], "header_center");
				}
				else GUI.Label(new Rect(0, 0f, rectWindow[i].width, boxSide * .5f), windowHeader[1], "header_center");

				GUI.skin.customStyles[1].fontSize = (int)(boxSide*fontSizeHeader);
				for (int j = 0; j < header[i].Count; j++) {
					// Zero-size rects anchor each line at the window's horizontal centre. Line j
					// sits j times heightHeaderline boxes below the first, which starts
					// heightHeader boxes from the top.
					GUI.Label(new Rect(rectWindow[i].width * .5f, heightHeader*boxSide +heightHeaderline*j*boxSide, 0, 0), header[i][j], "header_center");
				}

				GUI.skin.customStyles[7].fontSize = (int)(boxSide * fontSizeText);
				
				GUI.color = new Color(.75f,.65f,.44f);
				for(int j = 0; j < details[i].Count; j++) {
					GUI.Label(new Rect(rectWindow[i].width *.5f, heightInfo * boxSide + header[i].Count * heightHeaderline * boxSide + j * boxSide * heightInfoLine, 0, 0), details[i][j], "bold_center");
				}
				// Show not Identified
				string unidentifyStr = string.Empty;
				// Only the main window can show the unidentified hint. ShowItemInfo sets at most
				// one of these flags, so at most one text applies.
				if (i == 0 && isUnidentifiedGambler)  {
					unidentifyStr = keyword.identifyGamblerInfo;
				}
				else if (i == 0 && isUnidentifiedLoot) {
					unidentifyStr = keyword.identifyLootInfo;
				}
				else if (i == 0 && isUnidentifiedStash) {
					// Stash items show the same hint text as loot items.
					unidentifyStr = keyword.identifyLootInfo;
				}
				else if (i == 0 && isUnidentifiedInventory) {
					unidentifyStr = keyword.identifyInventoryInfo;
				}
				if (!string.IsNullOrEmpty(unidentifyStr)) {
					rectUnidentifiedText = new Rect(rectWindow[i].width * .5f, posUnidentifiedText.y*boxSide, 0, 0);
					GUI.color = Color.gray;
					GUI.Label(rectUnidentifiedText, unidentifyStr, "bold_center");
					
					// The hint texture also requires an inventory item and the showHints setting.
					// Its rect is converted from boxSide units on each repaint.
					if (i == 0 && isUnidentifiedInventory && gameControl.gameSettings.showHints) {
						rectUnidentified = new Rect((rectWindow[i].width * .5f) + (posUnidentified.xMin*boxSide), posUnidentified.yMin*boxSide, posUnidentified.width*boxSide, posUnidentified.height*boxSide);
						GUI.color = Color.white;
						GUI.DrawTexture(rectUnidentified, texUnidentified, ScaleMode.StretchToFill);
					}
				}
				GUI.EndGroup();
			}
		}
	}
	/// <summary>
	/// Maps the shown item's type to a slot index in inventoryControl.body and returns what is
	/// equipped there, or null. Slots are relic 0, amulet 1, helm 2, potion 3, ranged 4, melee 5,
	/// armor 6, shield 7, gloves 8, ring 9 and boots 10. Types without a case keep -1 and get no
	/// comparison.
	/// </summary>
	ItemClass checkCompareItem() {
		int compType = -1;
		switch(infoItem[0].type) {
			case eItemType.amulet:		compType = 1; break;
			case eItemType.helm:		compType = 2; break;
			case eItemType.ranged:	compType = 4; break;
			case eItemType.melee:	compType = 5; break;
			case eItemType.armor:		compType = 6; break;
			case eItemType.shield:	compType = 7; break;
			case eItemType.relic:	compType = 0; break;
			case eItemType.ring:		compType = 9; break;
			case eItemType.potion:	compType = 3; break;
			case eItemType.boots:	compType = 10; break;
			case eItemType.gloves:	compType = 8; break;
		}
        // The range check keeps the -1 of unmapped types away from the body array.
        if ((compType >= 0) && (compType <= 11) && (inventoryControl.body[compType] != null)) {
            return inventoryControl.body[compType];
        }

        return null;
	}
	
	#region Item Info Creator
	/// <summary>
	/// Entry point for showing an item. It resets all per-item state, chooses the compare item,
	/// sets the window title and compare position, then rebuilds the text. Pass compare false to
	/// show the item alone even when a slot item exists. Whether anything is drawn still depends on
	/// toggleInfo.
	/// </summary>
	public void ShowItemInfo(ItemClass newItem, eItemFrom itemFrom, bool compare = true) {
		// Looked up on every call, because CreateItemInfo reads barter and the player's stats and
		// level from it.
		playerControl = InstanceFinder.Find<Player_Control>();
		newItem.examined = true;

		// These flags persist between calls, so each one is reset before being set for the new
		// source.
		isMerchant = false;	
		isGambler = false;
		if(itemFrom == eItemFrom.merchant) {
			isMerchant = true;
		}

		if(itemFrom == eItemFrom.gambler)  {
			isGambler = true;
		}

		infoItem.Clear();
		infoItem.Add(newItem);
		
		compareItem = null;
		// An item opened from the body is the equipped item itself, so it is never compared.
		if (itemFrom != eItemFrom.body) {
			compareItem = checkCompareItem();
		}

		if(compareItem != null && compare) {
			infoItem.Add(compareItem);
		}

        isUnique = false;
		isUnidentifiedInventory = false;
		isUnidentifiedGambler = false;
		isUnidentifiedLoot = false;
		isUnidentifiedStash = false;

        if (newItem.quality == eItemQuality.unique) {
            isUnique = true;
        }

		// Merchant and body items never set an unidentified flag, so they show no hint text in
		// OnGUI.
		if (!newItem.identified) {
			switch(itemFrom) {
				case eItemFrom.gambler:		{isUnidentifiedGambler = true;   }	break;
				case eItemFrom.inventory:	{isUnidentifiedInventory = true; }	break;
				case eItemFrom.loot:		{isUnidentifiedLoot = true;      }	break;
				case eItemFrom.stash:		{isUnidentifiedStash = true;     }	break;
			}
		}
		
		switch(itemFrom) {
			// Body items get no compareWindowOrigin; it is only read for a second window, which
			// never exists for them.
			case eItemFrom.body:  		{	windowTypeIndex = 1;	}							break;
			case eItemFrom.inventory:	{	windowTypeIndex = 0;                                                            
											compareWindowOrigin = new Vector2(0, 0);	}				break;
			case eItemFrom.stash:
			case eItemFrom.loot:
			case eItemFrom.merchant:
			// These sources put the comparison window in the right-hand column. Example: screen
			// width 1920 and boxSide 60 give a compare window at x = 1620.
			case eItemFrom.gambler: 	{	windowTypeIndex = (int)itemFrom;						
											compareWindowOrigin = new Vector2(Screen.width - (boxSide*5),0f); } 	break;
		}
		// Runs last because it reads infoItem, isMerchant, isGambler and compareWindowOrigin,
		// which are set above.
		CreateItemInfo();	
	}
	
	/// <summary>
	/// Only switches drawing on or off and does not rebuild text, so ShowItemInfo must have run for
	/// the lists to hold anything.
	/// </summary>
	public void toggleInfo(bool toggle) { guiActive = toggle; }
	/// <summary>
	/// Builds the colored header and detail lines and the window rect for each entry of infoItem.
	/// With two items, each window's stat lines get a green up or red down marker against the other
	/// window's item when both share the same eItemType. Equal values get no marker.
	/// </summary>
	private void CreateItemInfo() {
        float itemDamPois = 0;
        float nextDamPois = 0;
        float itemMaxDam = 0;
        float itemMinDam = 0;
        float nextMaxDam = 0;
        float nextMinDam = 0;

		bool compare = false;
		if (infoItem.Count > 1) compare = true;

		// otherIndex points to the opposite window, so the compare window is also marked against
		// the main item, with mirrored arrows.
		int otherIndex = 1;
		for (int i = 0; i < infoItem.Count; i++) {
			if (i == 0) otherIndex = 1;
			else 		otherIndex = 0;
			
			header[i].Clear();

			// Set and unique items show only nameID, as do unidentified items in the last branch;
			// identified items add a prefix and suffix.
			if ((infoItem[i].quality == eItemQuality.@set) || (infoItem[i].quality == eItemQuality.unique)) {
				header[i].Add(infoItem[i].nameID);
				header[i][0] = string.Format(AddStringColor("{0}", colorItemQuality[(int)infoItem[i].quality]), header[i][0]);
			}
			else if (infoItem[i].identified) {
				header[i].Add(infoItem[i].strPrefix + " " + infoItem[i].nameID + " " + infoItem[i].strSuffix);
				if (header[i][0].Length > 13) {
					header[i][0] = infoItem[i].strPrefix + " " + infoItem[i].nameID;
					if (header[i][0].Length > 13) {
						header[i][0] = infoItem[i].strPrefix;
						header[i].Add(infoItem[i].nameID + " " + infoItem[i].strSuffix);

						if (header[i][1].Length > 13) {
							header[i][1] = infoItem[i].nameID;
							header[i].Add(infoItem[i].strSuffix);
						}
					}
					else {
						header[i].Add(infoItem[i].strSuffix);
					}
				}

				// Coloring happens after splitting, so the length checks count only visible
				// characters and not the color tags.
				for (int j = 0; j < header[i].Count; j++) {
					header[i][j] = string.Format(AddStringColor("{0}", colorItemQuality[(int)infoItem[i].quality]), header[i][j]);
				}
			}
			else {
				header[i].Add(infoItem[i].nameID);
				header[i][0] = string.Format(AddStringColor("{0}", colorItemQuality[(int)infoItem[i].quality]), header[i][0]);
			}
			
			details[i].Clear();
			// The empty first line is a spacer below the name.
			details[i].Add(string.Empty);
			if (infoItem[i].type == eItemType.gold) {
                // Gold stacks show their amount from priceSell with thousands separators and skip
                // all other details.
                details[i].Add(string.Format(AddStringColor("{0:n0} " + keyword.gold, colorAttribute), infoItem[i].priceSell));
			}
			else {
				if (infoItem[i].type == eItemType.melee || infoItem[i].type == eItemType.ranged) 
					details[i].Add(string.Format("({0})", keyword.weaponType[(int)infoItem[i].wType]));
				else details[i].Add(string.Format("({0})", keyword.itemType[(int)infoItem[i].type]));

				// A priceSell of zero or less marks a quest item, which shows that label instead
				// of a price whatever the source.
				if (infoItem[i].priceSell > 0) {
					int newPrice = 0;
					// The price source is chosen by priority: merchant buy price, then the gambler
					// price for unidentified gambler items, then the sell price when identified,
					// otherwise the unidentified price.
					if (isMerchant) {
						newPrice = infoItem[i].priceBuy; 
					}
					else if (isGambler && !infoItem[i].identified) {
						newPrice = infoItem[i].priceGambler; 
					}
					else if (infoItem[i].identified) {
						newPrice = infoItem[i].priceSell;   
					}
					else {
						newPrice = infoItem[i].priceUnidentified;
					}	
					
					// Resold items keep their price; all others are scaled by barter and
					// truncated. Example: a priceSell of 200 with barter 0.5 shows 100.
					if (!infoItem[i].resold) {
						newPrice = (int)(newPrice * playerControl.barter);
					}
                    details[i].Add(string.Format(AddStringColor("{0:n0} " + keyword.gold, colorAttribute), newPrice));
				}
				else {
					details[i].Add(keyword.questItem);
				}

				// Unidentified items end with the red notice. Stats, requirements, properties and
				// set data appear only for identified items.
				if (!infoItem[i].identified) {
                    details[i].Add(string.Format("<color=#e96d50ff>{0}</color>", keyword.notIdentified));
				}
				else {
					if (infoItem[i].type == eItemType.melee || infoItem[i].type == eItemType.ranged) {
                        // Weapon Damage
						itemMinDam = infoItem[i].damMin + infoItem[i].fireDamage + infoItem[i].iceDamage;
                        itemMaxDam = infoItem[i].damMax + infoItem[i].fireDamage + infoItem[i].iceDamage;

                        itemDamPois = infoItem[i].poisonDamage / 6f;
                        // The other item's values are needed only for the arrows below, and they
                        // stay zero without a comparison.
                        if(compare) {
                            nextMinDam = infoItem[otherIndex].damMin + infoItem[otherIndex].fireDamage + infoItem[otherIndex].iceDamage;
                            nextMaxDam = infoItem[otherIndex].damMax + infoItem[otherIndex].fireDamage + infoItem[otherIndex].iceDamage;
                            nextDamPois = infoItem[otherIndex].poisonDamage / 6f;
                        }
                        
						eDamageType dTyp = eDamageType.physic;
						// Picks the color of the damage line. All zero gives physic. Fire wins
						// only if it is strictly above both poison/6 and ice, and poison/6
						// likewise; every other case is ice, including ties. Example: fire 4, ice
						// 0, poison 24 gives poison/6 = 4, a tie, so ice.
						if (infoItem[i].fireDamage == 0 && (infoItem[i].poisonDamage == 0) && (infoItem[i].iceDamage == 0)) {
							dTyp = eDamageType.physic;
						}
						else if (infoItem[i].fireDamage > (infoItem[i].poisonDamage / 6f) && (infoItem[i].fireDamage > infoItem[i].iceDamage)) {
							dTyp = eDamageType.fire;
						}
						else if (((infoItem[i].poisonDamage / 6f) > infoItem[i].fireDamage) && ((infoItem[i].poisonDamage / 6f) > infoItem[i].iceDamage)) {
							dTyp = eDamageType.poison;
						}
						else dTyp = eDamageType.ice;
						
                        // attSpeed divides the damage and its inverse is shown as attacks per
                        // second, so it acts as seconds per attack and must be nonzero. Example:
                        // damMin 10, damMax 20, fire 5, poison 12 and attSpeed 0.5 give a range of
                        // 15 to 25, a poison share of 2 and DPS of 32 to 52.
                        details[i].Add(string.Format(AddStringColor(keyword.damagePerSecond, colorAttribute), (itemMinDam / infoItem[i].attSpeed) + itemDamPois, (itemMaxDam / infoItem[i].attSpeed) + itemDamPois));
                        if(compare && (infoItem[i].type == infoItem[otherIndex].type)) {
                            // The arrows compare average DPS: the mean of min and max divided by
                            // attSpeed, plus the poison share.
                            if (((itemMinDam + itemMaxDam) / 2f) / infoItem[i].attSpeed + itemDamPois > ((nextMinDam + nextMaxDam) / 2f) / infoItem[otherIndex].attSpeed + nextDamPois) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            }
                            else if (((itemMinDam + itemMaxDam) / 2f) / infoItem[i].attSpeed + itemDamPois < ((nextMinDam + nextMaxDam) / 2f) / infoItem[otherIndex].attSpeed + nextDamPois) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }

						if (infoItem[i].type == eItemType.melee) {
							if (!infoItem[i].twoHand) {
                                details[i].Add(string.Format(AddStringColor(keyword.oneHandDamage, colorDamageType[(int)dTyp]), itemMinDam, itemMaxDam));
							} else {
                                details[i].Add(string.Format(AddStringColor(keyword.twoHandDamage, colorDamageType[(int)dTyp]), itemMinDam, itemMaxDam));
							}
						} else {
                            details[i].Add(string.Format(AddStringColor(keyword.rangedDamage, colorDamageType[(int)dTyp]), itemMinDam, itemMaxDam));
						}
                        if(compare && (infoItem[i].type == infoItem[otherIndex].type)) {
                            // This arrow compares only the mean of the min and max range, ignoring
                            // attack speed and poison.
                            if (((itemMinDam + itemMaxDam) / 2f) > ((nextMinDam + nextMaxDam) / 2f)) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            }
                            else if (((itemMinDam + itemMaxDam) / 2f) < ((nextMinDam + nextMaxDam) / 2f)) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }
                        // Example: attSpeed 0.5 shows 2 attacks per second. A higher value gets
                        // the green arrow.
                        details[i].Add(string.Format(AddStringColor(keyword.attacksPerSecond, colorAttribute), (1f / infoItem[i].attSpeed)));
                        if(compare && (infoItem[i].type == infoItem[otherIndex].type)) {
                            if ((1f / infoItem[i].attSpeed) > (1f / infoItem[otherIndex].attSpeed)) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            }
                            else if ((1f / infoItem[i].attSpeed) < (1f / infoItem[otherIndex].attSpeed)) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }
                    }
                    else if (infoItem[i].type == eItemType.armor || infoItem[i].type == eItemType.helm || infoItem[i].type == eItemType.shield || infoItem[i].type == eItemType.gloves || infoItem[i].type == eItemType.boots) {
                        // Armor, helm, shield, gloves and boots show defense; only shields add the
                        // two block lines.
                        details[i].Add(string.Format(AddStringColor(keyword.defense, colorAttribute), infoItem[i].defense));
                        if(compare && (infoItem[i].type == infoItem[otherIndex].type)) {
                            if (infoItem[i].defense > infoItem[otherIndex].defense) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            }
                            else if (infoItem[i].defense < infoItem[otherIndex].defense) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }
						// Block Chance
						if (infoItem[i].type == eItemType.shield) {
                            details[i].Add(string.Format(AddStringColor(keyword.blockChance, colorAttribute), infoItem[i].blockChance));
							if(compare && (infoItem[i].type == infoItem[otherIndex].type)) {
                                if (infoItem[i].blockChance > infoItem[otherIndex].blockChance) {
                                    details[i][details[i].Count - 1] += " <color=green>▲</color>";
                                }
                                else if (infoItem[i].blockChance < infoItem[otherIndex].blockChance) {
                                    details[i][details[i].Count - 1] += " <color=red>▼</color>";
                                }
                            }
                            details[i].Add(string.Format(AddStringColor(keyword.blockRate, colorAttribute), infoItem[i].blockRate));
                            if(compare && (infoItem[i].type == infoItem[otherIndex].type)) {
                                // Block rate is compared inversely: a lower value gets the green
                                // arrow, unlike block chance.
                                if (infoItem[i].blockRate < infoItem[otherIndex].blockRate) {
                                    details[i][details[i].Count - 1] += " <color=green>▲</color>";
                                }
                                else if (infoItem[i].blockRate > infoItem[otherIndex].blockRate) {
                                    details[i][details[i].Count - 1] += " <color=red>▼</color>";
                                }
                            }
                        }
					} 
					else if (infoItem[i].type == eItemType.potion) {
                        // Potion capacity, sip size and refill each treat a higher value as
                        // better.
                        details[i].Add(string.Format(AddStringColor(keyword.potionCapacity, colorAttribute), infoItem[i].potionLifeMax));
                        if(compare && (infoItem[i].type == infoItem[otherIndex].type)) {
                            if (infoItem[i].potionLifeMax > infoItem[otherIndex].potionLifeMax) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            }
                            else if (infoItem[i].potionLifeMax < infoItem[otherIndex].potionLifeMax) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }
                        details[i].Add(string.Format(AddStringColor(keyword.potionSip, colorAttribute), infoItem[i].potionPullSize));
                        if(compare && (infoItem[i].type == infoItem[otherIndex].type)) {
                            if (infoItem[i].potionPullSize > infoItem[otherIndex].potionPullSize) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            }
                            else if (infoItem[i].potionPullSize < infoItem[otherIndex].potionPullSize) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }
                        details[i].Add(string.Format(AddStringColor(keyword.potionRefill, colorAttribute), infoItem[i].potionLifeReg));
                        if(compare && (infoItem[i].type == infoItem[otherIndex].type)) {
                            if (infoItem[i].potionLifeReg > infoItem[otherIndex].potionLifeReg) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            }
                            else if (infoItem[i].potionLifeReg < infoItem[otherIndex].potionLifeReg) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }
                    }
					else if (infoItem[i].type == eItemType.relic) {
						// Cast Force
                        details[i].Add(string.Format(AddStringColor(keyword.castForce, colorItemQuality[1]), infoItem[i].force));
                        if(compare && (infoItem[i].type == infoItem[otherIndex].type)) {
                            if (infoItem[i].force > infoItem[otherIndex].force) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            }
                            else if (infoItem[i].force < infoItem[otherIndex].force) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }

						// Cast Speed
                        details[i].Add(string.Format(AddStringColor(keyword.castSpeed, colorItemQuality[1]), infoItem[i].castSpeed));
                        // Cast speed is compared inversely, so a lower value gets the green arrow,
                        // as with block rate.
                        if(compare && (infoItem[i].type == infoItem[otherIndex].type)) {
                            if (infoItem[i].castSpeed < infoItem[otherIndex].castSpeed) {
                                details[i][details[i].Count - 1] += " <color=green>▲</color>";
                            }
                            else if (infoItem[i].castSpeed > infoItem[otherIndex].castSpeed) {
                                details[i][details[i].Count - 1] += " <color=red>▼</color>";
                            }
                        }
                    }
					
					// Durability
					if(infoItem[i].identified) {
						// Durability appears only for items with a positive maximum. The format
						// takes the current value first and the maximum second.
						if(infoItem[i].maxDurability > 0) {
                            details[i].Add(string.Format(AddStringColor(keyword.durability, colorAttribute), infoItem[i].durability, infoItem[i].maxDurability));
						}
						
						// Requirement
						string reqStr = keyword.requiredShort;
						if(infoItem[i].reqStrength > 0) {
							reqStr += " " + keyword.strengthShort;
							if(playerControl.str < infoItem[i].reqStrength) {
								reqStr += " " + string.Format(AddStringColor("{0:0}", colorRequirement), infoItem[i].reqStrength);
							}
							else reqStr += " " + string.Format(AddStringColor("{0:0}", colorAttribute), infoItem[i].reqStrength);
						}

						if(infoItem[i].reqDexterity > 0) {
							reqStr += " " + keyword.dexterityShort;
							if(playerControl.dex < infoItem[i].reqDexterity) {
								reqStr += " " + string.Format(AddStringColor("{0:0}", colorRequirement), infoItem[i].reqDexterity);
							}
							else reqStr += " " + string.Format(AddStringColor("{0:0}", colorAttribute), infoItem[i].reqDexterity);
						}
	
						if(infoItem[i].reqVitality > 0) {
							reqStr += " " + keyword.vitalityShort;
							if(playerControl.vit < infoItem[i].reqVitality) {
								reqStr += " " + string.Format(AddStringColor("{0:0}", colorRequirement), infoItem[i].reqVitality);
							}
							else reqStr += " " + string.Format(AddStringColor("{0:0}", colorAttribute), infoItem[i].reqVitality);
						}

						if(infoItem[i].reqSpirituality > 0) {
							reqStr += " " + keyword.spiritualityShort;
							if(playerControl.spi < infoItem[i].reqSpirituality) {
								reqStr += " " + string.Format(AddStringColor("{0:0}", colorRequirement), infoItem[i].reqSpirituality);
							}
							else reqStr += " " + string.Format(AddStringColor("{0:0}", colorAttribute), infoItem[i].reqSpirituality);
						}

						if(infoItem[i].reqLevel > 0) {
							reqStr += " " + keyword.minLevelShort;
							if(playerControl.lvl < infoItem[i].reqLevel) {
								reqStr += " " + string.Format(AddStringColor("{0:0}", colorRequirement), infoItem[i].reqLevel);
							}
							else reqStr += " " + string.Format(AddStringColor("{0:0}", colorAttribute), infoItem[i].reqLevel);
						}
						// Comparing with the bare prefix detects that nothing was appended, so
						// items without requirements get no line.
						if (reqStr != keyword.requiredShort) {
							details[i].Add(reqStr);
						}
					
						// Properties
						if(infoItem[i].property != null && infoItem[i].property.Count > 0) {
							for (int j = 0; j < infoItem[i].property.Count; j++) {
								string colString;
								// text colors for gear damage affixes
								if (infoItem[i].property[j].execMode == ePropExecMode.onItem && infoItem[i].property[j].itemComponent[0] == eItemCompType.Item_damFire) {
									colString = string.Format(AddStringColor("{0}", colorDamageType[(int)eDamageType.fire]), infoItem[i].property[j].description);
								}
								else if (infoItem[i].property[j].execMode == ePropExecMode.onItem && infoItem[i].property[j].itemComponent[0] == eItemCompType.Item_DamPoison) {
									colString = string.Format(AddStringColor("{0}", colorDamageType[(int)eDamageType.poison]), infoItem[i].property[j].description);
								}
								else if (infoItem[i].property[j].execMode == ePropExecMode.onItem && infoItem[i].property[j].itemComponent[0] == eItemCompType.Item_damIce) {
									colString = string.Format(AddStringColor("{0}", colorDamageType[(int)eDamageType.ice]), infoItem[i].property[j].description);
								}
								// default affix color
								else {
									colString = string.Format(AddStringColor("{0}", colorAttribute), infoItem[i].property[j].description);
								}
								// description is itself a format string: it is first wrapped whole
								// in color tags, then formatted with value. Example: a description
								// of +{0} Strength with value 5 becomes the colored text +5
								// Strength.
								details[i].Add(string.Format(colString, infoItem[i].property[j].value));
							}
						}

						// SetData           
						if(infoItem[i].setData != null) {
							GUI_Inventory.structEquipedSets setBonus;
							setBonus = new GUI_Inventory.structEquipedSets();
							
							bool exists = false;
							// Set bonuses come from the inventory's record of equipped sets,
							// matched by set; the loop stops at the first match.
							foreach(GUI_Inventory.structEquipedSets itemBonus in inventoryControl.equipedSets) {
								if(itemBonus.set == infoItem[i].setData) {
									setBonus = itemBonus;
									exists = true;
									break;
								}
							}
							// Without a matching record, a Set Error line is shown and logged in
							// place of the bonuses and the member list.
							if(!exists) {
								details[i].Add(string.Empty);
								details[i].Add(string.Format("<color=#cc9900ff>{0}</color>", "Set Error"));
								Debug.Log("Cannot find SetData for " + infoItem[i].nameID + "(" + infoItem[i].setData.setName + ")");
							}
							else {
								// Bonuses unlock by worn count. With two or more pieces worn,
								// bonusProp entries 0 to wornCount-1 are listed, so bonusProp
								// needs at least wornCount entries. Example: 3 worn lists entries
								// 0, 1 and 2.
								int wornCount = setBonus.setItemID.Count;
								if(wornCount > 1) {
									string sBonus = string.Empty;

									for(int j = 0; j < wornCount; j++) {
										sBonus = string.Format(AddStringColor("{0}", colorSet), setBonus.set.bonusProp[j].property.description);
										details[i].Add(string.Format(sBonus, setBonus.set.bonusProp[j].value));
									}

									// When every set item is worn, the last bonusProp entry is
									// also appended.
									if(wornCount == setBonus.set.items.Count) {
										sBonus = string.Format(AddStringColor("{0}", colorSet), setBonus.set.bonusProp[(setBonus.set.bonusProp.Count-1)].property.description);
										details[i].Add(string.Format(sBonus, setBonus.set.bonusProp[(setBonus.set.bonusProp.Count-1)].value));
									}
								}

								details[i].Add(string.Empty);
								details[i].Add(string.Format(AddStringColor("{0}", colorSet), "• " + infoItem[i].setData.setName + " •"));
								// Lists every set member, colored as equipped when its ID is among
								// the worn IDs.
								foreach(SetItemClass.strItems itemName in infoItem[i].setData.items) {
									if(setBonus.setItemID.Contains(itemName.itemID)) {
										details[i].Add(string.Format(AddStringColor("{0}", colorSetItemEquiped), itemName.itemName));
									}
									else details[i].Add(string.Format(AddStringColor("{0}", colorSetItem), itemName.itemName));
								}
							}
						}
					}
				}
			}

			// The main window spans the screen height between the two five-box side columns.
			// Example: width 1920 and boxSide 60 give x 300 and width 1320. The compare window is
			// five boxes wide at compareWindowOrigin.
			if (i == 0) {
				rectWindow[i] = new Rect(boxSide*5, 0, Screen.width - boxSide*10, Screen.height);
			}
			else {
				rectWindow[i] = new Rect(compareWindowOrigin.x, compareWindowOrigin.y, boxSide*5, Screen.height);
			}
		}
	}
	
	/// <summary>
	/// Wraps every {…} placeholder in a rich-text color tag and leaves the surrounding text plain,
	/// so the result can still go through string.Format. Example: Defense: {0} with color (1, 0.5,
	/// 0, 1) becomes Defense: &lt;color=#ff7f00ff&gt;{0}&lt;/color&gt;.
	/// </summary>
	private string AddStringColor(string input, Color color) {
		string output = string.Empty;
		
		// Counts placeholders by '{' characters. Each one needs a later '}', or the Substring
		// calls fail.
		int rCount = input.Split('{').Length -1;
		for (int i = 0; i < rCount; i++) {
			// Components are scaled to 0–255 and truncated, so 0.5 becomes 127, written as 7f.
			output += input.Substring(0, input.IndexOf("{")) + string.Format("<color=#{0:x2}{1:x2}{2:x2}{3:x2}>", (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255), (int)(color.a * 255));
			input = input.Substring(input.IndexOf("{"));
			output += input.Substring(0, input.IndexOf("}")+1) + "</color>";
			input = input.Substring(input.IndexOf("}")+1);
		}
		// Appends whatever follows the last placeholder; input without braces is returned
		// unchanged.
		return output += input;
	}
    #endregion

	#region internal class Key
	/// <summary>
	/// Localized label table. Every string field is translated when an instance is constructed; the
	/// itemType and weaponType arrays are filled afterwards by Initialize.
	/// </summary>
	class Key {
		public string 										selected = Localization.Translate("gui.itemInfo.selected");
		public string 										equiped = Localization.Translate("gui.itemInfo.equiped");
		public string 										gold = Localization.Translate("gui.itemInfo.gold");
		public string 										questItem = Localization.Translate("gui.itemInfo.questItem");
		public string 										notIdentified = Localization.Translate("gui.itemInfo.notIdentified");
		
		public string 										attacksPerSecond = Localization.Translate("gui.itemInfo.attacksPerSecond");
		/// <summary>
		/// damagePerSecond and the three damage range labels are format strings taking min and max
		/// as {0} and {1}; attacksPerSecond takes one value.
		/// </summary>
		public string 										damagePerSecond = Localization.Translate("gui.itemInfo.damagePerSecond");
		public string 										oneHandDamage = Localization.Translate("gui.itemInfo.oneHandDamage");
		public string 										twoHandDamage = Localization.Translate("gui.itemInfo.twoHandDamage");
		public string 										rangedDamage = Localization.Translate("gui.itemInfo.rangedDamage");
		
		public string 										defense = Localization.Translate("gui.itemInfo.defense");
		public string 										blockChance = Localization.Translate("gui.itemInfo.blockChance");
		public string 										blockRate = Localization.Translate("gui.itemInfo.blockRate");
		
		public string 										potionCapacity = Localization.Translate("gui.itemInfo.potionCapacity");
		public string 										potionSip = Localization.Translate("gui.itemInfo.potionSip");
		public string 										potionRefill = Localization.Translate("gui.itemInfo.potionRefill");
		
		public string 										castForce = Localization.Translate("gui.itemInfo.castForce");
		public string 										castSpeed = Localization.Translate("gui.itemInfo.castSpeed");
		
		public string 										durability = Localization.Translate("gui.itemInfo.durability");
		public string 										indestructible = Localization.Translate("gui.itemInfo.indestructible");
		
		public string 										requiredShort = Localization.Translate("gui.itemInfo.requiredShort");
		public string 										strengthShort = Localization.Translate("gui.itemInfo.strengthShort");
		public string 										dexterityShort = Localization.Translate("gui.itemInfo.dexterityShort");
		public string 										vitalityShort = Localization.Translate("gui.itemInfo.vitalityShort");
		public string 										spiritualityShort = Localization.Translate("gui.itemInfo.spiritualityShort");
		public string 										minLevelShort = Localization.Translate("gui.itemInfo.minLevelShort");
		
		public string 										identifyGamblerInfo = Localization.Translate("gui.itemInfo.identifyGamblerInfo");
		public string 										identifyLootInfo = Localization.Translate("gui.itemInfo.identifyLootInfo");
		public string 										identifyInventoryInfo = Localization.Translate("gui.itemInfo.identifyInventoryInfo");
	
		public string[] 									itemType;
		public string[] 									weaponType;
	
		public string 										itemPlaceInventory = Localization.Translate("gui.itemInfo.itemPlaceInventory");
		public string 										itemPlaceEquip = Localization.Translate("gui.itemInfo.itemPlaceEquip");
		public string 										itemPlaceStash = Localization.Translate("gui.itemInfo.itemPlaceStash");
		public string 										itemPlaceLoot = Localization.Translate("gui.itemInfo.itemPlaceLoot");
		public string 										itemPlaceMerchant = Localization.Translate("gui.itemInfo.itemPlaceMerchant");
		public string 										itemPlaceGambler = Localization.Translate("gui.itemInfo.itemPlaceGambler");
	}
	#endregion
}
