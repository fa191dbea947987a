/*
 * Applies one of three languages to the menu screens and saves the choice. Start loads the
 * "LanguageData" table and applies whichever language the "currentLanguage" preference holds.
 * SetEnglish, SetKorean and SetJapanese each store their code (0, 1, 2) in both the preference and
 * PlayerData.currentLanguage. Each then asks currentStageManager and currentUiManager to redraw
 * their open quest, ability and trait panels. Finally it copies fixed rows of the table into the
 * label arrays, choosing the "eng", "kor" or "jpn" column.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LanguageManager : MonoBehaviour 
{
	#region Sections to languages

	/// <summary>
	/// Set from table row 25, the same row that also fills characterText[8].
	/// </summary>
	public Text skillRestGoldText;

	#endregion

	public StageManager currentStageManager;
	public UIManager currentUiManager;
	/// <summary>
	/// Rows loaded in Start from "LanguageData". Each row maps column names such as "eng", "kor"
	/// and "jpn" to its text, and the Set methods index rows by fixed number, so they need Start to
	/// have run first.
	/// </summary>
	public List<Dictionary<string, object>> languageTable = new List<Dictionary<string, object>>();

	/// <summary>
	/// Filled from rows 0 to 7; each array below has exactly as many slots as the rows its loop
	/// reads.
	/// </summary>
	public Text[] optionText = new Text[8];
	public Text[] missionText = new Text[9];
	public Text[] characterText = new Text[10];
	public Text[] skillText = new Text[7];
	public Text[] traitText = new Text[9];
	public Text[] skillStatText = new Text [6];
	public Text[] mainMenuText = new Text [5];

	public Text[] skillStatusText = new Text [2];
	public Text[] characterInfoText = new Text [2];

	/// <summary>
	/// Several reward arrays share rows: reward1Text, reward6Text and reward11Text all read rows
	/// 125 to 128, and reward4Text, reward9Text and reward14Text all read rows 139 to 142. The rest
	/// each have their own range between 120 and 176.
	/// </summary>
	public Text[] reward0Text = new Text [5];
	public Text[] reward1Text = new Text[4];
	public Text[] reward2Text = new Text[5];
	public Text[] reward3Text = new Text[5];
	public Text[] reward4Text = new Text[4];
	public Text[] reward5Text = new Text[5];
	public Text[] reward6Text = new Text[4];
	public Text[] reward7Text = new Text[5];
	public Text[] reward8Text = new Text[5];
	public Text[] reward9Text = new Text[4];
	public Text[] reward10Text = new Text[5];
	public Text[] reward11Text = new Text[4];
	public Text[] reward12Text = new Text[5];
	public Text[] reward13Text = new Text[5];
	public Text[] reward14Text = new Text[4];
	public Text[] reward15Text = new Text[4];

	/// <summary>
	/// Filled from rows 195 to 197.
	/// </summary>
	public Text[] addRewardTexts = new Text[3];
	/// <summary>
	/// Filled from rows 193 and 194; this array is separate from the GameUI one of the same name.
	/// </summary>
	public Text[] tutorialTexts = new Text[2];

    /// <summary>
    /// Switches to English and redraws every label this class owns. The three Set methods differ
    /// only in the code they store and the column they read, so a change to a row range has to be
    /// made in all three.
    /// </summary>
    public void SetEnglish()
	{
		// Stored in both places, so code that reads either the preference or the static field sees
		// the same code.
		PlayerPrefs.SetInt ("currentLanguage", 0);
		PlayerData.currentLanguage = 0;

		// The quest stats are redrawn only when currentSetStageNum is not 0.
		if (currentUiManager.currentSetStageNum != 0) {
			
			currentStageManager.ShowQuestStat (currentUiManager.currentSetStageNum);
		}

		// The ability view is always redrawn, but the trait view is skipped while showTraitNum is
		// -1.
		currentUiManager.ShowThisAbility (currentUiManager.showAbilityNum);
		if (currentUiManager.showTraitNum != -1) {
			currentUiManager.ShowTrait (currentUiManager.showTraitNum);
		}

		for (int i = 0; i < 8; i++) {
			optionText [i].text = (string)languageTable [i] ["eng"];
		}

		//미션
		for (int i = 8; i < 17; i++) {
			// Row i goes to slot i - 8; rows 8 to 16 fill missionText[0] to missionText[8].
			missionText [i - 8].text = (string)languageTable [i] ["eng"];
		}

		//캐릭터 페이지
		for (int i = 17;i < 27; i++) {
			// Rows 17 to 26 fill characterText[0] to characterText[9].
			characterText [i - 17].text = (string)languageTable [i] ["eng"];
		}

		//스킬
		for (int i = 27; i < 34; i++) {
			skillText [i - 27].text = (string)languageTable [i] ["eng"];
		}

		//어빌리티 1
		for (int i = 34; i < 43; i++) {
			traitText [i - 34].text = (string)languageTable [i] ["eng"];
		}

		//스탯정보
		for (int i = 47; i < 53; i++) {
			// Rows 43 to 46 sit between the trait and stat ranges and are not read by this method.
			skillStatText [i - 47].text = (string)languageTable [i] ["eng"];
		}

		// Row 25 is read a second time here, so it also feeds characterText[8].
		skillRestGoldText.text = (string)languageTable[25]["eng"];

		//메인메뉴
		for (int i = 97; i < 102; i++) {
			mainMenuText [i - 97].text = (string)languageTable [i] ["eng"];
		}

		//탭1
		for (int i = 102; i < 104; i++) {
			skillStatusText [i - 102].text = (string)languageTable [i] ["eng"];
		}

		//탭2
		for (int i = 104; i < 106; i++) {
			characterInfoText [i - 104].text = (string)languageTable [i] ["eng"];
		}

		//리워드
		for (int i = 120; i < 125; i++) {
			// Rows 120 to 124 fill reward0Text[0] to reward0Text[4].
			reward0Text [i - 120].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 125; i < 129; i++) {
			reward1Text [i - 125].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 129; i < 134; i++) {
			reward2Text [i - 129].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 134; i < 139; i++) {
			reward3Text [i - 134].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 139; i < 143; i++) {
			reward4Text [i - 139].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 143; i < 148; i++) {
			reward5Text [i - 143].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 125; i < 129; i++) {
			// Reuses rows 125 to 128, so reward6Text shows the same text as reward1Text.
			reward6Text [i - 125].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 148; i < 153; i++) {
			reward7Text [i - 148].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 153; i < 158; i++) {
			reward8Text [i - 153].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 139; i < 143; i++) {
			// Reuses rows 139 to 142, the same text as reward4Text.
			reward9Text [i - 139].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 158; i < 163; i++) {
			reward10Text [i - 158].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 125; i < 129; i++) {
			reward11Text [i - 125].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 163; i < 168; i++) {
			reward12Text [i - 163].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 168; i < 173; i++) {
			reward13Text [i - 168].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 139; i < 143; i++) {
			reward14Text [i - 139].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 173; i < 177; i++) {
			reward15Text [i - 173].text = (string)languageTable [i] ["eng"];
		}
		for (int i = 193; i < 195; i++) {
			// Rows 193 and 194 fill tutorialTexts[0] and tutorialTexts[1].
			tutorialTexts [i - 193].text = (string)languageTable [i] ["eng"];
		}

		for (int i = 195; i < 198; i++) {
			addRewardTexts [i - 195].text = (string)languageTable [i] ["eng"];
		}

    }

	/// <summary>
	/// Same steps and row mapping as SetEnglish, storing code 1 and reading the "kor" column.
	/// </summary>
	public void SetKorean()
	{
		// Saved before the panels are redrawn and the labels are rewritten below.
		PlayerPrefs.SetInt ("currentLanguage", 1);
		PlayerData.currentLanguage = 1;

		if (currentUiManager.currentSetStageNum != 0) {

			currentStageManager.ShowQuestStat (currentUiManager.currentSetStageNum);
		}

		currentUiManager.ShowThisAbility (currentUiManager.showAbilityNum);
		if (currentUiManager.showTraitNum != -1) {
			currentUiManager.ShowTrait (currentUiManager.showTraitNum);
		}


		for (int i = 0; i < 8; i++) {
			optionText [i].text = (string)languageTable [i] ["kor"];
		}

		//미션
		for (int i = 8; i < 17; i++) {
			missionText [i - 8].text = (string)languageTable [i] ["kor"];
		}

		//캐릭터 페이지
		for (int i = 17;i < 27; i++) {
			characterText [i - 17].text = (string)languageTable [i] ["kor"];
		}

		//스킬
		for (int i = 27; i < 34; i++) {
			skillText [i - 27].text = (string)languageTable [i] ["kor"];
		}

		//어빌리티 1
		for (int i = 34; i < 43; i++) {
			traitText [i - 34].text = (string)languageTable [i] ["kor"];
		}

		//스탯정보
		for (int i = 47; i < 53; i++) {
			skillStatText [i - 47].text = (string)languageTable [i] ["kor"];
		}

		skillRestGoldText.text = (string)languageTable[25]["kor"];

		//메인메뉴
		for (int i = 97; i < 102; i++) {
			mainMenuText [i - 97].text = (string)languageTable [i] ["kor"];
		}

		//탭1
		for (int i = 102; i < 104; i++) {
			skillStatusText [i - 102].text = (string)languageTable [i] ["kor"];
		}

		//탭2
		for (int i = 104; i < 106; i++) {
			characterInfoText [i - 104].text = (string)languageTable [i] ["kor"];
		}

		//리워드
		for (int i = 120; i < 125; i++) {
			reward0Text [i - 120].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 125; i < 129; i++) {
			reward1Text [i - 125].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 129; i < 134; i++) {
			reward2Text [i - 129].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 134; i < 139; i++) {
			reward3Text [i - 134].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 139; i < 143; i++) {
			reward4Text [i - 139].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 143; i < 148; i++) {
			reward5Text [i - 143].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 125; i < 129; i++) {
			reward6Text [i - 125].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 148; i < 153; i++) {
			reward7Text [i - 148].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 153; i < 158; i++) {
			reward8Text [i - 153].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 139; i < 143; i++) {
			reward9Text [i - 139].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 158; i < 163; i++) {
			reward10Text [i - 158].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 125; i < 129; i++) {
			reward11Text [i - 125].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 163; i < 168; i++) {
			reward12Text [i - 163].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 168; i < 173; i++) {
			reward13Text [i - 168].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 139; i < 143; i++) {
			reward14Text [i - 139].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 173; i < 177; i++) {
			reward15Text [i - 173].text = (string)languageTable [i] ["kor"];
		}
		for (int i = 193; i < 195; i++) {
			tutorialTexts [i - 193].text = (string)languageTable [i] ["kor"];
		}

		for (int i = 195; i < 198; i++) {
			addRewardTexts [i - 195].text = (string)languageTable [i] ["kor"];
		}
    }

	/// <summary>
	/// Same steps and row mapping as SetEnglish, storing code 2 and reading the "jpn" column.
	/// </summary>
	public void SetJapanese()
	{
		// Saved before the panels are redrawn and the labels are rewritten below.
		PlayerPrefs.SetInt ("currentLanguage", 2);
		PlayerData.currentLanguage = 2;

		if (currentUiManager.currentSetStageNum != 0) {

			currentStageManager.ShowQuestStat (currentUiManager.currentSetStageNum);
		}

		currentUiManager.ShowThisAbility (currentUiManager.showAbilityNum);
		if (currentUiManager.showTraitNum != -1) {
			currentUiManager.ShowTrait (currentUiManager.showTraitNum);
		}

		for (int i = 0; i < 8; i++) {
			optionText [i].text = (string)languageTable [i] ["jpn"];
		}

		//미션
		for (int i = 8; i < 17; i++) {
			missionText [i - 8].text = (string)languageTable [i] ["jpn"];
		}

		//캐릭터 페이지
		for (int i = 17;i < 27; i++) {
			characterText [i - 17].text = (string)languageTable [i] ["jpn"];
		}

		//스킬
		for (int i = 27; i < 34; i++) {
			skillText [i - 27].text = (string)languageTable [i] ["jpn"];
		}

		//어빌리티 1
		for (int i = 34; i < 43; i++) {
			traitText [i - 34].text = (string)languageTable [i] ["jpn"];
		}

		//스탯정보
		for (int i = 47; i < 53; i++) {
			skillStatText [i - 47].text = (string)languageTable [i] ["jpn"];
		}

		skillRestGoldText.text = (string)languageTable[25]["jpn"];

		//메인메뉴
		for (int i = 97; i < 102; i++) {
			mainMenuText [i - 97].text = (string)languageTable [i] ["jpn"];
		}

		//탭1
		for (int i = 102; i < 104; i++) {
			skillStatusText [i - 102].text = (string)languageTable [i] ["jpn"];
		}

		//탭2
		for (int i = 104; i < 106; i++) {
			characterInfoText [i - 104].text = (string)languageTable [i] ["jpn"];
		}

		//리워드
		for (int i = 120; i < 125; i++) {
			reward0Text [i - 120].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 125; i < 129; i++) {
			reward1Text [i - 125].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 129; i < 134; i++) {
			reward2Text [i - 129].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 134; i < 139; i++) {
			reward3Text [i - 134].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 139; i < 143; i++) {
			reward4Text [i - 139].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 143; i < 148; i++) {
			reward5Text [i - 143].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 125; i < 129; i++) {
			reward6Text [i - 125].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 148; i < 153; i++) {
			reward7Text [i - 148].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 153; i < 158; i++) {
			reward8Text [i - 153].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 139; i < 143; i++) {
			reward9Text [i - 139].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 158; i < 163; i++) {
			reward10Text [i - 158].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 125; i < 129; i++) {
			reward11Text [i - 125].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 163; i < 168; i++) {
			reward12Text [i - 163].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 168; i < 173; i++) {
			reward13Text [i - 168].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 139; i < 143; i++) {
			reward14Text [i - 139].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 173; i < 177; i++) {
			reward15Text [i - 173].text = (string)languageTable [i] ["jpn"];
		}
		for (int i = 193; i < 195; i++) {
			tutorialTexts [i - 193].text = (string)languageTable [i] ["jpn"];
		}

		for (int i = 195; i < 198; i++) {
			addRewardTexts [i - 195].text = (string)languageTable [i] ["jpn"];
		}
    }

	void Start()
	{
		// Loaded before any Set method runs, because all three read rows from this table.
		languageTable = CSVReader.Read ("LanguageData");

		// PlayerPrefs.GetInt returns 0 when the key has never been written, so a first run starts
		// in English.
		int currentLanguage = PlayerPrefs.GetInt ("currentLanguage");
		// A stored value other than 0, 1 or 2 calls no Set method, so the labels keep the text
		// they had in the scene.
		if (currentLanguage == 0) {
			SetEnglish ();
		} else if (currentLanguage == 1) {
			SetKorean ();
		} else if (currentLanguage == 2) {
			SetJapanese ();
		}
	}
}
