/*
 * Runs the lobby screen. Start loads the stat, ability and trait tables into lists of row
 * dictionaries, restores traits, equipped abilities, reward unlocks and sound from PlayerPrefs
 * into the static PlayerData, and fills every label. Button handlers then switch panels, show one
 * trait or ability from the tables, and spend honor points on trait and ability upgrades.
 * Equipping an ability takes two steps: SetThisMagic stores the shown ability and sets
 * abilitySettingActive, then SetSpellSlot writes it into one of three slots; ShowThisAbility and
 * ReleaseThisMagic cancel the pending step. StatCalculate rebuilds the player's stats from the
 * stat row for the current level plus trait bonuses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;    
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
	/// <summary>
	/// Rows are indexed by player level minus one, so StatCalculate reads row 0 for level 1. Each
	/// row is keyed by column name ("hp", "mp", "atk", "def", "dmg", "arm"), and Start fills the
	/// list before any method reads it.
	/// </summary>
	public List<Dictionary<string, object>> statTable=new List<Dictionary<string, object>>();
	/// <summary>
	/// Rows come in groups of four per ability. Name and description are read from row
	/// abilityNum*4, and upgrade costs from row abilityNum*4+level-1; for example ability 2 at
	/// level 3 costs abilityTable[10]["upgradePoint"]. Combat values are found by FindAbilityLine,
	/// which matches on name and level.
	/// </summary>
	public List<Dictionary<string, object>> abilityTable=new List<Dictionary<string, object>>();
	/// <summary>
	/// One row per trait index. "level1" and "level2" hold fractional bonuses and "lv1upgradePts"
	/// and "lv2upgradePts" hold the costs. Every numeric cell must be a boxed float or int of
	/// exactly the type the code casts to, because an unboxing cast to any other type throws
	/// InvalidCastException.
	/// </summary>
	public List<Dictionary<string, object>> traitTable=new List<Dictionary<string, object>>();
	public StageManager currentStageManager;
	public LanguageManager currentLanguageManager;
	/// <summary>
	/// Index is stage number minus one, so stage 1 uses questSlot[0]; Start walks all 40 entries
	/// against StageData.stageCleared.
	/// </summary>
	public GameObject[] questSlot=new GameObject[40];
	public Image[] mainAbilityIcon=new Image[3];
	/// <summary>
	/// Start fills each entry with a new CardSlot whose currentSpellNum equals its index. That is
	/// how CardGetCheck and SetThisMagic turn an ability list position into a spell number.
	/// </summary>
	public CardSlot[] currentCardSlot=new CardSlot[7];
	/// <summary>
	/// Ability list entries. Full alpha marks the shown or owned ability, and 0.5 marks the others.
	/// Entries 3 to 6 are made visible by SkillUnlockCheck.
	/// </summary>
	public Image[] slotObject=new Image[7];
	/// <summary>
	/// Indexed by spell number, not by list position; CardGetCheck dims and disables every entry
	/// whose flag is false.
	/// </summary>
	public bool[] cardGet=new bool[7];
	/// <summary>
	/// Trait buttons. ShowTrait and Start handle the first six, and LevelUp enables them in groups
	/// of three per level.
	/// </summary>
	public GameObject[] skillBtn=new GameObject[12];	

	public Button[] myCustomSpell=new Button[3];
	public GameObject[] mySpellCover=new GameObject[3];
	public Text[] spellInfo=new Text[3];
	/// <summary>
	/// Ability number waiting to be equipped between SetThisMagic and SetSpellSlot; it is reset to
	/// 0 after placement and in Start.
	/// </summary>
	private int currentSelectedMagic;
	enum Magics{None,MagicMissile,FireBall,Tornado,Frost}

	/// <summary>
	/// One stack display per trait. Its currentStack mirrors PlayerData.trait for that index, and
	/// Start and GetTrait bring the two back in line.
	/// </summary>
	public Attribution[] myAttribution=new Attribution[6];
	/// <summary>
	/// Only the panel at index currentChapter-1 is active after Start.
	/// </summary>
	public GameObject[] chapterPanel=new GameObject[4];
	/// <summary>
	/// One mark per ability list entry; CheckSkillEquipMark shows the marks for abilities held in
	/// any of the three equipped slots.
	/// </summary>
	public GameObject[] skillEquipMark=new GameObject[7];

	public Text customTitleText;
    public GameObject questBoard;
    public Text abilityLevel;
	public Text manaCost;

	public GameObject title_acc;
	public GameObject title_dmg;
	public GameObject title_armBuff;
	public GameObject title_dmgBuff;
	public GameObject title_turns;
	public Text accuracy;
	public Text damage;
	public Text armBuff;
	public Text dmgBuff;
	public Text buffTurns;
	public GameObject btn_AbilityEquip;
	public GameObject btn_AbilityUnequip;
	public GameObject btn_AbilityUp;
	/// <summary>
	/// Honor cost of the next level of the shown ability. ShowThisAbility sets it only for levels 1
	/// to 3, so at higher levels it keeps the value from the ability shown before, and
	/// UpgradeAbility spends it.
	/// </summary>
	private int currentAbilityUpgradePoint;
	public Text abilityUpPoint;

	public Text traitName;
	public Text traitDescription;
	public Text traitLevel1Value;
	public Text traitLevel2Value;
	public Text traitLevel1Points;
	public Text traitLevel2Points;

	public Text mainHpText;
	public Text mainMaxManaText;
	public Text mainAtkText;
	public Text mainDefText;
	public Text mainDmgText;
	public Text mainArmText;
	public Text mainManaText;
	public GameObject mainPanel;
	/// <summary>
	/// This text and the two below it all show PlayerData.currentHonorPoint and are rewritten
	/// together after every honor change.
	/// </summary>
	public Text mainHonorText;
	public Text mainHonotText1;
	public Text mainHonotText2;

	/// <summary>
	/// Copied from PlayerData.currentHonorPoint in Start before CheckRewardPanel adds reward honor.
	/// LevelUp lowers it by one and ResetSkillPoint sets it to 12.
	/// </summary>
	public int traitPoint;
	public Text lvUpPointText;
	public GameObject customPanel;
	public GameObject mainBg;

	/// <summary>
	/// Indexed like the PlayerPrefs keys "rewardPanel0" to "rewardPanel6" that CheckRewardPanel
	/// reads.
	/// </summary>
	public GameObject[] rewardPanel=new GameObject[7];
	public GameObject[] rewardBoard=new GameObject[9];

	/// <summary>
	/// skillLocker covers ability entries 3 to 6 and traitLocker covers trait buttons; the unlock
	/// checks hide them once the matching reward is claimed.
	/// </summary>
	public GameObject[] skillLocker=new GameObject[4];
	public GameObject[] traitLocker=new GameObject[5];
	public GameObject attributionWindow;
	
	public AudioClip btnClickSound;
	/// <summary>
	/// Three reward labels whose alpha SetGameStage sets to 1 (offered) or 0.2 (dimmed) for the
	/// chosen stage.
	/// </summary>
	public GameObject[] addReward=new GameObject[3];
	public Text selectedSpellName;
	public Text selectedSpellInfo;

	[HideInInspector]
	public int currentSetStageNum;
	public Button btn_questStart;
	public Button btn_custom;
	public Button btn_quest;

	/// <summary>
	/// True only between SetThisMagic and the next SetSpellSlot, ShowThisAbility or
	/// ReleaseThisMagic; SetSpellSlot changes nothing except the equip marks while it is false.
	/// </summary>
	private bool abilitySettingActive;
	private int currentChapterNum;

	public AudioListener currentAudioListener;
    public GameObject currentFadeOut;
    public GameObject currentFadeIn;
	/// <summary>
	/// The shown code plays index 0 on panel buttons, 1 on a successful purchase, 3 on a refused
	/// purchase, 2 on stage load, 4 when reward panels close and 5 when an ability is placed.
	/// </summary>
	public AudioClip[] lobbySfx=new AudioClip[6];

	public GameObject skillEquipmentArrow;

	public GameObject statHelpBoard;
	public Text titleStatInfo;
	public Text textStatInfo;
	
	/// <summary>
	/// Ability shown in the detail view; UpgradeAbility, SetThisMagic and ResetAbility all act on
	/// it.
	/// </summary>
	public int showAbilityNum;
	/// <summary>
	/// -1 means no trait is shown yet, which makes GetTrait return at once. ShowTrait stores 9
	/// without changing the display.
	/// </summary>
	public int showTraitNum;

    public GameObject traitCustomPanel;
    public GameObject skillCustomPanel;
    public GameObject characterPanel;
    public GameObject optionPanel;
    public GameObject missionPanel;

	public GameObject tutorialPanel;
	#region StatusInfo
	/// <summary>
	/// Opens the help board and fills it from languageTable. Title row is 106+2*infoNum and body
	/// row 107+2*infoNum, so infoNum 3 reads rows 112 and 113. Column is "eng", "kor" or "jpn" for
	/// language 0, 1 or 2. For any other infoNum or language, the board opens with its previous
	/// text.
	/// </summary>
	public void ShowStatusInfoWindow(int infoNum)
	{
		// A missing "currentLanguage" key reads as 0 and picks the "eng" column.
		int currentLanguageNum = PlayerPrefs.GetInt("currentLanguage");
		statHelpBoard.SetActive(true);
		if(infoNum==0)
		{
			if(currentLanguageNum==0)
			{
                titleStatInfo.text=(string)currentLanguageManager.languageTable[106]["eng"];
				textStatInfo.text=(string)currentLanguageManager.languageTable[107]["eng"];
			}
			else if(currentLanguageNum==1)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[106]["kor"];
				textStatInfo.text=(string)currentLanguageManager.languageTable[107]["kor"];
			}
			else if(currentLanguageNum==2)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[106]["jpn"];
				textStatInfo.text=(string)currentLanguageManager.languageTable[107]["jpn"];
			}
		}
		else if(infoNum==1)
		{
			if(currentLanguageNum==0)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[108]["eng"];
				textStatInfo.text=(string)currentLanguageManager.languageTable[109]["eng"];
			}
			else if(currentLanguageNum==1)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[108]["kor"];
				textStatInfo.text=(string)currentLanguageManager.languageTable[109]["kor"];
			}
			else if(currentLanguageNum==2)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[108]["jpn"];
				textStatInfo.text=(string)currentLanguageManager.languageTable[109]["jpn"];
			}
		}
		else if(infoNum==2)
		{
			if(currentLanguageNum==0)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[110]["eng"];
				textStatInfo.text=(string)currentLanguageManager.languageTable[111]["eng"];
			}
			else if(currentLanguageNum==1)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[110]["kor"];
				textStatInfo.text=(string)currentLanguageManager.languageTable[111]["kor"];
			}
			else if(currentLanguageNum==2)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[110]["jpn"];
				textStatInfo.text=(string)currentLanguageManager.languageTable[111]["jpn"];
			}

		}
		else if(infoNum==3)
		{
			if(currentLanguageNum==0)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[112]["eng"];
				textStatInfo.text=(string)currentLanguageManager.languageTable[113]["eng"];
			}
			else if(currentLanguageNum==1)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[112]["kor"];
				textStatInfo.text=(string)currentLanguageManager.languageTable[113]["kor"];
			}
			else if(currentLanguageNum==2)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[112]["jpn"];
				textStatInfo.text=(string)currentLanguageManager.languageTable[113]["jpn"];
			}
		}
		else if(infoNum==4)
		{
			if(currentLanguageNum==0)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[114]["eng"]; 
				textStatInfo.text=(string)currentLanguageManager.languageTable[115]["eng"];
			}
			else if(currentLanguageNum==1)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[114]["kor"]; 
				textStatInfo.text=(string)currentLanguageManager.languageTable[115]["kor"];
			}
			else if(currentLanguageNum==2)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[114]["jpn"]; 
				textStatInfo.text=(string)currentLanguageManager.languageTable[115]["jpn"];
			}
		}
		else if(infoNum==5)
		{
			if(currentLanguageNum==0)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[116]["eng"]; 
				textStatInfo.text=(string)currentLanguageManager.languageTable[117]["eng"];
			}
			else if(currentLanguageNum==1)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[116]["kor"]; 
				textStatInfo.text=(string)currentLanguageManager.languageTable[117]["kor"];
			}
			else if(currentLanguageNum==2)
			{
				titleStatInfo.text=(string)currentLanguageManager.languageTable[116]["jpn"]; 
				textStatInfo.text=(string)currentLanguageManager.languageTable[117]["jpn"];
			}
		}
	}
	/// <summary>
	/// Also called by CloseCharWindow so the board never stays open behind a closed character
	/// panel.
	/// </summary>
	public void CloseStatusInfoWindow()
	{
		statHelpBoard.SetActive(false);
	}
	#endregion
	/// <summary>
	/// For each of the seven list entries, looks up cardGet by that entry's spell number. It needs
	/// currentCardSlot filled first, which Start does before calling it, and every currentSpellNum
	/// must be within 0 to 6.
	/// </summary>
	public void CardGetCheck()
	{
		for(int i=0;i<7;i++)
		{
			if(cardGet[currentCardSlot[i].currentSpellNum]==false)
			{
				// A card not owned is drawn at half alpha and its Button component is disabled so
				// clicks do nothing.
				slotObject[i].color=new Color(1,1,1,0.5f);
				slotObject[i].gameObject.GetComponent<Button>().enabled=false;

			}
			else if(cardGet[currentCardSlot[i].currentSpellNum]==true)
			{
				slotObject[i].color=new Color(1,1,1,1);
				slotObject[i].gameObject.GetComponent<Button>().enabled=true;
			}

		}
	}

	/// <summary>
	/// Spends one traitPoint and one honor point to set PlayerData.currentLevel to thisLevel and
	/// turn on that level's three trait buttons. With no traitPoint left nothing happens. The
	/// change stays in memory: nothing is written to PlayerPrefs and StatCalculate is not called.
	/// </summary>
	public void LevelUp(int thisLevel)
	{
		if(traitPoint>0)
		{
			traitPoint--;
			PlayerData.currentHonorPoint--;
			mainHonorText.text=PlayerData.currentHonorPoint.ToString();
		    mainHonotText1.text=PlayerData.currentHonorPoint.ToString();
		    mainHonotText2.text=PlayerData.currentHonorPoint.ToString();
			lvUpPointText.text= traitPoint.ToString();

			PlayerData.currentLevel=thisLevel;
			// Covers indices 3*thisLevel-3 to 3*thisLevel-1; thisLevel 2 enables buttons 3, 4 and
			// 5, so thisLevel must be 1 to 4 for the 12 buttons.
			for(int i=3*thisLevel-3;i<3*thisLevel;i++)
			{
				skillBtn[i].GetComponent<Image>().color=new Color(1,2,1,1);
				skillBtn[i].GetComponent<Button>().enabled=true;
			}
		}
	}
	/// <summary>
	/// Clears the stack display of all six traits and resets the in-memory pools to 12 trait points
	/// and 10 honor. PlayerData.trait and the saved "trait" keys are left unchanged.
	/// </summary>
	public void ResetSkillPoint()
	{
		for(int i=0;i<6;i++)
		{
			myAttribution[i].currentStack=0;
			myAttribution[i].ResetCurrentStack();
		}
		traitPoint=12;
		PlayerData.currentHonorPoint=10;
		lvUpPointText.text= traitPoint.ToString();
	}
	/// <summary>
	/// Shows one trait's name, description, per-level bonus and per-level cost, and highlights its
	/// button. traitNum must be a row of traitTable.
	/// </summary>
	public void ShowTrait(int traitNum)
	{
		showTraitNum=traitNum;
		if(showTraitNum==9)
		{
			return;
		}
		// Only the first six buttons are touched: the chosen one at full alpha and the rest at
		// 0.5.
		for(int i=0;i<6;i++)
		{
			if(i==traitNum)
			{skillBtn[i].GetComponent<Image>().color=new Color(1,1,1,1);}
			else
			{skillBtn[i].GetComponent<Image>().color=new Color(1,1,1,0.5f);}
		}
		Debug.Log("traitnum:"+ traitNum);
		int currentLanguageNum=PlayerPrefs.GetInt("currentLanguage");
		string setTraitName=string.Empty;
		// A language other than 0, 1 or 2 leaves the name empty. The Korean description column is
		// "description" with no suffix, unlike the English and Japanese columns.
		if(currentLanguageNum==0)
	    {setTraitName=(string)traitTable[traitNum]["traitNameEng"];}
		else if(currentLanguageNum==1)
		{setTraitName=(string)traitTable[traitNum]["traitNameKor"];}
		else if(currentLanguageNum==2)
		{setTraitName=(string)traitTable[traitNum]["traitNameJpn"];}		
		traitName.text=setTraitName;
		string setTraitDescription=string.Empty;
		if(currentLanguageNum==0)
		{setTraitDescription=(string)traitTable[traitNum]["descriptionEng"];}
		else if(currentLanguageNum==1)
		{setTraitDescription=(string)traitTable[traitNum]["description"];}
		else if(currentLanguageNum==2)
		{setTraitDescription=(string)traitTable[traitNum]["descriptionJpn"];}			
		traitDescription.text=setTraitDescription;
		// Bonuses are stored as fractions and shown as percentages; a cell of 0.25 becomes "25%".
		float traitLv1Amount=(float)traitTable[traitNum]["level1"]*100;
		traitLevel1Value.text=traitLv1Amount.ToString()+"%";
		float traitLv2Amount=(float)traitTable[traitNum]["level2"]*100;
		traitLevel2Value.text=traitLv2Amount.ToString()+"%";
		int lv1Point=(int) traitTable[traitNum]["lv1upgradePts"];
		traitLevel1Points.text=lv1Point.ToString()+" Points";
		int lv2Point=(int) traitTable[traitNum]["lv2upgradePts"];
		traitLevel2Points.text=lv2Point.ToString()+" Points";
	}
	/// <summary>
	/// Rebuilds stats from scratch on every call, so repeated calls never compound. Base values
	/// come from the stat row for currentLevel-1. Then each trait with level above 0 raises its
	/// stat by that stat times traitTable[i]["level"+level]. Example: damage 10 with a bonus of
	/// 0.25 adds Mathf.RoundToInt(2.5), which is 2 because Unity rounds halves to even, giving 12.
	/// </summary>
	public void StatCalculate()
	{
		int calLv=PlayerData.currentLevel-1;
		PlayerData.currentMaxHp=(int) statTable[calLv]["hp"];
		PlayerData.currentMaxMp=(float)statTable[calLv]["mp"];
		PlayerData.currentAtk=(int) statTable[calLv]["atk"];
		PlayerData.currentDef=(int) statTable[calLv]["def"];
		PlayerData.currentDmg=(int) statTable[calLv]["dmg"];
		PlayerData.currentArm=(float) statTable[calLv]["arm"];
		// Max mana has no table column and starts from a fixed 10 before trait 4 scales it.
		PlayerData.currentMaxMana=10;
		for(int i=0;i<6;i++)
		{
			if(i==0)
			{
				int traitLv=PlayerData.trait[i];
				if(traitLv>0)
				{
					// Trait order is fixed by index: 0 damage, 1 attack, 2 defense, 3 armor, 4 max
					// HP and max mana, 5 max MP.
					PlayerData.currentDmg+=Mathf.RoundToInt((PlayerData.currentDmg*(float)traitTable[i]["level"+traitLv]));
			    }
			}
			else if(i==1)
			{
				int traitLv=PlayerData.trait[i];
				if(traitLv>0)
				{
					PlayerData.currentAtk+=Mathf.RoundToInt((PlayerData.currentAtk*(float)traitTable[i]["level"+traitLv]));
			    }
			}
			else if(i==2)
			{
				int traitLv=PlayerData.trait[i];
				
				if(traitLv>0)
				{
					PlayerData.currentDef+=Mathf.RoundToInt((PlayerData.currentDef*(float)traitTable[i]["level"+traitLv]));
				}
			}
			else if(i==3)
			{
				int traitLv=PlayerData.trait[i];
				
				if(traitLv>0)
				{
					// Armor and max MP are floats and are scaled without rounding, unlike the
					// integer stats.
					PlayerData.currentArm+=PlayerData.currentArm*(float)traitTable[i]["level"+traitLv];
				}
			}
			else if(i==4)
			{
				int traitLv=PlayerData.trait[i];
				
				if(traitLv>0)
				{
					PlayerData.currentMaxHp+=Mathf.RoundToInt(PlayerData.currentMaxHp*(float)traitTable[i]["level"+traitLv]);
					PlayerData.currentMaxMana+=Mathf.RoundToInt(PlayerData.currentMaxMana*(float)traitTable[i]["level"+traitLv]);
				}
			}
			else if(i==5)
			{
				int traitLv=PlayerData.trait[i];
				
				if(traitLv>0)
				{
					PlayerData.currentMaxMp+=PlayerData.currentMaxMp*(float)traitTable[i]["level"+traitLv];
				}
			}
		}
	}

	/// <summary>
	/// Buys the next level of the shown trait using the honor total saved in PlayerPrefs rather
	/// than PlayerData. Level 0 to 1 costs lv1upgradePts and level 1 to 2 costs lv2upgradePts, and
	/// only traits 0 to 4 qualify. Example: cost 5 with 12 saved honor leaves 7 and saves the trait
	/// at level 1. Stat labels are refreshed whether or not a purchase happens.
	/// </summary>
	public void GetTrait()
	{
		Debug.Log("showTraitNum:"+showTraitNum);
		if(showTraitNum==-1)
		{
			return;
		}
		// Both costs are read before the checks, so showTraitNum must be a valid row even when
		// nothing can be bought.
		int traitPoint_1=(int) traitTable[showTraitNum]["lv1upgradePts"];
		int traitPoint_2=(int) traitTable[showTraitNum]["lv2upgradePts"];
		int getCurrentPoint=PlayerPrefs.GetInt("currentHonorPoint");
		// A trait already at level 2, or index 5, falls through to the refusal sound.
		if(showTraitNum<5 && PlayerData.trait[showTraitNum]==0 && getCurrentPoint>=traitPoint_1)
		{
			    getCurrentPoint-=traitPoint_1;
			    // Overwrites the in-memory honor with the saved value after deduction, so both
			    // totals match after a purchase.
			    PlayerData.currentHonorPoint=getCurrentPoint;
			    PlayerPrefs.SetInt("currentHonorPoint",getCurrentPoint);
                mainHonorText.text=PlayerData.currentHonorPoint.ToString();
		        mainHonotText1.text=PlayerData.currentHonorPoint.ToString();
		        mainHonotText2.text=PlayerData.currentHonorPoint.ToString();
			    lvUpPointText.text= traitPoint.ToString();
				// The display is reloaded from the saved level before StackUp so it advances from
				// the persisted value, not from a stale one.
				myAttribution[showTraitNum].currentStack=PlayerPrefs.GetInt("trait"+showTraitNum);
				myAttribution[showTraitNum].StackUp();
				PlayerData.trait[showTraitNum]+=1;
				PlayerPrefs.SetInt("trait"+showTraitNum,PlayerData.trait[showTraitNum]);
				// Recomputed after PlayerData.trait is raised, so the new bonus is included in the
				// labels written below.
				StatCalculate();
				gameObject.GetComponent<AudioSource>().clip =lobbySfx[1];
				gameObject.GetComponent<AudioSource>().Play();
		}
		else if(showTraitNum<5 && PlayerData.trait[showTraitNum]==1 && getCurrentPoint>=traitPoint_2)
		{
			    getCurrentPoint-=traitPoint_2;
			    PlayerData.currentHonorPoint=getCurrentPoint;
			    PlayerPrefs.SetInt("currentHonorPoint",getCurrentPoint);
                mainHonorText.text=PlayerData.currentHonorPoint.ToString();
		        mainHonotText1.text=PlayerData.currentHonorPoint.ToString();
		        mainHonotText2.text=PlayerData.currentHonorPoint.ToString();
			    lvUpPointText.text= traitPoint.ToString();
				myAttribution[showTraitNum].currentStack=PlayerPrefs.GetInt("trait"+showTraitNum);
				myAttribution[showTraitNum].StackUp();
				myAttribution[showTraitNum].RefreshStackBar();
				PlayerData.trait[showTraitNum]+=1;
				PlayerPrefs.SetInt("trait"+showTraitNum,PlayerData.trait[showTraitNum]);
				StatCalculate();
				gameObject.GetComponent<AudioSource>().clip =lobbySfx[1];
				gameObject.GetComponent<AudioSource>().Play();
		}
		else
		{
			gameObject.GetComponent<AudioSource>().clip =lobbySfx[3];
		    gameObject.GetComponent<AudioSource>().Play();
		}
		// Runs on both paths so the labels always show the current PlayerData values.
		mainHpText.text=PlayerData.currentMaxHp.ToString();
		mainMaxManaText.text=PlayerData.currentMaxMana.ToString();
		mainAtkText.text=PlayerData.currentAtk.ToString();
		mainDefText.text=PlayerData.currentDef.ToString();
		mainDmgText.text=PlayerData.currentDmg.ToString();
		mainArmText.text=PlayerData.currentArm.ToString();
		mainManaText.text=PlayerData.currentMaxMp.ToString();
		mainHonorText.text=PlayerData.currentHonorPoint.ToString();
		mainHonotText1.text=PlayerData.currentHonorPoint.ToString();
		mainHonotText2.text=PlayerData.currentHonorPoint.ToString();
	}

	/// <summary>
	/// Swaps the main panel for the customise panel, hides the mission panel, and opens on the
	/// ability tab with the attribution window closed and the custom button hidden.
	/// </summary>
	public void ClickCustomBtn()
	{
		gameObject.GetComponent<AudioSource>().clip =lobbySfx[0];
		gameObject.GetComponent<AudioSource>().Play();
		btn_custom.gameObject.SetActive(false);
		mainPanel.SetActive(false);
		customPanel.SetActive(true);        
		missionPanel.SetActive(false);
		attributionWindow.SetActive(false);
		customTitleText.text="어빌리티";
	}
	/// <summary>
	/// Switches the customise panel to its attribution tab.
	/// </summary>
	public void ClickAttributionButton()
	{
		gameObject.GetComponent<AudioSource>().clip =lobbySfx[0];
		gameObject.GetComponent<AudioSource>().Play();
		attributionWindow.SetActive(true);
		customTitleText.text="특성";
	}
	/// <summary>
	/// Switches back to the ability tab by closing the attribution window.
	/// </summary>
	public void ClickAbilityButton()
	{
		gameObject.GetComponent<AudioSource>().clip =lobbySfx[0];
		gameObject.GetComponent<AudioSource>().Play();
		attributionWindow.SetActive(false);
		customTitleText.text="어빌리티";
	}
    /// <summary>
    /// Each Open* method hides the quest board, the start button and the main panel before showing
    /// its own panel, so only one screen is visible at a time.
    /// </summary>
    public void OpenTraitCustomWindow()
    {
        btn_questStart.gameObject.SetActive(false);
        questBoard.SetActive(false);
        gameObject.GetComponent<AudioSource>().clip =lobbySfx[0];
		gameObject.GetComponent<AudioSource>().Play();
        mainPanel.SetActive(false);
        traitCustomPanel.SetActive(true);               
    }
    public void CloseTraitCustomWimdow()
    {
        // Quest controls come back only when a stage was chosen; with currentSetStageNum 0 they
        // stay hidden.
        if(currentSetStageNum!=0)
		{
			btn_questStart.gameObject.SetActive(true);
            questBoard.SetActive(true);
		}
        gameObject.GetComponent<AudioSource>().clip =lobbySfx[0];
		gameObject.GetComponent<AudioSource>().Play();
        mainPanel.SetActive(true);
        traitCustomPanel.SetActive(false);  
    }
    public void OpenSkillCustomWindow()
    {
        btn_questStart.gameObject.SetActive(false);
        questBoard.SetActive(false);
        gameObject.GetComponent<AudioSource>().clip =lobbySfx[0];
		gameObject.GetComponent<AudioSource>().Play();
        mainPanel.SetActive(false);
        skillCustomPanel.SetActive(true);               
    }
    public void CloseSkillCustomWimdow()
    {
        if(currentSetStageNum!=0)
		{
			btn_questStart.gameObject.SetActive(true);
            questBoard.SetActive(true);
		}
        gameObject.GetComponent<AudioSource>().clip =lobbySfx[0];
		gameObject.GetComponent<AudioSource>().Play();
        mainPanel.SetActive(true);
        skillCustomPanel.SetActive(false);  
    }
    /// <summary>
    /// Same as the other Open* methods; the main panel is simply hidden twice.
    /// </summary>
    public void OpenCharWindow()
    {
        btn_questStart.gameObject.SetActive(false);
        questBoard.SetActive(false);
        mainPanel.SetActive(false);
        gameObject.GetComponent<AudioSource>().clip =lobbySfx[0];
		gameObject.GetComponent<AudioSource>().Play();
        mainPanel.SetActive(false);
        characterPanel.SetActive(true);               
    }
    /// <summary>
    /// Also closes the stat help board, which lives on the character panel.
    /// </summary>
    public void CloseCharWindow()
    {
        if(currentSetStageNum!=0)
		{
			btn_questStart.gameObject.SetActive(true);
            questBoard.SetActive(true);
		}
        CloseStatusInfoWindow(); 
        gameObject.GetComponent<AudioSource>().clip =lobbySfx[0];
		gameObject.GetComponent<AudioSource>().Play();
        mainPanel.SetActive(true);
        characterPanel.SetActive(false);  
    }
    public void OpenOptionWindow()
    {
        btn_questStart.gameObject.SetActive(false);
        questBoard.SetActive(false);
        gameObject.GetComponent<AudioSource>().clip =lobbySfx[0];
		gameObject.GetComponent<AudioSource>().Play();
        mainPanel.SetActive(false);
        optionPanel.SetActive(true);               
    }
    public void CloseOptionWindow()
    {
        if(currentSetStageNum!=0)
		{
			btn_questStart.gameObject.SetActive(true);
            questBoard.SetActive(true);
		}
        gameObject.GetComponent<AudioSource>().clip =lobbySfx[0];
		gameObject.GetComponent<AudioSource>().Play();
        mainPanel.SetActive(true);
        optionPanel.SetActive(false);  
    }
    /// <summary>
    /// Opens the mission panel in place of the customise panel and shows the custom button again.
    /// </summary>
    public void ClickMissionBtn()
	{
		gameObject.GetComponent<AudioSource>().clip =lobbySfx[0];
		gameObject.GetComponent<AudioSource>().Play();
		btn_custom.gameObject.SetActive(true);
		missionPanel.SetActive(true);
		customPanel.SetActive(false);        

		btn_custom.gameObject.SetActive(true); 
	}
	/// <summary>
	/// Returns to the main panel without playing a sound.
	/// </summary>
	public void CloseCustomPanel()
	{
		mainPanel.SetActive(true);
		customPanel.SetActive(false);        
		btn_custom.gameObject.SetActive(true);  
	}    
   

	/// <summary>
	/// For magic 1 to 4, stores the value in equipped slot 0 and passes it on to SetSpellSlot.
	/// SetSpellSlot treats it as a slot index and acts only while abilitySettingActive is true and
	/// the index is 0 to 2. Other values only play the click.
	/// </summary>
	public void SetMagicSlot01(int magic)
	{	
	    gameObject.GetComponent<AudioSource>().clip =lobbySfx[0];
		gameObject.GetComponent<AudioSource>().Play();
		if(magic==1)
		{
			PlayerData.currentSkill[0]=1;
			currentSelectedMagic=0;
			SetSpellSlot(1);
		}
		else if(magic==2)
		{
			PlayerData.currentSkill[0]=2;
			currentSelectedMagic=0;
			SetSpellSlot(2);
		}
		else if(magic==3)
		{
			PlayerData.currentSkill[0]=3;
			currentSelectedMagic=0;
			SetSpellSlot(3);
		}
		else if(magic==4)
		{
			PlayerData.currentSkill[0]=4;
			currentSelectedMagic=0;
			SetSpellSlot(4);
		}

	}

	/// <summary>
	/// The stored "sound" flag is read again in Start, so the setting carries over between
	/// sessions.
	/// </summary>
	public void SoundOn()
	{
	    PlayerPrefs.SetInt("sound",1);
		AudioListener.volume=1;
	}
	public void SoundOff()
	{
	    PlayerPrefs.SetInt("sound",0);
		AudioListener.volume=0;
	}

	/// <summary>
	/// Selects a stage, where stgNum is 1-based and must be at least 1 because it indexes
	/// questSlot[stgNum-1]. The previous slot's text goes back to black, the new one turns white,
	/// and the stage manager shows the quest details. The three reward labels are then set by
	/// stage: stage 25 gives 1, 0.2, 1, and any stage not listed dims all three.
	/// </summary>
	public void SetGameStage(int stgNum)
	{
		gameObject.GetComponent<AudioSource>().clip =lobbySfx[0];
		gameObject.GetComponent<AudioSource>().Play();
		questBoard.SetActive(true);
		if(currentSetStageNum!=0)
		{
		questSlot[currentSetStageNum-1].GetComponentInChildren<Text>().color=new Color(0,0,0,1); 
		}
		questSlot[stgNum-1].GetComponentInChildren<Text>().color=new Color(1,1,1,1);
		currentSetStageNum=stgNum;
		currentStageManager.ShowQuestStat(currentSetStageNum);
		if(currentSetStageNum==0)
		{
		btn_questStart.gameObject.SetActive(false);
		}
		else
		{
		btn_questStart.gameObject.SetActive(true);	
		}
        // All three labels take the RGB of the first label and only their alpha changes.
        Color effectTextColor=addReward[0].GetComponent<Text>().color;
		if(stgNum==5)
		{
		addReward[0].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,0.2f);
		addReward[1].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		addReward[2].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		}
		else if(stgNum==10)
		{
		addReward[0].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		addReward[1].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		addReward[2].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		}
		else if(stgNum==15)
		{
		addReward[0].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,0.2f);
		addReward[1].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		addReward[2].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		}
		else if(stgNum==20)
		{
		addReward[0].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		addReward[1].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		addReward[2].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		}

		else if(stgNum==25)
		{
		addReward[0].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		addReward[1].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,0.2f);
		addReward[2].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		}
		else if(stgNum==30)
		{
		addReward[0].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		addReward[1].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		addReward[2].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		}
		else if(stgNum==35)
		{
		addReward[0].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,0.2f);
		addReward[1].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,0.2f);
		addReward[2].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,1f);
		}
		else
		{
		addReward[0].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,0.2f);
		addReward[1].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,0.2f);
		addReward[2].GetComponent<Text>().color=new Color(effectTextColor.r,effectTextColor.g,effectTextColor.b,0.2f);
		}
	}
	/// <summary>
	/// Stores the chosen stage in the static StageManager.currentStageNum, destroys the GameObject
	/// named "SoundManager" if one exists, and activates currentFadeOut as the last step. No scene
	/// is loaded in this method.
	/// </summary>
	public void LoadGameStage()
	{	
	    gameObject.GetComponent<AudioSource>().clip =lobbySfx[2]; 
		gameObject.GetComponent<AudioSource>().Play();
		Destroy(GameObject.Find("SoundManager"));		
		StageManager.currentStageNum=currentSetStageNum;
        currentFadeOut.SetActive(true); 
	}

    /// <summary>
    /// Loads a scene by name, so "01Title" must be in the build's scene list.
    /// </summary>
    public void LoadTitleScene()
    {
        Destroy(GameObject.Find("SoundManager"));
        SceneManager.LoadScene("01Title");
    }

	/// <summary>
	/// Completes an equip started by SetThisMagic. Slot spellSlotNum (0 to 2) receives
	/// currentSelectedMagic in PlayerData, in both icons and in PlayerPrefs "currentSkill"+slot.
	/// Example: ability 4 into slot 1 sets currentSkill[1] to 4, saves currentSkill1 as 4 and loads
	/// "Icons/ability_4". The equip marks are refreshed even when no equip is pending.
	/// </summary>
	public void SetSpellSlot(int spellSlotNum)
	{
		if(abilitySettingActive==true)
		{
		skillEquipmentArrow.SetActive(false);
		gameObject.GetComponent<AudioSource>().clip =lobbySfx[5];
		gameObject.GetComponent<AudioSource>().Play();

		for(int i=0;i<3;i++)
		{
			if(spellSlotNum==i)
			{
				// The inner loop matches only when currentSelectedMagic is 0 to 11; outside that
				// range nothing is written.
				for(int j=0;j<12;j++)
				{
					if(currentSelectedMagic==j)
					{
						myCustomSpell[i].GetComponent<Image>().sprite=Resources.Load<Sprite>("Icons/ability_"+j);
						PlayerData.currentSkill[i]=currentSelectedMagic;

						mainAbilityIcon[i].sprite=Resources.Load<Sprite>("Icons/ability_"+j);

						PlayerPrefs.SetInt("currentSkill"+spellSlotNum,j);


					}
				}
				// After placement, filled slots return to full colour and empty (negative) slots
				// get the default sprite again.
				for(int j=0;j<3;j++)
				{
					if(PlayerData.currentSkill[j]>=0)
					{
						myCustomSpell[j].GetComponent<Image>().color=new Color(1,1,1);
					}
					else
					{
						myCustomSpell[j].GetComponentInParent<Image>().sprite=Resources.Load<Sprite>("UI/ui_AbilityIconDefault");
					}
				}
				currentSelectedMagic=0;				
			}
			// Runs for all three slots whether or not one matched, so every slot ends at full
			// opacity and the Equip button is hidden.
			btn_AbilityEquip.SetActive(false);
			myCustomSpell[i].GetComponent<Image>().color=new Color(1,1,1,1);
		}
		abilitySettingActive=false;

		}
		CheckSkillEquipMark();
	}
	/// <summary>
	/// Scans the whole table and returns the last row whose "abilityName" equals abilityName and
	/// whose "level" equals the ability's current level, or -1 when none does. Callers use the
	/// result directly as an index, so a missing row throws ArgumentOutOfRangeException.
	/// </summary>
	public int FindAbilityLine(string abilityName, int abilityNum)
	{
		int thisNum=-1;
		for(int i=0;i<abilityTable.Count;i++)
		{
		   if((string)abilityTable[i]["abilityName"]==abilityName && (int)abilityTable[i]["level"]==PlayerData.skillLevel[abilityNum])
		   {
			   thisNum=i;
		   }
		}
		return thisNum;
	}

	/// <summary>
	/// Buys one level of the shown ability if PlayerData holds enough honor. The cost is taken from
	/// the in-memory total and, separately, from the saved PlayerPrefs total. The new level is
	/// saved as "skill"+ability, and ShowThisAbility then redraws the view with the next cost.
	/// Example: 30 honor and cost 8 leave 22.
	/// </summary>
	public void UpgradeAbility()
	{
		if(PlayerData.currentHonorPoint>=currentAbilityUpgradePoint)
		{
			PlayerData.currentHonorPoint-=currentAbilityUpgradePoint;
		int getCurrentPoint=PlayerPrefs.GetInt("currentHonorPoint");
		getCurrentPoint-=currentAbilityUpgradePoint;
		PlayerPrefs.SetInt("currentHonorPoint",getCurrentPoint);
        mainHonorText.text=PlayerData.currentHonorPoint.ToString();
		mainHonotText1.text=PlayerData.currentHonorPoint.ToString();
		mainHonotText2.text=PlayerData.currentHonorPoint.ToString();

		PlayerData.skillLevel[showAbilityNum]++;
		PlayerPrefs.SetInt("skill"+showAbilityNum,PlayerData.skillLevel[showAbilityNum]);
		    ShowThisAbility(showAbilityNum);
		gameObject.GetComponent<AudioSource>().clip =lobbySfx[1];
		gameObject.GetComponent<AudioSource>().Play();
		}
		else
		{
		gameObject.GetComponent<AudioSource>().clip =lobbySfx[3];
		gameObject.GetComponent<AudioSource>().Play();	
		}
	}

	/// <summary>
	/// Cancels any pending equip, highlights entry abilityNum and fills the detail view. Name and
	/// description come from row abilityNum*4, combat values from FindAbilityLine under a fixed
	/// English name, and the next upgrade cost from the ability's four-row group. Abilities 0, 1,
	/// 3, 4 and 6 show accuracy and damage, 2 shows armor buff and turns, and 5 shows damage buff
	/// and turns. For an abilityNum outside 0 to 6 only the highlight and the Equip/Unequip buttons
	/// change.
	/// </summary>
	public void ShowThisAbility(int abilityNum)
	{
		ReleaseThisMagic();
		showAbilityNum=abilityNum;
		int currentLanguageNum=PlayerPrefs.GetInt("currentLanguage");
		for(int i=0;i<7;i++)
		{
			if(i==abilityNum)
			{
				slotObject[i].color=new Color(1,1,1,1);
			}
			else
			{
				slotObject[i].color=new Color(1,1,1,0.5f);
			}
		}
		if(abilityNum==0)
		{
			// The first row of the ability's four-row group carries its display text.
			int calNum=abilityNum*4;
			if(currentLanguageNum==0)
			{
				selectedSpellName.text=(string)abilityTable[calNum]["abilityName"];
				selectedSpellInfo.text=(string)abilityTable[calNum]["DescriptionEng"];
			}
			else if(currentLanguageNum==1)
			{
				selectedSpellName.text=(string)abilityTable[calNum]["abilityNameKor"];
				selectedSpellInfo.text=(string)abilityTable[calNum]["Description"];
			}
			else if(currentLanguageNum==2)
			{
				selectedSpellName.text=(string)abilityTable[calNum]["abilityNameJpn"];
				selectedSpellInfo.text=(string)abilityTable[calNum]["DescriptionJpn"];
			}
			abilityLevel.text=PlayerData.skillLevel[0].ToString();
			// Above level 3 the ability is at its highest level, so the upgrade button and cost
			// are hidden.
			if(PlayerData.skillLevel[0]>3)
			{
				btn_AbilityUp.SetActive(false);
				abilityUpPoint.gameObject.SetActive(false);
			}
			else if(PlayerData.skillLevel[0]<4)
			{
				btn_AbilityUp.SetActive(true);
				abilityUpPoint.gameObject.SetActive(true);
			}
			int getIndex=FindAbilityLine("Slash",abilityNum);
			int targetMana=(int) abilityTable[getIndex]["useMana"];
			manaCost.text =targetMana.ToString();
			// Fractions are shown as percentages with a plus sign only when positive: 0.5 shows
			// "+50%", 0 shows "0%" and -0.25 shows "-25%".
			float targetAccuracy=(float) abilityTable[getIndex]["addAtk"]*100;
			if(targetAccuracy>0)
			{accuracy.text="+"+targetAccuracy.ToString()+"%";}
			else
			{accuracy.text=targetAccuracy.ToString()+"%";}
			float targetdamage=(float) abilityTable[getIndex]["addDmg"]*100;
			if(targetdamage>0)
			{damage.text="+"+targetdamage.ToString()+"%";}
			else
			{damage.text=targetdamage.ToString()+"%";}

			// Levels 1 to 3 read the cost from rows 0 to 2, so level 2 uses
			// abilityTable[1]["upgradePoint"]; the other abilities add their group offset of 4 per
			// ability.
			for(int i=0;i<3;i++)
			{
				if(PlayerData.skillLevel[0]==(i+1))
			     {
					 int calUpgradePoint=(int) abilityTable[i]["upgradePoint"];
					 currentAbilityUpgradePoint=calUpgradePoint;
					 abilityUpPoint.text=calUpgradePoint.ToString();
			     }
				
			}
			title_acc.SetActive(true);
			title_dmg.SetActive(true);
			title_armBuff.SetActive(false);
			title_dmgBuff.SetActive(false);
			title_turns.SetActive(false);
			accuracy.gameObject.SetActive(true);  
			damage.gameObject.SetActive(true);
			armBuff.gameObject.SetActive(false);
			dmgBuff.gameObject.SetActive(false);
			buffTurns.gameObject.SetActive(false);
		}
		else if(abilityNum==1)
		{
			int calNum=abilityNum*4;
			if(currentLanguageNum==0)
			{
			selectedSpellName.text=(string)abilityTable[calNum]["abilityName"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["DescriptionEng"];
			}
			else if(currentLanguageNum==1)
			{
			selectedSpellName.text=(string)abilityTable[calNum]["abilityNameKor"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["Description"];
			}
			else if(currentLanguageNum==2)
			{
				selectedSpellName.text=(string)abilityTable[calNum]["abilityNameJpn"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["DescriptionJpn"];
			}
			abilityLevel.text=PlayerData.skillLevel[1].ToString();
				if(PlayerData.skillLevel[1]>3)
			{
				btn_AbilityUp.SetActive(false);
				abilityUpPoint.gameObject.SetActive(false);
			}
			else if(PlayerData.skillLevel[1]<4)
			{
				btn_AbilityUp.SetActive(true);
				abilityUpPoint.gameObject.SetActive(true);
			}
			int getIndex=FindAbilityLine("Rush",abilityNum);
			int targetMana=(int) abilityTable[getIndex]["useMana"];
			manaCost.text =targetMana.ToString();
			float targetAccuracy=(float) abilityTable[getIndex]["addAtk"]*100;
			if(targetAccuracy>0)
			{accuracy.text="+"+targetAccuracy.ToString()+"%";}
			else
			{accuracy.text=targetAccuracy.ToString()+"%";}
			float targetdamage=(float) abilityTable[getIndex]["addDmg"]*100;
			if(targetdamage>0)
			{damage.text="+"+targetdamage.ToString()+"%";}
			else
			{damage.text=targetdamage.ToString()+"%";}


			for(int i=0;i<3;i++)
			{
				if(PlayerData.skillLevel[1]==(i+1))
			     {
					 int calUpgradePoint=(int) abilityTable[4+i]["upgradePoint"];
					 currentAbilityUpgradePoint=calUpgradePoint;
					 abilityUpPoint.text=calUpgradePoint.ToString();
			     }
				
			}
			title_acc.SetActive(true);
			title_dmg.SetActive(true);
			title_armBuff.SetActive(false);
			title_dmgBuff.SetActive(false);
			title_turns.SetActive(false);
			accuracy.gameObject.SetActive(true);  
			damage.gameObject.SetActive(true);
			armBuff.gameObject.SetActive(false);
			dmgBuff.gameObject.SetActive(false);
			buffTurns.gameObject.SetActive(false);

		}
		else if(abilityNum==2)
		{
			int calNum=abilityNum*4;
			if(currentLanguageNum==0)
			{
			selectedSpellName.text=(string)abilityTable[calNum]["abilityName"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["DescriptionEng"];
			}
			else if(currentLanguageNum==1)
			{
			selectedSpellName.text=(string)abilityTable[calNum]["abilityNameKor"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["Description"];
			}
			else if(currentLanguageNum==2)
			{
				selectedSpellName.text=(string)abilityTable[calNum]["abilityNameJpn"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["DescriptionJpn"];
			}
			abilityLevel.text=PlayerData.skillLevel[2].ToString();
			int getIndex=FindAbilityLine("Guard",abilityNum);
			int targetMana=(int) abilityTable[getIndex]["useMana"];
			manaCost.text =targetMana.ToString();
			// The armor buff is an int column shown as a flat value, so 3 displays as "+3".
			float targetarmBuff=(int) abilityTable[getIndex]["burfArm"];
			armBuff.text="+"+targetarmBuff.ToString();
			// The displayed turn count is the column value minus one, so 3 turns in the table
			// shows as 2.
			float targetbuffTurn=(int) abilityTable[getIndex]["burfArmTurn"];
			targetbuffTurn-=1;
			buffTurns.text=targetbuffTurn.ToString();

			if(PlayerData.skillLevel[2]>3)
			{
				btn_AbilityUp.SetActive(false);
				abilityUpPoint.gameObject.SetActive(false);
			}
			else if(PlayerData.skillLevel[2]<4)
			{
				btn_AbilityUp.SetActive(true);
				abilityUpPoint.gameObject.SetActive(true);
			}

			for(int i=0;i<3;i++)
			{
				if(PlayerData.skillLevel[2]==(i+1))
			     {
					 int calUpgradePoint=(int) abilityTable[8+i]["upgradePoint"];
					 currentAbilityUpgradePoint=calUpgradePoint;
					 abilityUpPoint.text=calUpgradePoint.ToString();
			     }				
			}
			
			title_acc.SetActive(false);
			title_dmg.SetActive(false);
			title_armBuff.SetActive(true);
			title_dmgBuff.SetActive(false);
			title_turns.SetActive(true);
			accuracy.gameObject.SetActive(false);  
			damage.gameObject.SetActive(false);
			armBuff.gameObject.SetActive(true);
			dmgBuff.gameObject.SetActive(false);
			buffTurns.gameObject.SetActive(true);
		}
		else if(abilityNum==3)
		{
			int calNum=abilityNum*4;
			if(currentLanguageNum==0)
			{
			selectedSpellName.text=(string)abilityTable[calNum]["abilityName"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["DescriptionEng"];
			}
			else if(currentLanguageNum==1)
			{
			selectedSpellName.text=(string)abilityTable[calNum]["abilityNameKor"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["Description"];
			}
			else if(currentLanguageNum==2)
			{
				selectedSpellName.text=(string)abilityTable[calNum]["abilityNameJpn"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["DescriptionJpn"];
			}
			abilityLevel.text=PlayerData.skillLevel[3].ToString();
			if(PlayerData.skillLevel[3]>3)
			{
				btn_AbilityUp.SetActive(false);
				abilityUpPoint.gameObject.SetActive(false);
			}
			else if(PlayerData.skillLevel[3]<4)
			{
				btn_AbilityUp.SetActive(true);
				abilityUpPoint.gameObject.SetActive(true);
			}
			int getIndex=FindAbilityLine("Stab",abilityNum);
			int targetMana=(int) abilityTable[getIndex]["useMana"];
			manaCost.text =targetMana.ToString();
			float targetAccuracy=(float) abilityTable[getIndex]["addAtk"]*100;
			if(targetAccuracy>0)
			{accuracy.text="+"+targetAccuracy.ToString()+"%";}
			else
			{accuracy.text=targetAccuracy.ToString()+"%";}
			float targetdamage=(float) abilityTable[getIndex]["addDmg"]*100;
			if(targetdamage>0)
			{damage.text="+"+targetdamage.ToString()+"%";}
			else
			{damage.text=targetdamage.ToString()+"%";}
			
			for(int i=0;i<3;i++)
			{
				if(PlayerData.skillLevel[3]==(i+1))
			     {
					 int calUpgradePoint=(int) abilityTable[12+i]["upgradePoint"];
					 currentAbilityUpgradePoint=calUpgradePoint;
					 abilityUpPoint.text=calUpgradePoint.ToString();
			     }				
			}

			
			title_acc.SetActive(true);
			title_dmg.SetActive(true);
			title_armBuff.SetActive(false);
			title_dmgBuff.SetActive(false);
			title_turns.SetActive(false);
			accuracy.gameObject.SetActive(true);  
			damage.gameObject.SetActive(true);
			armBuff.gameObject.SetActive(false);
			dmgBuff.gameObject.SetActive(false);
			buffTurns.gameObject.SetActive(false);
		}
		else if(abilityNum==4)
		{
			int calNum=abilityNum*4;
			if(currentLanguageNum==0)
			{
			selectedSpellName.text=(string)abilityTable[calNum]["abilityName"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["DescriptionEng"];
			}
			else if(currentLanguageNum==1)
			{
			selectedSpellName.text=(string)abilityTable[calNum]["abilityNameKor"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["Description"];
			}
			else if(currentLanguageNum==2)
			{
				selectedSpellName.text=(string)abilityTable[calNum]["abilityNameJpn"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["DescriptionJpn"];
			}
			abilityLevel.text=PlayerData.skillLevel[4].ToString();
			if(PlayerData.skillLevel[4]>3)
			{
				btn_AbilityUp.SetActive(false);
				abilityUpPoint.gameObject.SetActive(false);
			}
			else if(PlayerData.skillLevel[4]<4)
			{
				btn_AbilityUp.SetActive(true);
				abilityUpPoint.gameObject.SetActive(true);
			}
			int getIndex=FindAbilityLine("Fire arrow",abilityNum);
			int targetMana=(int) abilityTable[getIndex]["useMana"];
			manaCost.text =targetMana.ToString();
			float targetAccuracy=(float) abilityTable[getIndex]["addAtk"]*100;
			if(targetAccuracy>0)
			{accuracy.text="+"+targetAccuracy.ToString()+"%";}
			else
			{accuracy.text=targetAccuracy.ToString()+"%";}
			float targetdamage=(float) abilityTable[getIndex]["addDmg"]*100;
			if(targetdamage>0)
			{damage.text="+"+targetdamage.ToString()+"%";}
			else
			{damage.text=targetdamage.ToString()+"%";}

			for(int i=0;i<3;i++)
			{
				if(PlayerData.skillLevel[4]==(i+1))
			     {
					 int calUpgradePoint=(int) abilityTable[16+i]["upgradePoint"];
					 currentAbilityUpgradePoint=calUpgradePoint;
					 abilityUpPoint.text=calUpgradePoint.ToString();
			     }				
			}

			title_acc.SetActive(true);
			title_dmg.SetActive(true);
			title_armBuff.SetActive(false);
			title_dmgBuff.SetActive(false);
			title_turns.SetActive(false);
			accuracy.gameObject.SetActive(true);  
			damage.gameObject.SetActive(true);
			armBuff.gameObject.SetActive(false);
			dmgBuff.gameObject.SetActive(false);
			buffTurns.gameObject.SetActive(false);
		}
		else if(abilityNum==5)
		{
			int calNum=abilityNum*4;
			if(currentLanguageNum==0)
			{
			selectedSpellName.text=(string)abilityTable[calNum]["abilityName"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["DescriptionEng"];
			}
			else if(currentLanguageNum==1)
			{
			selectedSpellName.text=(string)abilityTable[calNum]["abilityNameKor"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["Description"];
			}
			else if(currentLanguageNum==2)
			{
				selectedSpellName.text=(string)abilityTable[calNum]["abilityNameJpn"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["DescriptionJpn"];
			}
			abilityLevel.text=PlayerData.skillLevel[5].ToString();
				if(PlayerData.skillLevel[5]>3)
			{
				btn_AbilityUp.SetActive(false);
				abilityUpPoint.gameObject.SetActive(false);
			}
			else if(PlayerData.skillLevel[5]<4)
			{
				btn_AbilityUp.SetActive(true);
				abilityUpPoint.gameObject.SetActive(true);
			}
			int getIndex=FindAbilityLine("Battle cry",abilityNum);
			int targetMana=(int) abilityTable[getIndex]["useMana"];
			manaCost.text =targetMana.ToString();
			// The damage buff is a fraction shown as a percentage, always with a plus sign: 0.25
			// shows "+25%".
			float targetdmgBuff=(float) abilityTable[getIndex]["burfDmg"]*100;
			dmgBuff.text="+"+targetdmgBuff.ToString()+"%";
			float targetbuffTurn=(int) abilityTable[getIndex]["burfDmgTurn"];
			targetbuffTurn-=1;
			buffTurns.text=targetbuffTurn.ToString();

			for(int i=0;i<3;i++)
			{
				if(PlayerData.skillLevel[5]==(i+1))
			     {
					 int calUpgradePoint=(int) abilityTable[20+i]["upgradePoint"];
					 currentAbilityUpgradePoint=calUpgradePoint;
					 abilityUpPoint.text=calUpgradePoint.ToString();
			     }				
			}

			
			title_acc.SetActive(false);
			title_dmg.SetActive(false);
			title_armBuff.SetActive(false);
			title_dmgBuff.SetActive(true);
			title_turns.SetActive(true);
			accuracy.gameObject.SetActive(false);  
			damage.gameObject.SetActive(false);
			armBuff.gameObject.SetActive(false);
			dmgBuff.gameObject.SetActive(true);
			buffTurns.gameObject.SetActive(true);
		}
		else if(abilityNum==6)
		{
			int calNum=abilityNum*4;
			if(currentLanguageNum==0)
			{
			selectedSpellName.text=(string)abilityTable[calNum]["abilityName"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["DescriptionEng"];
			}
			else if(currentLanguageNum==1)
			{
			selectedSpellName.text=(string)abilityTable[calNum]["abilityNameKor"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["Description"];
			}
			else if(currentLanguageNum==2)
			{
				selectedSpellName.text=(string)abilityTable[calNum]["abilityNameJpn"];
			selectedSpellInfo.text=(string)abilityTable[calNum]["DescriptionJpn"];
			}
			abilityLevel.text=PlayerData.skillLevel[6].ToString();
			if(PlayerData.skillLevel[6]>3)
			{
				btn_AbilityUp.SetActive(false);
				abilityUpPoint.gameObject.SetActive(false);
			}
			else if(PlayerData.skillLevel[6]<4)
			{
				btn_AbilityUp.SetActive(true);
				abilityUpPoint.gameObject.SetActive(true);
			}
			int getIndex=FindAbilityLine("Poison arrow",abilityNum);
			int targetMana=(int) abilityTable[getIndex]["useMana"];
			manaCost.text =targetMana.ToString();
			float targetAccuracy=(float) abilityTable[getIndex]["addAtk"]*100;
			if(targetAccuracy>0)
			{accuracy.text="+"+targetAccuracy.ToString()+"%";}
			else
			{accuracy.text=targetAccuracy.ToString()+"%";}
			float targetdamage=(float) abilityTable[getIndex]["addDmg"]*100;
			if(targetdamage>0)
			{damage.text="+"+targetdamage.ToString()+"%";}
			else
			{damage.text=targetdamage.ToString()+"%";}

			for(int i=0;i<3;i++)
			{
				if(PlayerData.skillLevel[6]==(i+1))
			     {
					 int calUpgradePoint=(int) abilityTable[24+i]["upgradePoint"];
					 currentAbilityUpgradePoint=calUpgradePoint;
					 abilityUpPoint.text=calUpgradePoint.ToString();
			     }				
			}

			
			title_acc.SetActive(true);
			title_dmg.SetActive(true);
			title_armBuff.SetActive(false);
			title_dmgBuff.SetActive(false);
			title_turns.SetActive(false);
			accuracy.gameObject.SetActive(true);  
			damage.gameObject.SetActive(true);
			armBuff.gameObject.SetActive(false);
			dmgBuff.gameObject.SetActive(false);
			buffTurns.gameObject.SetActive(false);
		}
		// An ability that one of the three equipped slots already holds shows Unequip instead of
		// Equip.
		int equipCheck=0;
		for(int i=0;i<3;i++)
		{
			if(PlayerData.currentSkill[i]==abilityNum)
			{
				equipCheck++;
			}
		}

		if(equipCheck>0)
		{
			btn_AbilityEquip.SetActive(false);	
			btn_AbilityUnequip.SetActive(true);
		}
		else
		{
			btn_AbilityUnequip.SetActive(false);
			btn_AbilityEquip.SetActive(true);	

		}
	}
	/// <summary>
	/// Leaves equip mode and returns all three slot images to full opacity. It does not hide
	/// skillEquipmentArrow or undo the "ready" sprites set by SetThisMagic.
	/// </summary>
	public void ReleaseThisMagic()
	{
		abilitySettingActive=false;
		for(int i=0;i<3;i++)
		{
			myCustomSpell[i].gameObject.GetComponent<Image>().color=new Color(1,1,1,1);
		}
	}
	/// <summary>
	/// Starts equip mode for the shown ability. Its spell number is taken from the card slot at the
	/// same index, which Start maps one to one. Empty slots (negative) show the "ready" sprite and
	/// filled slots are dimmed, and the next SetSpellSlot call places the ability.
	/// </summary>
	public void SetThisMagic()
	{

		currentSelectedMagic=currentCardSlot[showAbilityNum].currentSpellNum;
		skillEquipmentArrow.SetActive(true);
		for(int i=0;i<3;i++)
		{
				if(PlayerData.currentSkill[i]<0)
				{
				     // GetComponentInParent checks the object itself first, so this reaches the
				     // slot's own Image when it has one.
				     myCustomSpell[i].GetComponentInParent<Image>().sprite=Resources.Load<Sprite>("UI/ui_AbilityIconReady");

				}
				else
				{
					myCustomSpell[i].GetComponentInParent<Image>().color=new Color(1,1,1,0.5f);
				}
		}
		abilitySettingActive=true;
		CheckSkillEquipMark();
	}
	/// <summary>
	/// This removes the shown ability from every equipped slot that holds it, setting those slots
	/// to -1, which means empty, in PlayerData and PlayerPrefs "currentSkill"+slot.
	/// </summary>
	public void ResetAbility()
	{
		for(int i=0;i<3;i++)
		{
			if(PlayerData.currentSkill[i]==showAbilityNum)
			{
				myCustomSpell[i].GetComponentInParent<Image>().sprite=Resources.Load<Sprite>("UI/ui_AbilityIconDefault");
				PlayerData.currentSkill[i]=-1;
				PlayerPrefs.SetInt("currentSkill"+i,-1);
			    btn_AbilityUnequip.SetActive(false);
				btn_AbilityEquip.SetActive(true);	
				mainAbilityIcon[i].sprite=Resources.Load<Sprite>("UI/ui_AbilityIconDefault");	
			}
		}
		CheckSkillEquipMark();
	}
	/// <summary>
	/// Hides all seven marks, then shows the one for each equipped ability number from 0 to 6.
	/// Empty slots (-1) are skipped, and an ability equipped twice just sets the same mark again.
	/// </summary>
	public void CheckSkillEquipMark()
	{
		for(int i=0;i<7;i++)
		{
			skillEquipMark[i].SetActive(false);
		}
		for(int i=0;i<3;i++)
		{
			int calNum=PlayerData.currentSkill[i];
			if(calNum<7 && calNum>=0)
			{skillEquipMark[calNum].SetActive(true);}
		}        
	}

	public void CheckTutorialPanel()
	{
	}

	/// <summary>
	/// Claims rewards that are earned but not yet shown. A PlayerPrefs "rewardPanel"+i of 1 opens
	/// the panel, moves the key to 2 so it is never granted twice, and adds honor: 10 for panels 0,
	/// 2 and 4, 20 for 1, 3 and 5, and 40 for 6. An absent key reads 0 and is ignored.
	/// </summary>
	public void CheckRewardPanel()
	{
		for(int i=0;i<7;i++)
		{
			if(PlayerPrefs.GetInt("rewardPanel"+i)==1)
			{
				rewardPanel[i].SetActive(true);
				PlayerPrefs.SetInt("rewardPanel"+i,2);
				if(i==0 || i==2 || i==4)
				{
				// The saved total is updated first and then copied into PlayerData, so both hold
				// the same value.
				int getCurrentPoint=PlayerPrefs.GetInt("currentHonorPoint");
				getCurrentPoint+=10;
		        PlayerPrefs.SetInt("currentHonorPoint",getCurrentPoint);
                PlayerData.currentHonorPoint=getCurrentPoint;
				}
				else if(i==1 || i==3 || i==5)
				{
				int getCurrentPoint=PlayerPrefs.GetInt("currentHonorPoint");
				getCurrentPoint+=20;
		        PlayerPrefs.SetInt("currentHonorPoint",getCurrentPoint);
                PlayerData.currentHonorPoint=getCurrentPoint;
				}
				else if(i==6)
				{
				int getCurrentPoint=PlayerPrefs.GetInt("currentHonorPoint");
				getCurrentPoint+=40;
		        PlayerPrefs.SetInt("currentHonorPoint",getCurrentPoint);
                PlayerData.currentHonorPoint=getCurrentPoint;
				}
			}
		}

	}

	/// <summary>
	/// Closes one reward board and plays lobbySfx[4], the same sound as CloseRewardPanel.
	/// </summary>
	public void CloseRewardBoard(int boardNum)
	{
		rewardBoard[boardNum].SetActive(false);
		gameObject.GetComponent<AudioSource>().clip =lobbySfx[4];
		gameObject.GetComponent<AudioSource>().Play();
	}
	/// <summary>
	/// Closes one claimed reward panel and plays lobbySfx[4], the same sound as CloseRewardBoard.
	/// </summary>
	public void CloseRewardPanel(int panelNum)
	{
		rewardPanel[panelNum].SetActive(false);
		gameObject.GetComponent<AudioSource>().clip =lobbySfx[4];
		gameObject.GetComponent<AudioSource>().Play();
	}
	/// <summary>
	/// Unlocks ability entries 3 to 6 from claimed rewards 1, 3, 4 and 5 in turn; entries 0 to 2
	/// are never locked here. It tests for state 2, so it must run after CheckRewardPanel.
	/// </summary>
	public void SkillUnlockCheck()
	{
		if(PlayerPrefs.GetInt("rewardPanel1")==2)
		{
		   skillLocker[0].SetActive(false);
		   slotObject[3].gameObject.SetActive(true);
		}
		if(PlayerPrefs.GetInt("rewardPanel3")==2)
		{
		   skillLocker[1].SetActive(false);
		   slotObject[4].gameObject.SetActive(true);
		}
		if(PlayerPrefs.GetInt("rewardPanel4")==2)
		{
		   skillLocker[2].SetActive(false);
		   slotObject[5].gameObject.SetActive(true);
		}
		if(PlayerPrefs.GetInt("rewardPanel5")==2)
		{
		   skillLocker[3].SetActive(false);
		   slotObject[6].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Unlocks trait buttons from claimed rewards: 0 opens button 4, 1 opens 1, 2 opens 0, 3 opens
	/// 2 and 5 opens 3. Rewards 4 and 6 open none. Reward 0 also sets "firstTraitGet", which makes
	/// Start show trait 4.
	/// </summary>
	public void TraitUnlockCheck()
	{
		if(PlayerPrefs.GetInt("rewardPanel0")==2)
		{
		   traitLocker[0].SetActive(false);
		   skillBtn[4].SetActive(true);
		   PlayerPrefs.SetInt("firstTraitGet",1);
		}
		if(PlayerPrefs.GetInt("rewardPanel1")==2)
		{
		   traitLocker[1].SetActive(false);
		   skillBtn[1].SetActive(true);
		}
		if(PlayerPrefs.GetInt("rewardPanel2")==2)
		{
		   traitLocker[2].SetActive(false);
		   skillBtn[0].SetActive(true);
		}
		if(PlayerPrefs.GetInt("rewardPanel3")==2)
		{
		   traitLocker[3].SetActive(false);
		   skillBtn[2].SetActive(true);
		}
		if(PlayerPrefs.GetInt("rewardPanel5")==2)
		{
		   traitLocker[4].SetActive(false);
		   skillBtn[3].SetActive(true);
		}
	}
	public void CloseTutorialPanel()
	{
		tutorialPanel.SetActive(false);
	}

	/// <summary>
	/// Order matters here. Tables load before anything reads them, and rewards are claimed before
	/// the unlock checks. Trait levels are restored before the stack bars and StatCalculate, and
	/// card slots exist before CardGetCheck and ShowThisAbility(0).
	/// </summary>
	void Start()
	{
		questBoard.SetActive(false);
        currentFadeIn.SetActive(true);
		statTable=CSVReader.Read ("HansStat");
		abilityTable=CSVReader.Read ("HansAbility");
		traitTable=CSVReader.Read ("HansTrait");

		// Taken before CheckRewardPanel, so honor granted by rewards on this visit is not in
		// traitPoint.
		traitPoint=PlayerData.currentHonorPoint;
		lvUpPointText.text=traitPoint.ToString();
		currentChapterNum=PlayerPrefs.GetInt("currentChapter");
		CheckRewardPanel();
		SkillUnlockCheck();
		TraitUnlockCheck();
		// Only traits 0 to 4 are restored from PlayerPrefs; trait 5 keeps whatever PlayerData
		// already holds.
		for(int i=0;i<5;i++)
		{
			PlayerData.trait[i]=PlayerPrefs.GetInt("trait"+i);
		}
		// A saved chapter of 1 to 4 shows exactly one panel; 0 or any larger value shows none.
		for(int i=0;i<4;i++)
		{
			if(currentChapterNum-1==i)
			{
				chapterPanel[i].SetActive(true);
			}
			else
			{
				chapterPanel[i].SetActive(false);
			}

		}
		currentSelectedMagic=0;
		customPanel.SetActive(false);
		btn_custom.gameObject.SetActive(true);

		for(int i=0;i<7;i++)
		{
			currentCardSlot[i]=new CardSlot();
			currentCardSlot[i].currentSpellNum=i;
		}
		// All six trait buttons start enabled at full alpha, and each stack bar is synced to the
		// restored level.
		for(int i=0;i<6;i++)
		{
			skillBtn[i].GetComponent<Image>().color=new Color(1,1,1,1);
			skillBtn[i].GetComponent<Button>().enabled=true;
			myAttribution[i].currentStack=PlayerData.trait[i];
			myAttribution[i].RefreshStackBar();
		}
		CardGetCheck();
		currentSetStageNum=0;
        ShowThisAbility(0);
		// Without a first trait, showTraitNum is -1 so GetTrait does nothing until a trait is
		// shown.
		if(PlayerPrefs.GetInt("firstTraitGet")==0)
		{
			showTraitNum =-1;
		}
		else
		{
		   ShowTrait(4);
		}
		StatCalculate();
        mainHpText.text=PlayerData.currentMaxHp.ToString();
		mainMaxManaText.text=PlayerData.currentMaxMana.ToString();
		mainAtkText.text=PlayerData.currentAtk.ToString();
		mainDefText.text=PlayerData.currentDef.ToString();
		mainDmgText.text=PlayerData.currentDmg.ToString();
		mainArmText.text=PlayerData.currentArm.ToString();
		mainManaText.text=PlayerData.currentMaxMp.ToString();
		mainHonorText.text=PlayerData.currentHonorPoint.ToString();
		mainHonotText1.text=PlayerData.currentHonorPoint.ToString();
		mainHonotText2.text=PlayerData.currentHonorPoint.ToString();
        
		// Equipped abilities are restored from "currentSkill"+slot. An absent key reads as 0; an emptied slot (-1) shows the empty-slot icon.
		for(int i=0;i<3;i++)
		{
		  int calNum=PlayerPrefs.GetInt("currentSkill"+i);	
		  PlayerData.currentSkill[i]=calNum;
		  string icon=calNum<0 ? "UI/ui_AbilityIconDefault" : "Icons/ability_"+calNum;
		  mainAbilityIcon[i].sprite=Resources.Load<Sprite>(icon);
		  myCustomSpell[i].GetComponent<Image>().sprite=Resources.Load<Sprite>(icon);
		}

		// Every quest button stays clickable; cleared stages are only drawn at half alpha.
		for(int i=0;i<40;i++)
		{
			if(StageData.stageCleared[i]==true)
			{
				questSlot[i].GetComponent<Button>().enabled=true;
				questSlot[i].GetComponent<Image>().color=new Color(1,1,1,0.5f);

			}
			else if(StageData.stageCleared[i]==false)
			{
				questSlot[i].GetComponent<Button>().enabled=true;
				questSlot[i].GetComponent<Image>().color=new Color(1,1,1,1);

			}

		}
		// currentSetStageNum was set to 0 above, so this always hides the start button at startup.
		if(currentSetStageNum==0)
		{
		btn_questStart.gameObject.SetActive(false);
		}
		else
		{
		btn_questStart.gameObject.SetActive(true);	
		}	
		// A missing "sound" key reads as 0, so volume is muted until SoundOn has saved 1.
		if(PlayerPrefs.GetInt("sound")==0)
		{
		AudioListener.volume=0;
		}
		else if(PlayerPrefs.GetInt("sound")==1)
		{
		AudioListener.volume=1;	
		}
		CheckSkillEquipMark();
		// The tutorial opens once when "lobbyTutorial" is 1, and the key is then set to 0 so it
		// does not open again.
		if(PlayerPrefs.HasKey("lobbyTutorial"))
		{
			if(PlayerPrefs.GetInt("lobbyTutorial")==1)
			{
				tutorialPanel.SetActive(true);
				PlayerPrefs.SetInt("lobbyTutorial",0);
			}
		}
	}
}
