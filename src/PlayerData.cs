/*
 * Keeps player state in static fields, so every script shares one copy that outlives scene loads.
 * TitleManager fills skillLevel, trait and currentHonorPoint from PlayerPrefs, and SkillBtn reads
 * currentSkill. Only IncreaseStageProgress changes anything.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerData : MonoBehaviour
{
    public static int progress_stg01_01;

    // Use this for initialization

    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {


    }

    public void UseSkill01()
    {


    }




    public void IncreaseStageProgress(int stgNum)
    {

        // Only stage number 1 has any effect: each call adds 3, so two calls take
        // progress_stg01_01 from 0 to 6. Any other number changes nothing.
        if (stgNum == 1)
        {
            progress_stg01_01 += 3;
        }

    }


    public static int[] currentSkill = new int[3] { 0, 1, 2 }; //States that players are using 3 skills

    public static int[] skillLevel = new int[7] { 1, 1, 1, 1, 1, 1, 1 };

    public static int[] trait = new int[6]; //0 = no possession, 1 = possession

    public static int currentLevel = 1;

    public static int currentMaxHp = 0;

    public static int currentMaxMana = 10;

    public static float currentMaxMp = 0;

    public static int currentAtk = 0;

    public static int currentDef = 0;

    public static int currentDmg = 0;

    public static float currentArm = 0;

    public static int currentHonorPoint = 0;

    public static int currentLanguage = 0;

    public static bool soundSwitch = true;

}
