/*
 * Runs the title screen. Start loads the LanguageData CSV, sets the labels' language, applies the
 * saved sound setting and greys out the continue button when no save exists. The new-game paths
 * write default values to PlayerPrefs and to the matching static fields of StageData and
 * PlayerData, then load the Main scene. The continue path copies saved values from PlayerPrefs
 * into those static fields before loading Main. The key saveData marks that a save exists, and it
 * decides whether a reset asks for confirmation first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class TitleManager : MonoBehaviour
{
    public UnityEngine.UI.Text[] titleTexts = new UnityEngine.UI.Text[4];
    public UnityEngine.UI.Text[] resetTexts = new UnityEngine.UI.Text[3];

    public GameObject resetConfirmPanel;
    public GameObject continueBtn;

    public AudioClip btnClick;
    public AudioSource sfxController;


    public List<Dictionary<string, object>> languageTable = new List<Dictionary<string, object>>();

    public void SwitchLanguage()
    {

        // The system language is used only when no choice is stored yet: Korean stores 1, Japanese
        // 2 and anything else 0. Later runs keep the stored value.
        if (!PlayerPrefs.HasKey("currentLanguage"))
        {

            string getLanguage = Application.systemLanguage.ToString();

            switch (getLanguage)
            {

                case "Korean":
                    PlayerPrefs.SetInt("currentLanguage", 1);
                    break;
                case "Japanese":
                    PlayerPrefs.SetInt("currentLanguage", 2);
                    break;
                default:
                    PlayerPrefs.SetInt("currentLanguage", 0);
                    break;
            }
        }

        int currentLanguage = PlayerPrefs.GetInt("currentLanguage");

        // Table rows 43–46 hold the four title labels and rows 94–96 the three reset-dialog
        // labels. The language picks the eng, kor or jpn column, and any other stored value leaves
        // the texts unchanged.
        if (currentLanguage == 0)
        {

            for (int i = 0; i < 4; i++)
            {
                titleTexts[i].text = (string)languageTable[i + 43]["eng"];
            }


            for (int i = 0; i < 3; i++)
            {

                resetTexts[i].text = (string)languageTable[i + 94]["eng"];

            }


        }

        else if (currentLanguage == 1)
        {

            for (int i = 0; i < 4; i++)
            {

                titleTexts[i].text = (string)languageTable[i + 43]["kor"];

            }

            for (int i = 0; i < 3; i++)
            {

                resetTexts[i].text = (string)languageTable[i + 94]["kor"];

            }



        }

        else if (currentLanguage == 2)
        {

            for (int i = 0; i < 4; i++)
            {

                titleTexts[i].text = (string)languageTable[i + 43]["jpn"];

            }

            for (int i = 0; i < 3; i++)
            {

                resetTexts[i].text = (string)languageTable[i + 94]["jpn"];

            }

        }



    }


    public void OpenResetConfirmWindow()
    {

        sfxController.clip = btnClick;
        sfxController.Play();


        // With no save there is nothing to overwrite, so the game starts at once. With a save, the
        // confirmation panel is shown instead.
        if (!PlayerPrefs.HasKey("saveData"))
        {
            FirstStart();
        }

        else
        {
            resetConfirmPanel.SetActive(true);
        }

    }

    /// <summary>
    /// Writes the same defaults as StartNewGame but plays no click, so any change to the defaults
    /// has to be made in both. The defaults are: 40 stage flags at 0 under keys such as
    /// 5stgCleared, seven skill levels at 1, six traits at 0, chapter 1, 15 honor points, equipped
    /// skills 0, 1 and 2, seven rewardPanel keys at 0 and firstTraitGet at 0.
    /// </summary>
    public void FirstStart()
    {

        PlayerPrefs.SetInt("saveData", 1);

        for (int i = 0; i < 40; i++)
        {

            PlayerPrefs.SetInt(i + "stgCleared", 0);
            StageData.stageCleared[i] = false;

        }

        for (int i = 0; i < 7; i++)
        {

            PlayerPrefs.SetInt("skill" + i, 1);
            PlayerData.skillLevel[i] = 1;
        }

        for (int i = 0; i < 6; i++)
        {

            PlayerPrefs.SetInt("trait" + i, 0);
            PlayerData.trait[i] = 0;
        }

        PlayerPrefs.SetInt("currentChapter", 1);
        StageData.currentChapter = 1;

        // A language already chosen survives the reset.
        if (!PlayerPrefs.HasKey("currentLanguage"))
        {
            PlayerPrefs.SetInt("currentLanguage", 0);
        }

        PlayerPrefs.SetInt("currentHonorPoint", 15);
        PlayerData.currentHonorPoint = PlayerPrefs.GetInt("currentHonorPoint");

        // Equipped skills are written only to PlayerPrefs; PlayerData.currentSkill keeps its
        // in-memory values.
        PlayerPrefs.SetInt("currentSkill0", 0);
        PlayerPrefs.SetInt("currentSkill1", 1);
        PlayerPrefs.SetInt("currentSkill2", 2);

        for (int i = 0; i < 7; i++)
        {

            PlayerPrefs.SetInt("rewardPanel" + i, 0);

        }

        PlayerPrefs.SetInt("firstTraitGet", 0);

        SceneManager.LoadScene("Main");

    }

    public void CloseResetConfirmWindow()
    {

        sfxController.clip = btnClick;
        sfxController.Play();


        resetConfirmPanel.SetActive(false);

    }


    public void StartNewGame()
    {

        sfxController.clip = btnClick;
        sfxController.Play();



        PlayerPrefs.SetInt("saveData", 1);

        for (int i = 0; i < 40; i++)
        {

            PlayerPrefs.SetInt(i + "stgCleared", 0);
            StageData.stageCleared[i] = false;

        }

        for (int i = 0; i < 7; i++)
        {

            PlayerPrefs.SetInt("skill" + i, 1);
            PlayerData.skillLevel[i] = 1;
        }

        for (int i = 0; i < 6; i++)
        {

            PlayerPrefs.SetInt("trait" + i, 0);
            PlayerData.trait[i] = 0;
        }

        PlayerPrefs.SetInt("currentChapter", 1);
        StageData.currentChapter = 1;

        if (!PlayerPrefs.HasKey("currentLanguage"))
        {
            PlayerPrefs.SetInt("currentLanguage", 0);
        }

        PlayerPrefs.SetInt("currentHonorPoint", 15);
        PlayerData.currentHonorPoint = PlayerPrefs.GetInt("currentHonorPoint");

        PlayerPrefs.SetInt("currentSkill0", 0);
        PlayerPrefs.SetInt("currentSkill1", 1);
        PlayerPrefs.SetInt("currentSkill2", 2);

        for (int i = 0; i < 7; i++)
        {

            PlayerPrefs.SetInt("rewardPanel" + i, 0);

        }

        PlayerPrefs.SetInt("firstTraitGet", 0);

        SceneManager.LoadScene("Main");

    }

    /// <summary>
    /// Copies saved progress into the static fields before loading Main. Equipped skills,
    /// rewardPanel and firstTraitGet are not read here.
    /// </summary>
    public void LoadLobbyScene()
    {

        sfxController.clip = btnClick;
        sfxController.Play();


        for (int i = 0; i < 40; i++)
        {

            // A stage flag becomes true only for a stored 1 and false for 0; any other stored
            // value leaves the flag as it was.
            if (PlayerPrefs.GetInt(i + "stgCleared") == 1)
            {
                StageData.stageCleared[i] = true;
            }

            else if (PlayerPrefs.GetInt(i + "stgCleared") == 0)
            {
                StageData.stageCleared[i] = false;
            }

        }

        for (int i = 0; i < 7; i++)
        {

            // A missing key reads as GetInt's default of 0, so a skill level can load as 0.
            PlayerData.skillLevel[i] = PlayerPrefs.GetInt("skill" + i);

        }


        for (int i = 0; i < 6; i++)
        {

            PlayerData.trait[i] = PlayerPrefs.GetInt("trait" + i);

        }

        StageData.currentChapter = PlayerPrefs.GetInt("currentChapter");
        PlayerData.currentHonorPoint = PlayerPrefs.GetInt("currentHonorPoint");

        SceneManager.LoadScene("Main");

    }

    /// <summary>
    /// This setting applies to the whole app, so it stays in force after leaving the title scene.
    /// </summary>
    void Awake()
    {

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

    }


    // Use this for initialization
    void Start()
    {

        // Must run before SwitchLanguage, which indexes this table.
        languageTable = CSVReader.Read("LanguageData");

        SwitchLanguage();

        // Sound defaults to on the first time. A stored 1 sets full volume, 0 mutes, and any other
        // value leaves the listener volume unchanged.
        if (!PlayerPrefs.HasKey("sound"))
        {
            PlayerPrefs.SetInt("sound", 1);
        }
        if (PlayerPrefs.GetInt("sound") == 1)
        {
            AudioListener.volume = 1f;
        }
        else if (PlayerPrefs.GetInt("sound") == 0)
        {
            AudioListener.volume = 0f;
        }

        // Without a save marker, the continue button is dimmed to 0.3 alpha and its Button
        // component disabled, so it sends no clicks.
        if (!PlayerPrefs.HasKey("saveData"))
        {

            continueBtn.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0.3f);
            continueBtn.GetComponent<UnityEngine.UI.Button>().enabled = false;

        }

    }

    // Update is called once per frame
    void Update()
    {


    }
}
