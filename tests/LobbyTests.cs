/*
 * Checks the title screen, lobby windows, saving and the dialogue panel end to end, asserting on
 * PlayerPrefs keys, the static PlayerData and StageData, and on-screen texts, colours and
 * visibility. Most tests begin with NewGame or with Lobby, which clears PlayerPrefs, starts a new
 * game, overwrites chosen keys and re-enters through Continue so the lobby is built from the
 * edited save. Actions go through Do as strings: either input such as click, key and wait, or an
 * object name followed by a method and its arguments. Objects are reached by Owner.field paths
 * with optional indices. One test writes its own CSV table to exercise CSVReader's typing and
 * quoting.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : Play
{
    /// <summary>
    /// Reads a saved integer; PlayerPrefs.GetInt returns 0 for a missing key.
    /// </summary>
    static int Pref(string key) => PlayerPrefs.GetInt(key);
    static float Alpha(string name) => Get<Image>(name).color.a;
    static bool On(string name) => Obj(name).activeSelf;
    /// <summary>
    /// Returns the name of the clip on UIManager's AudioSource, or null when none is set. The tests
    /// expect lobbySfx[1] after a purchase and lobbySfx[3] after a refusal.
    /// </summary>
    static string Clip() => Get<AudioSource>("UIManager").clip?.name;
    /// <summary>
    /// Texts("X", 3) reads X[0], X[1] and X[2] in order.
    /// </summary>
    static string[] Texts(string field, int count) => Enumerable.Range(0, count).Select(i => TextOf(field + "[" + i + "]")).ToArray();

    /// <summary>
    /// The 1.1-second wait covers the fade after the continue click, the same delay a quest start
    /// needs before its scene change.
    /// </summary>
    static void Continue()
    {
        Open("01Title");
        Do("click TitleManager.continueBtn", "wait 1.1");
    }

    /// <summary>A new game's save with these keys changed, continued into the lobby.</summary>
    static void Lobby(params (string key, int value)[] save)
    {
        // DeleteAll runs first so keys from earlier tests stay out. The overrides must come after
        // NewGame because it writes every default key, as
        // NewGameWithoutSaveStartsAtOnceWithTheDefaults checks.
        PlayerPrefs.DeleteAll();
        NewGame();
        foreach (var (key, value) in save) PlayerPrefs.SetInt(key, value);
        Continue();
    }

    /// <summary>
    /// Cleared(0, 3) gives ("0stgCleared", 1) and ("3stgCleared", 1), ready to pass to Lobby.
    /// </summary>
    static (string, int)[] Cleared(params int[] stages) => stages.Select(i => (i + "stgCleared", 1)).ToArray();

    [Fact]
    public void TitleOpensInTheSavedLanguageWithContinueDimmed()
    {
        // Language 2 selects the Japanese labels checked below.
        PlayerPrefs.SetInt("currentLanguage", 2);
        AudioListener.volume = 0f;
        // Screen size and sleep timeout start at other values so that the title's 480 by 800
        // window and its NeverSleep setting can be observed.
        Screen.width = Screen.height = 0;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        Open("01Title");
        Assert.Equal(new[] { "ニューゲーム", "コンティニュー", "クレジット", "終了" }, Texts("TitleManager.titleTexts", 4));
        Assert.Equal(new[] { "最初から始めますか?セーブデータは消えます。", "確認", "キャンセル" }, Texts("TitleManager.resetTexts", 3));
        Assert.Equal(new[] { "TitleManager.titleTexts" }, Listed());
        // The title is expected to store sound 1 and raise the listener from 0 to full volume.
        Assert.Equal(1, Pref("sound"));
        Assert.Equal(1f, AudioListener.volume);
        // With no save, the continue button is greyed to alpha 0.3 and its Button is disabled.
        // NewGameOverASaveAsksFirstAndConfirmWipesIt checks the lit state.
        Assert.Equal(new Color(1, 1, 1, 0.3f), Get<Image>("TitleManager.continueBtn").color);
        Assert.False(Get<Button>("TitleManager.continueBtn").enabled);
        Assert.Equal((480, 800), (Screen.width, Screen.height));
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
    }

    [Fact]
    public void NewGameWithoutSaveStartsAtOnceWithTheDefaults()
    {
        Open("01Title");
        // Without a save there is no confirmation. The click loads Main at once and writes the
        // defaults: 40 stage keys at 0, seven skills at level 1 with reward panel 0, six traits at
        // 0, chapter 1, 15 honour, and skills 0, 1 and 2 equipped.
        Do("click Button_NewGame");
        Assert.Equal("Main", Host.CurrentScene);
        Assert.Equal(1, Pref("saveData"));
        Assert.All(Enumerable.Range(0, 40), i => Assert.True(PlayerPrefs.HasKey(i + "stgCleared") && Pref(i + "stgCleared") == 0));
        Assert.All(Enumerable.Range(0, 7), i => Assert.Equal((1, 0), (Pref("skill" + i), Pref("rewardPanel" + i))));
        Assert.All(Enumerable.Range(0, 6), i => Assert.True(PlayerPrefs.HasKey("trait" + i) && Pref("trait" + i) == 0));
        Assert.Equal((1, 15), (Pref("currentChapter"), Pref("currentHonorPoint")));
        Assert.Equal(new[] { 0, 1, 2 }, Enumerable.Range(0, 3).Select(i => Pref("currentSkill" + i)));
        // The honour label fills in within 0.1 seconds of loading.
        Do("wait 0.1");
        Assert.Equal("15", TextOf("UIManager.mainHonorText"));
    }

    [Fact]
    public void ContinueReadsTheSaveBackIntoTheLobby()
    {
        NewGame();
        foreach (var (key, value) in new[] { ("0stgCleared", 1), ("skill3", 3), ("trait1", 1), ("currentChapter", 2), ("currentHonorPoint", 40) })
            PlayerPrefs.SetInt(key, value);
        // Marking stage 5 cleared only in memory shows that Continue replaces StageData from the
        // save rather than merging with it.
        StageData.stageCleared[5] = true;
        Continue();
        Assert.Equal("Main", Host.CurrentScene);
        Assert.True(StageData.stageCleared[0]);
        Assert.False(StageData.stageCleared[5]);
        Assert.Equal((3, 1, 2, 40), (PlayerData.skillLevel[3], PlayerData.trait[1], StageData.currentChapter, PlayerData.currentHonorPoint));
        Assert.Equal("40", TextOf("UIManager.mainHonorText"));
        // Attack reads 11, one above the base 10, because trait1 is at level 1. Chapter 2 shows
        // chapterPanel[1], and the cleared quest slot 0 is dimmed to 0.5.
        Assert.Equal("11", TextOf("UIManager.mainAtkText"));
        Assert.True(Shown("UIManager.chapterPanel[1]"));
        Assert.Equal(0.5f, Alpha("UIManager.questSlot[0]"));
    }

    [Fact]
    public void BackKeyQuits()
    {
        Open("01Title");
        Do("wait 0.1");
        // Nothing requests quitting until Escape is pressed. The flag is then reset so the quit
        // button's own request can be seen.
        Assert.False(Host.QuitRequested);
        Do("key Escape");
        Assert.True(Host.QuitRequested);
        Host.QuitRequested = false;
        Do("click Button_Quit");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void LobbyOpensWithStatsRewardsUnlocksAndQuests()
    {
        // Sets quests 0 to 8 cleared, trait0 at level 1, an unpaid reward panel 0 and a pending
        // lobby tutorial.
        Lobby(Cleared(0, 1, 2, 3, 4, 5, 6, 7, 8).Concat(new[] { ("trait0", 1), ("rewardPanel0", 1), ("lobbyTutorial", 1) }).ToArray());
        Assert.Equal(new[] { "50", "10", "10", "5", "9", "1", "10" },
            new[] { "mainHpText", "mainMaxManaText", "mainAtkText", "mainDefText", "mainDmgText", "mainArmText", "mainManaText" }.Select(t => TextOf("UIManager." + t)));
        // Honour is 25: the default 15 plus 10 from reward panel 0. That panel's key moves from 1
        // to 2 so it pays only once.
        Assert.Equal("25", TextOf("UIManager.mainHonorText"));
        Assert.Equal((25, 2), (Pref("currentHonorPoint"), Pref("rewardPanel0")));
        Assert.True(Shown("UIManager.rewardPanel[0]"));
        Assert.Equal(new[] { "UIManager.mainHonorText", "LanguageManager.missionText", "LanguageManager.mainMenuText", "LanguageManager.reward1Text",
            "LanguageManager.tutorialTexts" }, Listed());
        // Reward panel 0 unlocks trait button 4, which matches the rewards table in
        // EachRewardPanelPaysOnceAndUnlocksItsSlotAndTrait.
        Assert.True(On("UIManager.skillBtn[4]"));
        Assert.False(Shown("UIManager.traitLocker[0]"));
        Assert.Equal("HP and mana", TextOf("UIManager.traitName"));
        Assert.Equal(new[] { true, false, false, false }, Enumerable.Range(0, 4).Select(i => Shown("UIManager.chapterPanel[" + i + "]")));
        // Cleared quest 8 is dimmed to 0.5, while boss slot 9, open after the nine clears, stays
        // at full alpha.
        Assert.Equal((0.5f, 1f), (Alpha("UIManager.questSlot[8]"), Alpha("UIManager.questSlot[9]")));
        Assert.Equal("Icons/ability_2", Get<Image>("UIManager.mainAbilityIcon[2]").sprite.name);
        Assert.True(Shown("UIManager.questSlot[9]"));
        Assert.True(Shown("UIManager.tutorialPanel"));
        // The tutorial panel opens once and clears its flag to 0.
        Assert.Equal(0, Pref("lobbyTutorial"));
        Assert.False(Shown("UIManager.currentFadeIn"));
        Assert.False(Shown("UIManager.btn_questStart"));
    }

    [Fact]
    public void ChoosingAQuestFillsTheQuestBoard()
    {
        NewGame();
        // On a fresh save, clicks on slots 39 and 9 leave the board closed. Slot 4 opens it with
        // that quest's client, name, text and a reward of 5.
        Do("click UIManager.questSlot[39]", "click UIManager.questSlot[9]");
        Assert.False(Shown("UIManager.questBoard"));
        Do("click UIManager.questSlot[4]");
        Assert.True(Shown("UIManager.questBoard"));
        Assert.Equal(new[] { "Shepherd", "Wolf at the door", "A wolf hunts my sheep at night.", "5" },
            new[] { "questClient", "questName", "questDescription", "questReward" }.Select(t => TextOf("StageManager." + t)));
        Assert.Equal(new Color(1, 1, 1, 1), Get<Text>("UIManager.questSlot[4]").color);
        // The first extra reward is faded to 0.2, while the other two show at full alpha.
        Assert.Equal(new[] { 0.2f, 1f, 1f }, Enumerable.Range(0, 3).Select(i => Get<Text>("UIManager.addReward[" + i + "]").color.a));
        Assert.Equal(new[] { "New ability", "New trait", "Honour" }, Texts("UIManager.addReward", 3));
        Assert.True(Shown("UIManager.btn_questStart"));
    }

    [Fact]
    public void StartingTheQuestFadesIntoTheBattle()
    {
        NewGame();
        // The fade-out shows at once, but the scene stays Main until the 1.1-second wait, after
        // which stage 2 has been handed to the battle scene.
        Do("UIManager SetGameStage 2", "click UIManager.btn_questStart");
        Assert.True(Shown("UIManager.currentFadeOut"));
        Assert.Equal("Main", Host.CurrentScene);
        Do("wait 1.1");
        Assert.Equal("GameHans", Host.CurrentScene);
        Assert.Equal(2, StageManager.currentStageNum);
    }

    [Fact]
    public void AbilityIsShownAndUpgradedWithHonour()
    {
        NewGame();
        // Slot 2 holds Guard at level 1: mana cost 3, armour +2 for 2 turns, and 5 honour to
        // upgrade. Rows that do not apply to it are hidden, and Host.Texts confirms that no
        // Accuracy label is drawn anywhere. The selected slot shows at full alpha and the others
        // at 0.5.
        Do("UIManager OpenSkillCustomWindow", "click UIManager.slotObject[2]");
        Assert.Equal(new[] { "Guard", "Raises armour for a few turns.", "1", "3", "+2", "2", "5" },
            new[] { "selectedSpellName", "selectedSpellInfo", "abilityLevel", "manaCost", "armBuff", "buffTurns", "abilityUpPoint" }.Select(t => TextOf("UIManager." + t)));
        Assert.True(Shown("UIManager.armBuff") && Shown("UIManager.title_turns"));
        Assert.False(Shown("UIManager.accuracy") || Shown("UIManager.dmgBuff") || Host.Texts().Contains(": Accuracy"));
        Assert.Equal((1f, 0.5f), (Alpha("UIManager.slotObject[2]"), Alpha("UIManager.slotObject[0]")));
        // Upgrading spends 5 of the 15 honour, leaving 10. It raises the level to 2 and armour to
        // +3, prices the next step at 10, and saves both the level and the honour.
        Do("click UIManager.btn_AbilityUp");
        Assert.Equal(new[] { "2", "+3", "10", "10" },
            new[] { "abilityLevel", "armBuff", "abilityUpPoint", "mainHonorText" }.Select(t => TextOf("UIManager." + t)));
        Assert.Equal((2, 10), (Pref("skill2"), Pref("currentHonorPoint")));
    }

    [Fact]
    public void AbilityIsEquippedInASlotAndUnequipped()
    {
        // Reward panel 3 unlocks ability slot 4, which is not yet equipped and so offers the equip
        // button. Equipping arms the slot choice, shown by the arrow, and clicking custom slot 1
        // then stores 4 there.
        Lobby(("rewardPanel3", 1));
        Do("UIManager OpenSkillCustomWindow", "click UIManager.slotObject[4]");
        Assert.True(Shown("UIManager.btn_AbilityEquip"));
        Do("click UIManager.btn_AbilityEquip");
        Assert.True(Shown("UIManager.skillEquipmentArrow"));
        Do("click UIManager.myCustomSpell[1]");
        Assert.Equal(new[] { 0, 4, 2 }, PlayerData.currentSkill);
        Assert.Equal(4, Pref("currentSkill1"));
        Assert.Equal("Icons/ability_4", Get<Image>("UIManager.mainAbilityIcon[1]").sprite.name);
        Assert.Equal("Icons/ability_4", Get<Image>("UIManager.myCustomSpell[1]").sprite.name);
        // The marks follow the equipped set of 0, 4 and 2.
        Assert.Equal(new[] { true, false, true, false, true, false, false }, Enumerable.Range(0, 7).Select(i => Shown("UIManager.skillEquipMark[" + i + "]")));
        Assert.False(Shown("UIManager.skillEquipmentArrow") || Shown("UIManager.btn_AbilityEquip"));
        // Selecting slot 5 and then slot 4 reselects the equipped ability before unequipping it.
        // The emptied slot becomes -1 with the default icon, and the -1 survives Continue.
        Do("click UIManager.slotObject[5]", "click UIManager.slotObject[4]", "click UIManager.btn_AbilityUnequip");
        Assert.Equal((-1, -1), (PlayerData.currentSkill[1], Pref("currentSkill1")));
        Assert.Equal("UI/ui_AbilityIconDefault", Get<Image>("UIManager.mainAbilityIcon[1]").sprite.name);
        Assert.False(Shown("UIManager.skillEquipMark[4]"));
        Assert.True(Shown("UIManager.btn_AbilityEquip"));
        Continue();
        Assert.Equal(new[] { 0, -1, 2 }, PlayerData.currentSkill);
        Assert.Equal("UI/ui_AbilityIconDefault", Get<Image>("UIManager.mainAbilityIcon[1]").sprite.name);
        // The empty slot's skill button casts nothing.
        StartQuest(2);
        // Two tile releases bank 2 mana. The count staying at 2 after the skill button and the
        // enemy press shows that nothing was spent.
        Do("Tile0 OnMouseUp", "Tile0 OnMouseUp", "wait 0.1", "click Button_Skill2", "Enemy0 OnMouseDown");
        Assert.Equal("2", TextOf("Player.manaText"));
    }

    [Fact]
    public void TraitIsShownAndBought()
    {
        NewGame();
        // The Attack trait gives 10% then 20% and costs 5 then 10 points. The selected trait
        // button is at full alpha and the others at 0.5. Buying level 1 spends 5 of 15 honour,
        // raises attack from 10 to 11 and lights one stack on Attribution1.
        Do("UIManager ShowTrait 1");
        Assert.Equal(new[] { "Attack", "Raises your chance to hit.", "10%", "20%", "5 Points", "10 Points" },
            new[] { "traitName", "traitDescription", "traitLevel1Value", "traitLevel2Value", "traitLevel1Points", "traitLevel2Points" }.Select(t => TextOf("UIManager." + t)));
        Assert.Equal((1f, 0.5f), (Alpha("UIManager.skillBtn[1]"), Alpha("UIManager.skillBtn[0]")));
        Do("UIManager GetTrait");
        Assert.Equal((1, 1, 10), (PlayerData.trait[1], Pref("trait1"), Pref("currentHonorPoint")));
        Assert.Equal(("10", "11"), (TextOf("UIManager.mainHonorText"), TextOf("UIManager.mainAtkText")));
        Assert.Equal(1, Get<Attribution>("Attribution1").currentStack);
    }

    [Fact]
    public void StatusInfoWindowShowsAndCloses()
    {
        NewGame();
        // Index 1 is Defence. The board closes both through CloseStatusInfoWindow and through a
        // pointer press on the board itself.
        Do("UIManager OpenCharWindow", "UIManager ShowStatusInfoWindow 1");
        Assert.True(Shown("UIManager.statHelpBoard"));
        Assert.Equal(("Defence", "Your chance to dodge an enemy attack."), (TextOf("UIManager.titleStatInfo"), TextOf("UIManager.textStatInfo")));
        Do("UIManager CloseStatusInfoWindow");
        Assert.False(Shown("UIManager.statHelpBoard"));
        Do("UIManager ShowStatusInfoWindow 5", "UIManager.statHelpBoard OnMouseDown");
        Assert.False(Shown("UIManager.statHelpBoard"));
    }

    [Fact]
    public void LanguageRelabelsTheLobbyAndIsSaved()
    {
        NewGame();
        // A quest, an ability and a trait are already shown, so each language switch is expected
        // to relabel them as well as the menu labels. Korean saves 1, Japanese 2 and English 0.
        Do("UIManager SetGameStage 1", "UIManager ShowThisAbility 2", "UIManager ShowTrait 1", "LanguageManager SetKorean");
        Assert.Equal(new[] { "미션", "옵션", "촌장", "방어 태세", "공격" }, Labels());
        Assert.Equal((1, 1), (Pref("currentLanguage"), PlayerData.currentLanguage));
        Do("LanguageManager SetJapanese");
        Assert.Equal(new[] { "ミッション", "オプション", "村長", "ガード", "攻撃" }, Labels());
        Assert.Equal(2, Pref("currentLanguage"));
        Do("LanguageManager SetEnglish");
        Assert.Equal(new[] { "Missions", "Options", "Village chief", "Guard", "Attack" }, Labels());
        Assert.Equal(0, Pref("currentLanguage"));

        // Local function that reads the five labels in a fixed order: main menu, option, quest
        // client, ability name, trait name.
        static string[] Labels() => new[] { "LanguageManager.mainMenuText[0]", "LanguageManager.optionText[0]", "StageManager.questClient",
            "UIManager.selectedSpellName", "UIManager.traitName" }.Select(TextOf).ToArray();
    }

    [Fact]
    public void SoundOffAndOnAreSetAndSaved()
    {
        NewGame();
        // Off and on each set the listener volume and save the matching sound value, 0 or 1.
        Do("UIManager SoundOff");
        Assert.Equal((0f, 0), (AudioListener.volume, Pref("sound")));
        Do("UIManager SoundOn");
        Assert.Equal((1f, 1), (AudioListener.volume, Pref("sound")));
    }

    [Fact]
    public void WindowsOpenAndClose()
    {
        Lobby(("rewardPanel1", 1), ("lobbyTutorial", 1));
        Do("UIManager SetGameStage 1");
        // While each window is open it hides the main panel, the quest board and the start button;
        // closing it brings all three back. The method names are used exactly as UIManager spells
        // them.
        foreach (var (open, close, panel) in new[] { ("OpenTraitCustomWindow", "CloseTraitCustomWimdow", "traitCustomPanel"),
            ("OpenSkillCustomWindow", "CloseSkillCustomWimdow", "skillCustomPanel"), ("OpenCharWindow", "CloseCharWindow", "characterPanel"),
            ("OpenOptionWindow", "CloseOptionWindow", "optionPanel") })
        {
            Do("UIManager " + open);
            Assert.Equal((true, false, false, false), (Shown("UIManager." + panel), Shown("UIManager.mainPanel"), Shown("UIManager.questBoard"), Shown("UIManager.btn_questStart")));
            Do("UIManager " + close);
            Assert.Equal((false, true, true, true), (Shown("UIManager." + panel), Shown("UIManager.mainPanel"), Shown("UIManager.questBoard"), Shown("UIManager.btn_questStart")));
        }
        // The custom panel hides the main panel, the mission panel and the custom button. The
        // attribution and ability buttons swap the attribution window, and the mission button
        // returns to the mission panel.
        Do("UIManager ClickCustomBtn");
        Assert.Equal((true, false, false, false), (Shown("UIManager.customPanel"), Shown("UIManager.mainPanel"), Shown("UIManager.missionPanel"), Shown("UIManager.btn_custom")));
        Do("UIManager ClickAttributionButton");
        Assert.True(Shown("UIManager.attributionWindow"));
        Do("UIManager ClickAbilityButton");
        Assert.False(Shown("UIManager.attributionWindow"));
        Do("UIManager ClickMissionBtn");
        Assert.Equal((false, true, true), (Shown("UIManager.customPanel"), Shown("UIManager.missionPanel"), Shown("UIManager.btn_custom")));
        Do("UIManager ClickCustomBtn", "UIManager CloseCustomPanel");
        Assert.Equal((false, true), (Shown("UIManager.customPanel"), Shown("UIManager.mainPanel")));
        Do("click Button_RewardBoard2");
        Assert.True(Shown("UIManager.rewardBoard[2]"));
        // All three closers hide their panels, and LoadTitleScene returns to the title.
        Do("UIManager CloseRewardBoard 2", "UIManager CloseRewardPanel 1", "UIManager CloseTutorialPanel");
        Assert.False(Shown("UIManager.rewardBoard[2]") || Shown("UIManager.rewardPanel[1]") || Shown("UIManager.tutorialPanel"));
        Do("UIManager LoadTitleScene");
        Assert.Equal("01Title", Host.CurrentScene);
    }

    [Fact]
    public void DialogueRunsFiveRowsAndCloses()
    {
        // Console output during NewGame is captured because the dialogue rows are logged there as
        // they load. The original writer is restored even if NewGame throws.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try { NewGame(); }
        finally { Console.SetOut(console); }
        // Skip(1) drops the header row. Each of the first five rows is expected in the log as
        // "index" plus its number, then " : ", then the row with its commas turned into spaces.
        var rows = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "DialogueText.csv")).Skip(1).ToArray();
        for (int i = 0; i < 5; i++) Assert.Contains("index" + i + " : " + rows[i].Replace(',', ' '), log.ToString());
        Assert.False(Shown("DialogueManager.dialoguePanel"));
        Do("DialogueManager OpenDialoguePanel");
        Assert.Equal("Hans! Monsters are near the village!", TextOf("DialogueManager.currentDialogueText"));
        // Four presses step through rows 1 to 4 with the panel still open; the fifth press closes
        // it.
        for (int i = 0; i < 4; i++) Do("DialogueManager.dialoguePanel OnPointerDown");
        Assert.True(Shown("DialogueManager.dialoguePanel"));
        Assert.Equal("Got it. Let's go!", TextOf("DialogueManager.currentDialogueText"));
        Do("DialogueManager.dialoguePanel OnPointerDown");
        Assert.False(Shown("DialogueManager.dialoguePanel"));
    }

    [Fact]
    public void CsvCellsAreTypedAsIntFloatOrString()
    {
        var file = Path.Combine(AppContext.BaseDirectory, "Resources", "LobbyTestsTable.csv");
        var culture = CultureInfo.CurrentCulture;
        // Rows end in CRLF except the last, which ends in LF. The blank line is skipped, so two
        // rows remain. Quoted cells keep their comma, doubled quotes collapse to one, and the
        // trailing empty cell reads as an empty string.
        File.WriteAllText(file, "n,f,s,q\r\n7,2.5,word,\"a, b\"\r\n\r\n-3,1e3,\"say \"\"hi\"\"\",\n");
        try
        {
            // German culture uses a comma as its decimal separator. Reading 2.5 as 2.5f and 1e3 as
            // 1000f therefore shows that parsing does not depend on CurrentCulture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            var rows = CSVReader.Read("LobbyTestsTable");
            Assert.Equal(2, rows.Count);
            Assert.Equal(new object[] { 7, 2.5f, "word", "a, b" }, new[] { "n", "f", "s", "q" }.Select(k => rows[0][k]));
            Assert.Equal(new object[] { -3, 1000f, "say \"hi\"", "" }, new[] { "n", "f", "s", "q" }.Select(k => rows[1][k]));
        }
        finally
        {
            // Restores the culture and removes the temporary table even when an assertion fails.
            CultureInfo.CurrentCulture = culture;
            File.Delete(file);
        }
    }

    [Fact]
    public void NewGameOverASaveAsksFirstAndConfirmWipesIt()
    {
        // The save has progress on every key type, so continue is lit and enabled and New game
        // must ask before starting.
        Lobby(("5stgCleared", 1), ("skill2", 3), ("trait0", 2), ("currentHonorPoint", 70), ("currentChapter", 3), ("currentSkill0", 6), ("rewardPanel2", 2));
        Open("01Title");
        Assert.Equal(1f, Alpha("TitleManager.continueBtn"));
        Assert.True(Get<Button>("TitleManager.continueBtn").enabled);
        Do("click Button_NewGame");
        Assert.True(Shown("TitleManager.resetConfirmPanel"));
        // Cancel closes the prompt without leaving the title.
        Do("click Button_Cancel");
        Assert.False(Shown("TitleManager.resetConfirmPanel"));
        Assert.Equal("01Title", Host.CurrentScene);
        // Confirm resets every listed key to its new-game default, along with PlayerData and
        // StageData. The damage text drops to 8 with trait0 back at 0, compared with 9 at level 1
        // in LobbyOpensWithStatsRewardsUnlocksAndQuests.
        Do("click Button_NewGame", "click Button_Confirm", "wait 1.1");
        Assert.Equal("Main", Host.CurrentScene);
        Assert.Equal(new[] { 0, 1, 0, 15, 1, 0, 0 },
            new[] { "5stgCleared", "skill2", "trait0", "currentHonorPoint", "currentChapter", "currentSkill0", "rewardPanel2" }.Select(Pref));
        Assert.False(StageData.stageCleared[5]);
        Assert.Equal((1, 0, 15, 1), (PlayerData.skillLevel[2], PlayerData.trait[0], PlayerData.currentHonorPoint, StageData.currentChapter));
        Assert.Equal(("15", "8"), (TextOf("UIManager.mainHonorText"), TextOf("UIManager.mainDmgText")));
    }

    [Fact]
    public void FirstRunTakesTheSystemLanguageAndAnUnknownOneChangesNoLabel()
    {
        var saved = CultureInfo.CurrentUICulture;
        try
        {
            // With no saved language, the title takes it from CurrentUICulture: ko-KR gives 1,
            // ja-JP gives 2 and en-US gives 0. It saves that value and labels the screen to match;
            // the culture is restored afterwards.
            foreach (var (culture, language, label) in new[] { ("ko-KR", 1, "새 게임"), ("ja-JP", 2, "ニューゲーム"), ("en-US", 0, "New game") })
            {
                PlayerPrefs.DeleteAll();
                CultureInfo.CurrentUICulture = new CultureInfo(culture);
                Open("01Title");
                Assert.Equal((language, label), (Pref("currentLanguage"), TextOf("TitleManager.titleTexts[0]")));
            }
        }
        finally { CultureInfo.CurrentUICulture = saved; }
        // An unknown language 5 is kept as saved but leaves the labels empty, both on the title
        // and in the lobby.
        PlayerPrefs.SetInt("currentLanguage", 5);
        Open("01Title");
        Assert.Equal((5, ""), (Pref("currentLanguage"), TextOf("TitleManager.titleTexts[0]")));
        Open("Main");
        Do("UIManager SetGameStage 1");
        Assert.Equal(new[] { "", "", "", "" }, new[] { "LanguageManager.mainMenuText[0]", "LanguageManager.optionText[0]",
            "StageManager.questClient", "UIManager.selectedSpellName" }.Select(TextOf));
    }

    [Fact]
    public void TraitsRiseToLevelTwoForHonourOnly()
    {
        // With 19 honour and nothing selected, GetTrait buys nothing. ResetSkillPoint then shows
        // 12 on lvUpPointText, with PlayerData holding 10 honour. All twelve stack slots are
        // dimmed, two on each of Attribution0 to Attribution5.
        Lobby(("currentHonorPoint", 19));
        Do("UIManager GetTrait");
        Assert.Equal((19, 0), (Pref("currentHonorPoint"), PlayerData.trait[0]));
        Do("UIManager ResetSkillPoint");
        Assert.Equal(("12", 10), (TextOf("UIManager.lvUpPointText"), PlayerData.currentHonorPoint));
        Assert.All(Enumerable.Range(0, 12), i => Assert.Equal(new Color(0, 0, 0, 0.5f), Get<Image>("Attribution" + i / 2 + ".stack[" + i % 2 + "]").color));
        // Trait 5 is refused: honour is unchanged and lobbySfx[3] plays. Trait 0 costs 5 then 10,
        // so 19 honour becomes 14 then 4, the damage text goes to 9 then 10, and slot 0 then slot
        // 1 light up. A third buy at level 2 is refused, and trait 1 is refused at 4 honour, below
        // its cost of 5.
        Do("UIManager ShowTrait 5", "UIManager GetTrait");
        Assert.Equal((19, 0, "UIManager.lobbySfx[3]"), (Pref("currentHonorPoint"), PlayerData.trait[5], Clip()));
        Do("UIManager ShowTrait 0", "UIManager GetTrait");
        Assert.Equal((14, 1, "9", "UIManager.lobbySfx[1]"), (Pref("currentHonorPoint"), Pref("trait0"), TextOf("UIManager.mainDmgText"), Clip()));
        Assert.Equal((Color.white, new Color(0, 0, 0, 0.5f)), (Get<Image>("Attribution0.stack[0]").color, Get<Image>("Attribution0.stack[1]").color));
        Do("UIManager GetTrait");
        Assert.Equal((4, 2, "10", "4"), (Pref("currentHonorPoint"), Pref("trait0"), TextOf("UIManager.mainDmgText"), TextOf("UIManager.mainHonorText")));
        Assert.Equal(Color.white, Get<Image>("Attribution0.stack[1]").color);
        Do("UIManager GetTrait");
        Assert.Equal((4, 2, "UIManager.lobbySfx[3]"), (Pref("currentHonorPoint"), PlayerData.trait[0], Clip()));
        Do("UIManager ShowTrait 1", "UIManager GetTrait");
        Assert.Equal((4, 0, "10"), (Pref("currentHonorPoint"), PlayerData.trait[1], TextOf("UIManager.mainAtkText")));
    }

    [Fact]
    public void StatsAddTraitBonusesRoundingHalvesToEven()
    {
        Lobby(("trait0", 2), ("trait1", 1), ("trait2", 2), ("trait3", 1), ("trait4", 1), ("trait5", 2), ("currentHonorPoint", 1));
        Assert.Equal(new[] { "55", "11", "11", "7", "10", "1.25", "12" },
            new[] { "mainHpText", "mainMaxManaText", "mainAtkText", "mainDefText", "mainDmgText", "mainArmText", "mainManaText" }.Select(t => TextOf("UIManager." + t)));
        // After LevelUp 2 and LevelUp 3 the level is 2 and honour is 0, and StatCalculate gives
        // the values asserted below.
        Do("UIManager LevelUp 2", "UIManager LevelUp 3");
        Assert.Equal((2, 0, "0"), (PlayerData.currentLevel, PlayerData.currentHonorPoint, TextOf("UIManager.mainHonorText")));
        Assert.All(Enumerable.Range(3, 3), i => Assert.Equal(new Color(1, 2, 1, 1), Get<Image>("UIManager.skillBtn[" + i + "]").color));
        Do("UIManager StatCalculate");
        Assert.Equal((61, 11, 12, 8, 11, 1.875f), (PlayerData.currentMaxHp, PlayerData.currentMaxMana, PlayerData.currentAtk, PlayerData.currentDef, PlayerData.currentDmg, PlayerData.currentArm));
        Assert.Equal(13.2, PlayerData.currentMaxMp, 4);
        // The Attack trait's level 1 shows as 10%, and 10% of 25 is 2.5. The expected 27 rather
        // than 28 is where the half-to-even rounding shows.
        Get<UIManager>("UIManager").statTable[1]["atk"] = 25;
        Do("UIManager StatCalculate");
        Assert.Equal(27, PlayerData.currentAtk);
    }

    [Fact]
    public void AbilityUpgradeCostsRiseAndStopAtLevelFour()
    {
        // Ability 0 at level 2 costs 10 to upgrade. Paying it leaves 14 of 24 honour and prices
        // level 4 at 15, so the next attempt is refused with lobbySfx[3]. Ability 3 at level 4
        // hides its upgrade controls, and clicking its button still changes neither level nor
        // honour.
        Lobby(("skill0", 2), ("skill3", 4), ("currentHonorPoint", 24));
        Do("UIManager OpenSkillCustomWindow");
        Assert.Equal("10", TextOf("UIManager.abilityUpPoint"));
        Do("UIManager UpgradeAbility");
        Assert.Equal(("3", "15", 14, "UIManager.lobbySfx[1]"), (TextOf("UIManager.abilityLevel"), TextOf("UIManager.abilityUpPoint"), Pref("currentHonorPoint"), Clip()));
        // Level 3 of ability 0 reads +16% accuracy and +20% damage.
        Assert.Equal(("+16%", "+20%"), (TextOf("UIManager.accuracy"), TextOf("UIManager.damage")));
        Do("UIManager UpgradeAbility");
        Assert.Equal((3, 14, 14, "UIManager.lobbySfx[3]"), (PlayerData.skillLevel[0], PlayerData.currentHonorPoint, Pref("currentHonorPoint"), Clip()));
        Assert.True(Shown("UIManager.btn_AbilityUp"));
        Do("UIManager ShowThisAbility 3");
        Assert.Equal("4", TextOf("UIManager.abilityLevel"));
        Assert.False(Shown("UIManager.btn_AbilityUp") || Shown("UIManager.abilityUpPoint") || Host.Texts().Contains(": Upgrade"));
        Do("click UIManager.btn_AbilityUp");
        Assert.Equal((4, 14), (Pref("skill3"), Pref("currentHonorPoint")));
    }

    [Fact]
    public void EquipNeedsTheArmingStepAndMarksFollowTheSlots()
    {
        NewGame();
        // Ability 1 sits in the default slots 0, 1 and 2, and no equip button is expected for it.
        // SetSpellSlot does nothing until SetThisMagic arms it, and ReleaseThisMagic disarms it
        // again.
        Do("UIManager OpenSkillCustomWindow", "UIManager ShowThisAbility 1");
        Assert.False(Shown("UIManager.btn_AbilityEquip"));
        Do("UIManager ShowThisAbility 5", "UIManager SetSpellSlot 0");
        Assert.Equal(new[] { 0, 1, 2 }, PlayerData.currentSkill);
        Do("UIManager SetThisMagic", "UIManager ReleaseThisMagic", "UIManager SetSpellSlot 0");
        Assert.Equal(new[] { 0, 1, 2 }, PlayerData.currentSkill);
        Do("UIManager SetThisMagic", "UIManager SetSpellSlot 0");
        Assert.Equal(new[] { 5, 1, 2 }, PlayerData.currentSkill);
        // The marks follow the equipped set of 5, 1 and 2.
        Assert.Equal(new[] { false, true, true, false, false, true, false }, Enumerable.Range(0, 7).Select(i => Shown("UIManager.skillEquipMark[" + i + "]")));
        Do("UIManager SetThisMagic", "UIManager SetMagicSlot01 2");
        Assert.Equal(new[] { 2, 1, 0 }, PlayerData.currentSkill);
        Assert.Equal(0, Pref("currentSkill2"));
        // Clearing cardGet[6] and rechecking greys slot 6 to 0.5 and disables its button, while
        // slot 5 stays usable.
        Get<UIManager>("UIManager").cardGet[6] = false;
        Do("UIManager CardGetCheck");
        Assert.Equal((0.5f, false), (Alpha("UIManager.slotObject[6]"), Get<Button>("UIManager.slotObject[6]").enabled));
        Assert.Equal((1f, true), (Alpha("UIManager.slotObject[5]"), Get<Button>("UIManager.slotObject[5]").enabled));
    }

    [Fact]
    public void EachRewardPanelPaysOnceAndUnlocksItsSlotAndTrait()
    {
        // Each entry gives the ability slot the panel unlocks, the trait button it unlocks (-1 for
        // none) and the honour it pays. For panel 1, (3, 1, 20), the lobby shows 35 honour with
        // slotObject[3] and skillBtn[1] on. Continue then proves it paid only once: the panel
        // stays hidden and the honour is unchanged.
        var rewards = new[] { (-1, 4, 10), (3, 1, 20), (-1, 0, 10), (4, 2, 20), (5, -1, 10), (6, 3, 20), (-1, -1, 40) };
        for (int panel = 0; panel < 7; panel++)
        {
            var (slot, trait, pay) = rewards[panel];
            Lobby(("rewardPanel" + panel, 1));
            Assert.True(Shown("UIManager.rewardPanel[" + panel + "]"));
            Assert.Equal(((15 + pay).ToString(), 15 + pay, 2), (TextOf("UIManager.mainHonorText"), Pref("currentHonorPoint"), Pref("rewardPanel" + panel)));
            Assert.Equal(Enumerable.Range(3, 4).Select(s => s == slot), Enumerable.Range(3, 4).Select(s => On("UIManager.slotObject[" + s + "]")));
            Assert.Equal(Enumerable.Range(0, 5).Select(b => b == trait), Enumerable.Range(0, 5).Select(b => On("UIManager.skillBtn[" + b + "]")));
            Continue();
            Assert.False(Shown("UIManager.rewardPanel[" + panel + "]"));
            Assert.Equal((15 + pay).ToString(), TextOf("UIManager.mainHonorText"));
            if (slot >= 0) Assert.True(On("UIManager.slotObject[" + slot + "]"));
        }
    }

    [Fact]
    public void BossButtonOpensAfterTheChaptersNineQuests()
    {
        // Boss slots sit at 9, 19, 29 and 39, each after nine quests. Quests 0 to 8 and 20 to 28
        // are cleared, so slots 9 and 29 open. Quest 10 and quest 38 are missing, so slots 19 and
        // 39 stay shut.
        Lobby(Cleared(0, 1, 2, 3, 4, 5, 6, 7, 8, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 30, 31, 32, 33, 34, 35, 36, 37));
        Assert.Equal(new[] { true, false, true, false }, new[] { 9, 19, 29, 39 }.Select(n => On("UIManager.questSlot[" + n + "]")));
    }

    [Fact]
    public void ClearedQuestPaysOneAndLightsItsBackground()
    {
        // SetGameStage takes a 1-based number, so stage 4 is the cleared quest 3. The uncleared
        // stage 1 offers 3 with its cleared background at 0.2, while the cleared quest pays 1 with
        // the background at full alpha.
        Lobby(("3stgCleared", 1));
        Do("UIManager SetGameStage 1");
        Assert.Equal(("3", 0.2f), (TextOf("StageManager.questReward"), Alpha("StageManager.cleardBg")));
        Do("UIManager SetGameStage 4");
        Assert.Equal(("1", 1f), (TextOf("StageManager.questReward"), Alpha("StageManager.cleardBg")));
        // The selected quest's text turns white and the others are black.
        Assert.Equal((new Color(0, 0, 0, 1), Color.white), (Get<Text>("UIManager.questSlot[0]").color, Get<Text>("UIManager.questSlot[3]").color));
        Do("UIManager SetGameStage 1");
        Assert.Equal(0.2f, Alpha("StageManager.cleardBg"));
    }

    [Fact]
    public void DialogueFacesStandLeftOrRightBySpeaker()
    {
        NewGame();
        Do("DialogueManager OpenDialoguePanel");
        var (left, right) = (Get<Image>("DialogueManager.sp1Image"), Get<Image>("DialogueManager.sp2Image"));
        // The first line belongs to the right-hand speaker, so only the right image shows; the
        // next line is Hans on the left. After the closing press, reopening resumes on the last
        // line, "Got it. Let's go!", not the first, and one more press closes the panel.
        Assert.Equal((false, true, "DialogueManager.lisFace", "Ris"), (left.enabled, right.enabled, right.sprite.name, TextOf("DialogueManager.currentSp2Text")));
        Do("DialogueManager.dialoguePanel OnPointerDown");
        Assert.Equal((true, false, "DialogueManager.hansFace", "Hans"), (left.enabled, right.enabled, left.sprite.name, TextOf("DialogueManager.currentSp1Text")));
        Do("DialogueManager.dialoguePanel OnPointerDown");
        Assert.Equal((false, true, "Pick a mission on the map.", "Hans"), (left.enabled, right.enabled, TextOf("DialogueManager.currentDialogueText"), TextOf("DialogueManager.currentSp1Text")));
        Do("DialogueManager.dialoguePanel OnPointerDown", "DialogueManager.dialoguePanel OnPointerDown", "DialogueManager.dialoguePanel OnPointerDown",
            "DialogueManager OpenDialoguePanel");
        Assert.Equal("Got it. Let's go!", TextOf("DialogueManager.currentDialogueText"));
        Do("DialogueManager.dialoguePanel OnPointerDown");
        Assert.False(Shown("DialogueManager.dialoguePanel"));
    }
}
