/*
 * Puts the in-battle HUD into the saved language, shows and hides the player and enemy stat
 * boards, and steps through the tutorial pages. Start loads the "LanguageData" table before
 * anything else, because switchStageLanguage and the rest read rows from it by number. Language
 * lookups read the "currentLanguage" preference: 0 selects the "eng" column, 1 "kor" and 2 "jpn".
 * Enemy details come from currentGameSystem.currentEnemy, where each entry's first child carries
 * the Enemy component. Stage 1 opens the tutorial, and closing it hands control back to
 * currentGameSystem.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;

public class GameUI : MonoBehaviour {

	#region 언어
	public Text pauseTitle;
		//-------------------------------
	public List<Dictionary<string, object>> languageTable = new List<Dictionary<string, object>> ();
	#endregion


	#region 튜토리얼

	public GameObject panel_Tutorial;
	//-------------------------------
	#endregion

	#region 스탯

	public Text[] enemy1Stat= new Text[5];
		/// <summary>
		/// Each enemy stat array is filled by LoadEnemyStat in the same slot order: 0 the mob name
		/// in the current language, then attack chance, defense chance, damage and armor in slots 1
		/// to 4.
		/// </summary>
		public Text[] enemy2Stat = new Text[5];
		public Text[] enemy3Stat = new Text[5];
		/// <summary>
		/// Indexed by the same enemy number, 0 to 2, that selects the entry in
		/// currentGameSystem.currentEnemy, so board i always shows enemy i.
		/// </summary>
		public GameObject[] enemyStatBoard = new GameObject[3];

		/// <summary>
		/// In this class the ability boards and their texts are only hidden and emptied, by
		/// InitializeAbilityBoard at Start.
		/// </summary>
		public GameObject[] enemyAbilityBoard = new GameObject[3];
		public Text[] enemyAbilityText = new Text[3];

		/// <summary>
		/// These flags record what this class last did to the boards, not what is actually visible,
		/// so showing or hiding a board from elsewhere makes the next toggle invert it.
		/// </summary>
		bool isPlayerStatBoardOn;
		bool isEnemyStatBoardOn;

		public GameSystem currentGameSystem;
		public Player currentPlayer;
		

		public Text turnText;
		public Text battleProgress;
		/// <summary>
		/// Slot order matches LoadPlayerStat: attack, defense, damage, armor.
		/// </summary>
		public Text[] playerStat = new Text[4];
		public GameObject playerStatBoard;
		public GameObject playerDefenseText;
		public GameObject playerBattleLog;
		public GameObject[] enemyBattleLog = new GameObject[3];

		/// <summary>
		/// Filled from table rows 53 and 54.
		/// </summary>
		public Text[] stageText = new Text[2];

	#endregion
	public Text newEnemyText;
	/// <summary>
	/// Filled from table rows 55 to 60 in order.
	/// </summary>
	public Text[] playerStatTitles = new Text[6];
	/// <summary>
	/// Filled from table rows 61 to 72 in order.
	/// </summary>
	public Text[] npcStatTitles = new Text[12];
	/// <summary>
	/// Filled from table rows 73 to 77 in order.
	/// </summary>
	public Text[] resultTexts = new Text[5];
	/// <summary>
	/// Filled from table rows 78 to 81 in order.
	/// </summary>
	public Text[] pauseTexts = new Text[4];
	/// <summary>
	/// All three entries get the same text, table row 119.
	/// </summary>
	public Text[] leftTurnText = new Text[3];

	/// <summary>
	/// Holds two page sequences walked by NextTutorial (0 to 3 and 4 to 6) plus a single page at 7;
	/// Start only opens page 0.
	/// </summary>
	public GameObject[] obj_Tutorial = new GameObject[8];
	/// <summary>
	/// Filled from table rows 177 to 192, sixteen rows for sixteen slots.
	/// </summary>
	public Text[] tutorialTexts = new Text[16];

	#region switch languages

	/// <summary>
	/// Writes every static HUD label from the language table. The three branches differ only in the
	/// column they read, and a saved value other than 0, 1 or 2 leaves all labels as they are. Each
	/// row number is fixed to one label, so moving rows in the data file changes which text lands
	/// where.
	/// </summary>
	public void switchStageLanguage()
	{
		if (PlayerPrefs.GetInt ("currentLanguage") == 0) {
			stageText[0].text = (string)(languageTable [53] ["eng"]);
			stageText[1].text = (string)(languageTable [54] ["eng"]);
			playerDefenseText.GetComponent<Text> ().text = (string)(languageTable [93] ["eng"]);

			// Row i goes to slot i - 55; for example row 55 fills playerStatTitles[0] and row 60
			// fills playerStatTitles[5]. The other loops use the same offset scheme with their own
			// start row.
			for (int i = 55; i < 61; i++) {
				playerStatTitles [i - 55].text = (string)languageTable [i] ["eng"];
			}
			for (int i = 61; i < 73; i++) {
				npcStatTitles [i - 61].text = (string)languageTable [i] ["eng"];
			}
			for (int i = 73; i < 78; i++) {
				resultTexts [i - 73].text = (string)languageTable [i] ["eng"];
			}
			for (int i = 78; i < 82; i++) {
				pauseTexts [i - 78].text = (string)languageTable [i] ["eng"];
			}
			pauseTitle.text = (string)(languageTable [118] ["eng"]);

			for (int i = 0; i < 3; i++) {
				leftTurnText [i].text = (string)languageTable [119] ["eng"];
			}

			// Row 177 fills tutorialTexts[0] and row 192 fills tutorialTexts[15].
			for (int i = 177; i < 193; i++) {
					tutorialTexts [i - 177].text = (string)languageTable [i] ["eng"];
			}
			newEnemyText.text = (string)(languageTable [198] ["eng"]);
		} else if (PlayerPrefs.GetInt ("currentLanguage") == 1) {

			// Same row-to-label mapping as the English branch, read from the "kor" column.
			stageText[0].text = (string)(languageTable [53] ["kor"]);
			stageText[1].text = (string)(languageTable [54] ["kor"]);
			playerDefenseText.GetComponent<Text> ().text = (string)(languageTable [93] ["kor"]);

			for (int i = 55; i < 61; i++) {
				playerStatTitles [i - 55].text = (string)languageTable [i] ["kor"];
			}
			for (int i = 61; i < 73; i++) {
				npcStatTitles [i - 61].text = (string)languageTable [i] ["kor"];
			}
			for (int i = 73; i < 78; i++) {
				resultTexts [i - 73].text = (string)languageTable [i] ["kor"];
			}
			for (int i = 78; i < 82; i++) {
				pauseTexts [i - 78].text = (string)languageTable [i] ["kor"];
			}
			pauseTitle.text = (string)(languageTable [118] ["kor"]);

			for (int i = 0; i < 3; i++) {
				leftTurnText [i].text = (string)languageTable [119] ["kor"];
			}

			for (int i = 177; i < 193; i++) {
				tutorialTexts [i - 177].text = (string)languageTable [i] ["kor"];
			}
			newEnemyText.text = (string)(languageTable [198] ["kor"]);
		} else if (PlayerPrefs.GetInt ("currentLanguage") == 2) {
			// Same row-to-label mapping as the English branch, read from the "jpn" column.
			stageText[0].text = (string)(languageTable [53] ["jpn"]);
			stageText[1].text = (string)(languageTable [54] ["jpn"]);
			playerDefenseText.GetComponent<Text> ().text = (string)(languageTable [93] ["jpn"]);

			for (int i = 55; i < 61; i++) {
				playerStatTitles [i - 55].text = (string)languageTable [i] ["jpn"];
			}
			for (int i = 61; i < 73; i++) {
				npcStatTitles [i - 61].text = (string)languageTable [i] ["jpn"];
			}
			for (int i = 73; i < 78; i++) {
				resultTexts [i - 73].text = (string)languageTable [i] ["jpn"];
			}
			for (int i = 78; i < 82; i++) {
				pauseTexts [i - 78].text = (string)languageTable [i] ["jpn"];
			}
			pauseTitle.text = (string)(languageTable [118] ["jpn"]);

			for (int i = 0; i < 3; i++) {
				leftTurnText [i].text = (string)languageTable [119] ["jpn"];
			}

			for (int i = 177; i < 193; i++) {
				tutorialTexts [i - 177].text = (string)languageTable [i] ["jpn"];
			}
			newEnemyText.text = (string)(languageTable [198] ["jpn"]);
		}
	}

	#endregion

	/// <summary>
	/// Hides and clears the ability boards.
	/// </summary>
	public void InitializeAbilityBoard()
	{
		for (int i = 0; i < 3; i++) {
			enemyAbilityBoard [i].SetActive (false);
			enemyAbilityText [i].text = string.Empty;
		}
	}

	//플레이어 Stat보여줌
	public void SwitchPlayerStat()
	{
		// Flips the board and the flag together, so repeated calls alternate between shown and
		// hidden.
		if (isPlayerStatBoardOn) {
			playerStatBoard.SetActive (false);
			isPlayerStatBoardOn = false;
		} else {
			playerStatBoard.SetActive (true);
			isPlayerStatBoardOn = true;
		}
	}

	/// <summary>
	/// Shows the enemy stat board.
	/// </summary>
	/// <param name="enemyNum">Enemy number.</param>
	public void ShowEnemyStatBoard(int enemyNum)
	{
		// When no enemy board is open, fills and shows the board for enemyNum and hides the
		// others. An enemyNum outside 0 to 2 hides all three and leaves the flag false. While a
		// board is open, any call closes all of them, so going from enemy 0 to enemy 1 takes two
		// calls: the first closes board 0 and the second opens board 1.
		if (!isEnemyStatBoardOn) {
			for (int i = 0; i < 3; i++) {
				if (enemyNum == i) {
					LoadEnemyStat (i);
					enemyStatBoard [i].SetActive (true);
					isEnemyStatBoardOn = true;
				} else {
					enemyStatBoard [i].SetActive (false);
				}
			}
		} else {
			for (int i = 0; i < 3; i++) {
				enemyStatBoard [i].SetActive (false);
			}
			isEnemyStatBoardOn = false;
		}
	}

	/// <summary>
	/// Loads the player stat.
	/// </summary>
	public void LoadPlayerStat()
	{
		// Values are turned into text at call time, so the board keeps showing them until this
		// method runs again.
		playerStat[0].text = currentPlayer.currentAtk.ToString();
		playerStat[1].text = currentPlayer.currentDef.ToString();
		playerStat[2].text = currentPlayer.currentDmg.ToString();
		playerStat[3].text = currentPlayer.currentArm.ToString();

	}

	/// <summary>
	/// Loads the enemy stat.
	/// </summary>
	/// <param name="enemyNum">Enemy number.</param>
	public void LoadEnemyStat(int enemyNum)
	{
		// Writes only the text array for enemyNum (0 to enemy1Stat, 1 to enemy2Stat, 2 to
		// enemy3Stat); any other number changes nothing. The name comes from the Enemy itself for
		// English and from the mob table for the other two languages.
		if (enemyNum == 0) {
			// The Enemy script sits on the first child of the enemy object rather than on the
			// object itself.
			Enemy thisEnemyScript = currentGameSystem.currentEnemy [enemyNum].transform.GetChild (0).GetComponent<Enemy> ();

			if (PlayerPrefs.GetInt ("currentLanguage") == 0) {
				enemy1Stat [0].text = thisEnemyScript.currentMobName;
			} else if (PlayerPrefs.GetInt ("currentLanguage") == 1) {
				// currentMobLine picks the row of currentGameSystem.mobTable, and the column picks
				// the localized name.
				enemy1Stat [0].text = (string)(currentGameSystem.mobTable [thisEnemyScript.currentMobLine] ["mobNameKor"]);
			} else if (PlayerPrefs.GetInt ("currentLanguage") == 2) {
				enemy1Stat [0].text = (string)(currentGameSystem.mobTable [thisEnemyScript.currentMobLine] ["mobNameJpn"]);
			}

			// Each stat line repeats the child lookup made for thisEnemyScript and reaches the
			// same component.
			enemy1Stat[1].text = currentGameSystem.currentEnemy[enemyNum].transform.GetChild(0).GetComponent<Enemy>().atkChance.ToString();
			enemy1Stat[2].text = currentGameSystem.currentEnemy[enemyNum].transform.GetChild(0).GetComponent<Enemy>().defChance.ToString();
			enemy1Stat[3].text = currentGameSystem.currentEnemy[enemyNum].transform.GetChild(0).GetComponent<Enemy>().damage.ToString();
			enemy1Stat[4].text = currentGameSystem.currentEnemy[enemyNum].transform.GetChild(0).GetComponent<Enemy>().arm.ToString();

		}
		// This test is separate from the one above, but enemyNum can match only one of 0, 1 and 2,
		// so at most one block runs.
		if (enemyNum == 1) {
			Enemy thisEnemyScript = currentGameSystem.currentEnemy [enemyNum].transform.GetChild (0).GetComponent<Enemy> ();

			if (PlayerPrefs.GetInt ("currentLanguage") == 0) {
				enemy2Stat [0].text = thisEnemyScript.currentMobName;
			} else if (PlayerPrefs.GetInt ("currentLanguage") == 1) {
				enemy2Stat [0].text = (string)(currentGameSystem.mobTable [thisEnemyScript.currentMobLine] ["mobNameKor"]);
			} else if (PlayerPrefs.GetInt ("currentLanguage") == 2) {
				enemy2Stat [0].text = (string)(currentGameSystem.mobTable [thisEnemyScript.currentMobLine] ["mobNameJpn"]);
			}

			enemy2Stat[1].text = currentGameSystem.currentEnemy[enemyNum].transform.GetChild(0).GetComponent<Enemy>().atkChance.ToString();
			enemy2Stat[2].text = currentGameSystem.currentEnemy[enemyNum].transform.GetChild(0).GetComponent<Enemy>().defChance.ToString();
			enemy2Stat[3].text = currentGameSystem.currentEnemy[enemyNum].transform.GetChild(0).GetComponent<Enemy>().damage.ToString();
			enemy2Stat[4].text = currentGameSystem.currentEnemy[enemyNum].transform.GetChild(0).GetComponent<Enemy>().arm.ToString();

		}
		else if (enemyNum == 2) {
			Enemy thisEnemyScript = currentGameSystem.currentEnemy [enemyNum].transform.GetChild (0).GetComponent<Enemy> ();

			if (PlayerPrefs.GetInt ("currentLanguage") == 0) {
				enemy3Stat [0].text = thisEnemyScript.currentMobName;
			} else if (PlayerPrefs.GetInt ("currentLanguage") == 1) {
				enemy3Stat [0].text = (string)(currentGameSystem.mobTable [thisEnemyScript.currentMobLine] ["mobNameKor"]);
			} else if (PlayerPrefs.GetInt ("currentLanguage") == 2) {
				enemy3Stat [0].text = (string)(currentGameSystem.mobTable [thisEnemyScript.currentMobLine] ["mobNameJpn"]);
			}

			enemy3Stat[1].text = currentGameSystem.currentEnemy[enemyNum].transform.GetChild(0).GetComponent<Enemy>().atkChance.ToString();
			enemy3Stat[2].text = currentGameSystem.currentEnemy[enemyNum].transform.GetChild(0).GetComponent<Enemy>().defChance.ToString();
			enemy3Stat[3].text = currentGameSystem.currentEnemy[enemyNum].transform.GetChild(0).GetComponent<Enemy>().damage.ToString();
			enemy3Stat[4].text = currentGameSystem.currentEnemy[enemyNum].transform.GetChild(0).GetComponent<Enemy>().arm.ToString();
		}
	}

	/// <summary>
	/// Hides the tutorial, resumes the game and brings back the stop icon that Start hid for stage
	/// 1.
	/// </summary>
	public void CloseTutorialPanel()
	{
		panel_Tutorial.SetActive (false);
		currentGameSystem.ResumeGame ();
		currentGameSystem.stopIcon.SetActive (true);
	}

	public void NextTutorial()
	{
		// Looks for the first active page in index order and moves past it. Pages 0 to 2 go on to
		// the next page and page 3 closes the panel. Pages 4 and 5 go on to the next page and page
		// 6 closes the panel. Page 7 closes directly. If no page is active, nothing happens.
		if (obj_Tutorial [0].activeSelf) {
			obj_Tutorial [0].SetActive (false);
			obj_Tutorial [1].SetActive (true);
		} else if (obj_Tutorial [1].activeSelf) {
			obj_Tutorial [1].SetActive (false);
			obj_Tutorial [2].SetActive (true);
		} else if (obj_Tutorial [2].activeSelf) {
			obj_Tutorial [2].SetActive (false);
			obj_Tutorial [3].SetActive (true);
		} else if (obj_Tutorial [3].activeSelf) {
			// Page 3 ends the first sequence; it does not lead on to page 4.
			obj_Tutorial [3].SetActive (false);
			CloseTutorialPanel ();
		} else if (obj_Tutorial [4].activeSelf) {
			obj_Tutorial [4].SetActive (false);
			obj_Tutorial [5].SetActive (true);
		} else if (obj_Tutorial [5].activeSelf) {
			obj_Tutorial [5].SetActive (false);
			obj_Tutorial [6].SetActive (true);
		} else if (obj_Tutorial[6].activeSelf) {
			obj_Tutorial[6].SetActive (false);
			CloseTutorialPanel ();
		} else if (obj_Tutorial [7].activeSelf) {
			obj_Tutorial [7].SetActive (false);
			CloseTutorialPanel ();
			//블록 허용
			for (int i = 0; i < currentGameSystem.currentNpcNum; i++) {
				// After the last page, enemy selection is switched on for the first currentNpcNum
				// entries of currentEnemy, each through the Enemy on its first child.
				currentGameSystem.currentEnemy [i].transform.GetChild (0).GetComponent<Enemy> ().enemySelection = true;
			}
		}
	}




	// Use this for initialization
	void Start () {
		// The table must be loaded before switchStageLanguage runs, since that method indexes rows
		// up to 198.
		languageTable = CSVReader.Read ("LanguageData");

		isPlayerStatBoardOn = false;
		isEnemyStatBoardOn = false;
		InitializeAbilityBoard ();
		switchStageLanguage ();

		// Only stage 1 opens the tutorial. It hides the stop icon, starts the battle through
		// StartInactiveBattle and shows page 0, and CloseTutorialPanel later reverses the icon and
		// panel changes.
		if (StageManager.currentStageNum == 1) {
			currentGameSystem.stopIcon.SetActive (false);
			currentGameSystem.StartInactiveBattle ();
			panel_Tutorial.SetActive (true);
			obj_Tutorial [0].SetActive (true);
		}
	}
	

}
