/*
 * Drives the stage-selection screen. Start loads quest rows from the QuestData CSV, zeroes the
 * static stage and chapter numbers, and shows or hides four boss buttons from the cleared flags in
 * StageData. ShowQuestStat fills the quest panel for a one-based quest number, in the language
 * saved in PlayerPrefs. CompleteStage marks a zero-based stage index as cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class StageManager : MonoBehaviour
{
    public UnityEngine.UI.Text questClient;

    public UnityEngine.UI.Text questName;
    public UnityEngine.UI.Text questDescription;
    public UnityEngine.UI.Text questReward;

    public GameObject stageBtn10;
    public GameObject stageBtn20;
    public GameObject stageBtn30;
    public GameObject stageBtn40;

    public GameObject cleardBg;

    public static int currentStageNum;
    public static int currentChapterNum;

    public List<Dictionary<string, object>> questData = new List<Dictionary<string, object>>();

    /// <summary>
    /// Counts the cleared flags at indices 0 through 8. stageBtn10 appears only when all nine are
    /// set, so eight of nine keeps it hidden. The other three checks do the same for indices 10–18,
    /// 20–28 and 30–38.
    /// </summary>
    public void CheckBoss1StageOpen()
    {

        int currentClearedStage = 0;

        for (int i = 0; i < 9; i++)
        {

            if (StageData.stageCleared[i] == true)
            {
                currentClearedStage += 1;
            }

        }

        if (currentClearedStage == 9)
        {
            stageBtn10.SetActive(true);
        }
        else
        {
            stageBtn10.SetActive(false);
        }

    }

    public void CheckBoss2StageOpen()
    {

        int currentClearedStage = 0;

        for (int i = 10; i < 19; i++)
        {

            if (StageData.stageCleared[i] == true)
            {
                currentClearedStage += 1;
            }

        }

        if (currentClearedStage == 9)
        {
            stageBtn20.SetActive(true);
        }
        else
        {
            stageBtn20.SetActive(false);
        }

    }

    public void CheckBoss3StageOpen()
    {

        int currentClearedStage = 0;

        for (int i = 20; i < 29; i++)
        {

            if (StageData.stageCleared[i] == true)
            {
                currentClearedStage += 1;
            }

        }

        if (currentClearedStage == 9)
        {
            stageBtn30.SetActive(true);
        }
        else
        {
            stageBtn30.SetActive(false);
        }

    }

    public void CheckBoss4StageOpen()
    {

        int currentClearedStage = 0;

        for (int i = 30; i < 39; i++)
        {

            if (StageData.stageCleared[i] == true)
            {
                currentClearedStage += 1;
            }

        }

        if (currentClearedStage == 9)
        {
            stageBtn40.SetActive(true);
        }
        else
        {
            stageBtn40.SetActive(false);
        }

    }

    /// <summary>
    /// questNum is one-based: quest 1 reads row 0 of questData and cleared flag 0. A value of 0, or
    /// one past the row count, throws an index error.
    /// </summary>
    public void ShowQuestStat(int questNum)
    {

        int currentLanguage = PlayerPrefs.GetInt("currentLanguage");

        int num = questNum - 1;

        // Languages 0, 1 and 2 read the client_eng, client and client_jpn columns. Any other value
        // leaves questClient's old text. Name and description come from fixed columns whatever the
        // language.
        if (currentLanguage == 0)
        {
            questClient.text = (string)questData[num]["client_eng"];
        }

        else if (currentLanguage == 1)
        {
            questClient.text = (string)questData[num]["client"];
        }

        else if (currentLanguage == 2)
        {
            questClient.text = (string)questData[num]["client_jpn"];
        }




        questName.text = (string)questData[num]["questName"];
        questDescription.text = (string)questData[num]["description"];

        int currentReward = 0;
        // A cleared quest shows cleardBg at full opacity and a reward of 1. An uncleared one dims
        // it to 0.2 and shows the row's reward value.
        if (StageData.stageCleared[questNum - 1] == true)
        {
            cleardBg.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 1f);
            currentReward = 1;
        }
        else if (StageData.stageCleared[questNum - 1] == false)
        {
            cleardBg.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0.2f);
            currentReward = (int)questData[num]["reward"];
        }
        questReward.text = currentReward.ToString();

    }

    /// <summary>
    /// Takes a zero-based index into the 40-entry array and writes only the in-memory flag.
    /// </summary>
    public static void CompleteStage(int nStageNum)
    {

        StageData.stageCleared[nStageNum] = true;

    }

    void Start()
    {
        // Rows must be loaded before anything calls ShowQuestStat.
        questData = CSVReader.Read("QuestData");

        currentStageNum = 0;
        currentChapterNum = 0;

        CheckBoss1StageOpen();
        CheckBoss2StageOpen();
        CheckBoss3StageOpen();
        CheckBoss4StageOpen();

    }

}
