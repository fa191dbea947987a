using UnityEngine;

/// <summary>
/// Static stage state shared across scenes.
/// </summary>
public class StageData : MonoBehaviour
{
    /// <summary>
    /// Forty stages, ten per chapter; indices 9, 19, 29 and 39 are the boss stages.
    /// </summary>
    public static bool[] stageCleared = new bool[40];

    public static int currentChapter = 1;

    void Awake()
    {


    }

    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {


    }
}
