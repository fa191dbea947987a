using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the README does: the start's own scene builders on the stand-in's frame loop,
/// driven by the host's commands, with PlayerPrefs in a file of the tests' own. Each test starts
/// from a fresh install and fails if a script threw.
/// </summary>
public abstract class Play : IDisposable
{
    static Play()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt"));
        Scenes.Register();
    }

    protected Play()
    {
        PlayerPrefs.DeleteAll();
        // Static state stays across scenes as in Unity, so each test puts it back to the first run's.
        PlayerData.currentSkill = new[] { 0, 1, 2 };
        PlayerData.skillLevel = new[] { 1, 1, 1, 1, 1, 1, 1 };
        PlayerData.trait = new int[6];
        PlayerData.currentLevel = 1;
        PlayerData.currentMaxMana = 10;
        PlayerData.currentHonorPoint = 0;
        PlayerData.currentLanguage = 0;
        StageData.stageCleared = new bool[40];
        StageData.currentChapter = 1;
        StageManager.currentStageNum = 0;
        AudioListener.volume = 1f;
        Host.QuitRequested = false;
        Host.Errors.Clear();
    }

    public void Dispose() => Assert.Empty(Host.Errors);

    protected static void Open(string scene) => Host.LoadScene(scene);

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands) Host.Command(command);
    }

    protected static GameObject Obj(string name) => Host.Find(name);
    protected static T Get<T>(string name) where T : class => Host.Find(name).GetComponent<T>();
    protected static string TextOf(string name) => Get<Text>(name).text;
    protected static bool Shown(string name) => Host.Find(name).activeInHierarchy;
    /// <summary>The objects whose texts `show` lists, an array's once.</summary>
    protected static string[] Listed() => Host.Texts().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split('[', ':')[0]).Distinct().ToArray();

    /// <summary>A new game from the title, in the lobby once its fade-in is over.</summary>
    protected static void NewGame()
    {
        Open("01Title");
        Do("TitleManager OpenResetConfirmWindow", "wait 1.1");
    }

    /// <summary>From the lobby, quest n chosen and started, in the battle once it has begun.</summary>
    protected static void StartQuest(int stage)
    {
        Do("UIManager SetGameStage " + stage, "UIManager LoadGameStage", "wait 1.1");
    }
}
