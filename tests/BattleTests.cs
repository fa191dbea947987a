/*
 * Plays battles end to end: each test starts a game and a quest, then passes strings to Do and
 * checks the resulting texts, visibility, icon alpha and fields of Player, Enemy and GameSystem.
 * Each string is an object and a method, "click" and a name, or "wait" and a number. The short
 * helpers in BattleTests are static, and BattleRuleTests reaches them unqualified through the
 * using static import. Tests force outcomes by writing fields directly, such as a defence or
 * attack chance of 0 or an attack of SureAtk, before the tap or wait that uses them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BattleTests;

public class BattleTests : Play
{
    /// <summary>
    /// Each helper looks up a scene object by name; E(i) builds the names Enemy0, Enemy1 and so on
    /// from the slot index.
    /// </summary>
    internal static Player P => Get<Player>("Player");
    internal static GameSystem Sys => Get<GameSystem>("GameSystem");
    internal static Enemy E(int i) => Get<Enemy>("Enemy" + i);
    /// <summary>
    /// Reads the alpha of a Graphic's colour; the tests read 0 as a hidden status icon or button
    /// and 1 as a shown one.
    /// </summary>
    internal static float Alpha(string name) => Get<Graphic>(name).color.a;

    /// <summary>
    /// Always NewGame, then StartQuest with the given stage number; tests that change something in
    /// between, such as the language or a skill slot, call the two themselves.
    /// </summary>
    internal static void Battle(int stage)
    {
        NewGame();
        StartQuest(stage);
    }

    internal static void Tap(int times = 1)
    {
        // One Tile0 OnMouseUp per tap; a count of 0 or less taps nothing.
        for (int i = 0; i < times; i++) Do("Tile0 OnMouseUp");
    }

    // Rush rolls Range(1, atk + 10) < atk, so with this attack a miss is 1 in 10^8.
    internal const int SureAtk = 1000000000;

    // Keeps the enemies from attacking while a test looks at something else.
    internal static void Calm()
    {
        // Only the current wave's currentNpcNum enemies are changed, so a later wave, or an enemy
        // whose attack has reset its timer, needs another call. Timers drop one per tap, so 99
        // keeps an enemy quiet for 99 taps.
        for (int i = 0; i < Sys.currentNpcNum; i++) E(i).attackTurn = 99;
    }

    internal static void Tutorial(int steps)
    {
        // One NextTutorial per step; four steps on a fresh stage one close the panel, as the
        // tutorial tests check.
        for (int i = 0; i < steps; i++) Do("GameUI NextTutorial");
    }

    [Fact]
    public void BattleOpensWithTheStagesEnemiesAndThePlayersStats()
    {
        NewGame();
        // The language is set between NewGame and StartQuest, so Battle is not used here; the
        // scene name and stage texts checked below are those seen with language 1.
        PlayerPrefs.SetInt("currentLanguage", 1);
        StartQuest(1);

        Assert.Equal("GameHans", Host.CurrentScene);
        Assert.Equal(("Slime", "10", "3"), (E(0).currentMobName, TextOf("Enemy0.healthText"), TextOf("Enemy0.turnText")));
        Assert.Equal(("Giant rat", "12", "3"), (E(1).currentMobName, TextOf("Enemy1.healthText"), TextOf("Enemy1.turnText")));
        Assert.False(Shown("EnemySlot2"));
        Assert.All(new[] { "Buff", "Debuff", "Poison", "Bleed" }, s => Assert.Equal(0f, Alpha($"Player.current{s}Icon")));
        Assert.Equal(new[] { "50", "0", "10" }, new[] { "text_PlayerHP", "manaText", "maxManaText" }.Select(f => TextOf("Player." + f)));
        // The four stat texts are attack, defence, damage and armour, in that order, as the later
        // tests that write currentAtk, currentDef, currentDmg and use Guard show.
        Assert.Equal(new[] { "10", "5", "8", "1" }, Enumerable.Range(0, 4).Select(i => TextOf($"GameUI.playerStat[{i}]")));
        Assert.Equal("1/1", TextOf("GameUI.battleProgress"));
        Assert.Equal("스테이지", TextOf("GameUI.stageText[0]"));
        Assert.Equal("새로운 적!", TextOf("GameUI.newEnemyText"));

        Assert.True(Shown("GameUI.panel_Tutorial") && Shown("GameUI.obj_Tutorial[0]"));
        Assert.False(Shown("GameSystem.stopIcon"));
        // Assert.Equal compares the sequences element by element, so the order of this list is
        // part of what is checked.
        Assert.Equal(new[] { "Player.text_PlayerHP", "Player.manaText", "Player.maxManaText", "GameUI.turnText", "GameUI.battleProgress", "GameUI.stageText",
            "GameUI.leftTurnText", "GameUI.tutorialTexts", "Enemy0.healthText", "Enemy0.turnText", "Enemy1.healthText", "Enemy1.turnText" }, Listed());
        Assert.False(Shown("GameUI.tutorialTexts[2]"));
        // While tutorial step 0 is up, a tap gives no mana, even after Button_Resume is clicked.
        Do("click Button_Resume");
        Tap();
        Assert.Equal("0", TextOf("Player.manaText"));
    }

    [Fact]
    public void TileGivesOneManaUpToTheMaximumAndPassesTheTurn()
    {
        Battle(2);
        Tap();
        Assert.Equal("1", TextOf("Player.manaText"));
        Assert.True(Shown("GameSystem.spGainText"));
        Assert.Equal("1", TextOf("GameUI.turnText"));
        Assert.Equal("2", TextOf("Enemy0.turnText"));
        Assert.Equal(0.1f, Obj("Player.currentMpBar").transform.localScale.x, 3);

        // After the direct write of 9, the first tap reaches the maximum of 10 and the second adds
        // nothing, though both still move the turn counter from 1 to 3.
        P.currentMana = 9;
        Tap(2);
        Assert.Equal(10, P.currentMana);
        Assert.Equal("10", TextOf("Player.manaText"));
        Assert.Equal(0.2f, Obj("Player.currentMpBar").transform.localScale.x, 3);
        Assert.Equal("3", TextOf("GameUI.turnText"));
    }

    [Fact]
    public void AttackingSkillHitsThePickedEnemyAndRushHitsEveryEnemy()
    {
        Battle(2);
        Calm();
        Tap();
        // Skill1 needs 2 mana: it is disabled after one tap and enabled after the second, and
        // using it leaves 0.
        Assert.False(Get<Button>("Button_Skill1").enabled);
        Tap();
        Assert.True(Get<Button>("Button_Skill1").enabled);
        Assert.Equal(1f, Alpha("Button_Skill1"));

        // With defChance 0 the hit lands: 12 health less the logged 7 leaves 5.
        E(0).defChance = 0;
        Do("click Button_Skill1");
        // While the skill waits for its target, the first two target marks sit under the player's
        // panel.
        Assert.All(P.EnemyTargetMark.Take(2), m => Assert.Equal(P.panel.transform, m.transform.parent));
        Do("Enemy0 OnMouseDown");
        Assert.Equal("5", TextOf("Enemy0.healthText"));
        Assert.Equal("-7", TextOf("GameUI.enemyBattleLog[0]"));
        Assert.Equal("0", TextOf("Player.manaText"));
        Assert.Equal("3", TextOf("GameUI.turnText"));
        Assert.All(P.EnemyTargetMark, m => Assert.False(m));
        Assert.NotNull(Obj("SpellEffect01(Clone)"));
        Assert.Same(Sys.stageSfx[0], Sys.sfxController.clip);

        P.currentMana = 4;
        P.currentAtk = SureAtk;
        // The wait comes first because a skill button stays disabled shortly after a use even with
        // mana left, as the miss test shows. Rush costs 4 and hits both enemies; Enemy0 drops 7
        // more, from 5 to -2, so health text can go below zero.
        Do("wait 1.1", "click Button_Skill2", "Enemy1 OnMouseDown");
        Assert.Equal(new[] { "-2", "3" }, new[] { TextOf("Enemy0.healthText"), TextOf("Enemy1.healthText") });
        Assert.Equal("0", TextOf("Player.manaText"));
    }

    [Fact]
    public void GuardRaisesArmourForItsTurnsAndTakesItBack()
    {
        Battle(2);
        Calm();
        P.currentMana = 3;
        // Guard costs 3 mana and takes a turn itself, so the turn text reads 1 before any tap;
        // armour goes from 1 to 3.
        Do("wait 0.1", "click Button_Skill3");
        Assert.Equal("3", TextOf("GameUI.playerStat[3]"));
        Assert.Equal(1f, Alpha("Player.currentBuffIcon"));
        Assert.Same(Sys.stageSfx[5], Sys.sfxController.clip);
        Assert.Equal(("0", "1"), (TextOf("Player.manaText"), TextOf("GameUI.turnText")));

        // The armour holds through the next tap and falls back to 1, with the buff icon cleared,
        // on the second.
        Tap();
        Assert.Equal("3", TextOf("GameUI.playerStat[3]"));
        Tap();
        Assert.Equal("1", TextOf("GameUI.playerStat[3]"));
        Assert.Equal(0f, Alpha("Player.currentBuffIcon"));
    }

    [Fact]
    public void EnemiesCountDownAndAttackWhenTheirTimerEnds()
    {
        Battle(2);
        P.currentDef = 0; // the enemy roll always hits
        E(1).atkChance = 0; // and this one always misses
        // Timers start at 3 and drop one per tap: two taps show 1, and the third shows 0 and
        // starts Enemy0's attack.
        Tap(2);
        Assert.Equal(("1", "1"), (TextOf("Enemy0.turnText"), TextOf("Enemy1.turnText")));
        Tap();
        Assert.Equal("0", TextOf("Enemy0.turnText"));
        Do("wait 1.6");
        Assert.True(Shown("GameUI.enemyAbilityBoard[0]"));
        Assert.Equal("Attack", TextOf("GameUI.enemyAbilityText[0]"));
        // This tap comes while Enemy0's attack is playing and counts for nothing: mana 3 is from
        // the three earlier taps.
        Tap();
        Assert.Equal("3", TextOf("Player.manaText"));

        Do("wait 1.2");
        // The rat's damage of 4, less the starting armour of 1, takes 50 to 47, and its timer is
        // back at 3.
        Assert.Equal("47", TextOf("Player.text_PlayerHP"));
        Assert.Equal("-3HP", TextOf("GameUI.playerBattleLog"));
        Assert.Equal("3", TextOf("Enemy0.turnText"));
        // Enemy1, with atkChance 0, attacks next and misses: the defence text shows and health
        // stays 47.
        Do("wait 2.9");
        Assert.True(Shown("GameSystem.playerDefenseText"));
        Assert.Equal("47", TextOf("Player.text_PlayerHP"));
        Assert.Equal("3", TextOf("Enemy1.turnText"));
        Tap();
        Assert.Equal("4", TextOf("Player.manaText"));

        // One point of defence against one of attack blocks about half the attacks.
        Calm();
        E(0).atkChance = 1;
        P.currentHP = 1000;
        int hits = 0;
        // Each round sets defence back to 1 and Enemy0's timer to 1, so the one tap fires one
        // attack. HP 1000 keeps twenty hits from killing the player. The range 1 to 19 fails only
        // when all twenty rolls agree, about 2 in 2^20 at even odds.
        for (int i = 0; i < 20; i++)
        {
            int hp = P.currentHP;
            P.currentDef = 1;
            E(0).attackTurn = 1;
            Tap();
            Do("wait 3");
            if (P.currentHP < hp) hits++;
        }
        Assert.InRange(hits, 1, 19);
    }

    [Fact]
    public void ClearedWaveBringsTheNextAndTheLastClearsTheStage()
    {
        Battle(2);
        P.currentAtk = SureAtk;
        P.currentHP = 40;
        // Health 1 and SureAtk let one Rush kill both enemies of the first wave.
        E(0).myHealth = E(1).myHealth = 1;
        P.currentMana = 4;
        Do("wait 0.1", "click Button_Skill2", "Enemy0 OnMouseDown", "wait 1.1");
        Assert.False(Shown("GameSystem.npcUI[0]") || Shown("Enemy0") || Shown("Enemy1"));
        Do("wait 1");
        Assert.Equal("2/2", TextOf("GameUI.battleProgress"));
        Assert.True(Shown("GameUI.newEnemyText"));
        // Health goes from 40 to 45 across the wave change, and the second wave's texts open at 12
        // and 10.
        Assert.Equal("45", TextOf("Player.text_PlayerHP"));
        Assert.True(Shown("Enemy0") && Shown("Enemy1"));
        Assert.Equal(("12", "10"), (TextOf("Enemy0.healthText"), TextOf("Enemy1.healthText")));

        E(0).myHealth = E(1).myHealth = 1;
        P.currentMana = 4;
        Do("wait 1.1", "click Button_Skill2", "Enemy1 OnMouseDown", "wait 2.1");
        // Killing the last wave shows neither the new-enemy text nor the stop icon; the clear
        // panel appears only after the direct ResumeGame call, one more tap and a wait.
        Assert.False(Shown("GameUI.newEnemyText") || Shown("GameSystem.stopIcon"));
        Do("GameSystem ResumeGame");
        Tap();
        Do("wait 2.1");
        Assert.Equal("2", TextOf("GameUI.turnText"));
        Assert.True(Shown("GameSystem.clearPanel"));
        // Stage 2 is index 1 both in the 1stgCleared key and in StageData.stageCleared; the clear
        // pays 18 honour, stored and held in PlayerData alike.
        Assert.Equal(1, PlayerPrefs.GetInt("1stgCleared"));
        Assert.True(StageData.stageCleared[1]);
        Assert.Equal((18, 18), (PlayerPrefs.GetInt("currentHonorPoint"), PlayerData.currentHonorPoint));

        Do("click Button_ClearOk", "wait 1.1");
        Assert.Equal("Main", Host.CurrentScene);
        Assert.Equal("18", TextOf("UIManager.mainHonorText"));
        // Back in the lobby, the cleared quest's slot is drawn at half alpha.
        Assert.Equal(0.5f, Alpha("UIManager.questSlot[1]"));
    }

    [Fact]
    public void PlayerAtNoHealthGetsTheGameOverPanelAndCanGiveUp()
    {
        Battle(2);
        P.currentDef = 0;
        // With no defence and 3 health, the rat's 4 less 1 armour takes exactly 3, leaving 0.
        P.currentHP = 3;
        E(0).attackTurn = 1;
        Tap();
        Do("wait 2.9");
        Assert.Equal("0", TextOf("Player.text_PlayerHP"));
        Assert.True(Shown("GameSystem.gameOverPanel"));
        // A tap still counts while the game-over panel is up: mana goes from 0 to 1.
        Tap();
        Assert.Equal("1", TextOf("Player.manaText"));

        Do("click Button_GiveUp", "wait 1.1");
        Assert.Equal("Main", Host.CurrentScene);
    }

    [Fact]
    public void StatBoardsShowThePlayersAndAnEnemysStats()
    {
        NewGame();
        PlayerPrefs.SetInt("currentLanguage", 2);
        StartQuest(2);
        // Both calls toggle: SwitchPlayerStat shows the board and then hides it.
        // ShowEnemyStatBoard does the same with the same index, and it shows only that enemy's
        // board.
        Do("GameUI SwitchPlayerStat");
        Assert.True(Shown("GameUI.playerStatBoard"));
        Do("GameUI SwitchPlayerStat");
        Assert.False(Shown("GameUI.playerStatBoard"));

        Do("GameUI ShowEnemyStatBoard 1");
        Assert.True(Shown("GameUI.enemyStatBoard[1]"));
        Assert.False(Shown("GameUI.enemyStatBoard[0]"));
        // enemy2Stat is the board of the enemy at index 1, the slime in stage 2: its name, then
        // four numbers.
        Assert.Equal(new[] { "スライム", "4", "3", "3", "0" }, Enumerable.Range(0, 5).Select(i => TextOf($"GameUI.enemy2Stat[{i}]")));
        Do("GameUI ShowEnemyStatBoard 1");
        Assert.False(Shown("GameUI.enemyStatBoard[1]"));
    }

    [Fact]
    public void StageOneTutorialWalksItsStepsAndArmsTheEnemiesLast()
    {
        Battle(1);
        Calm();
        // Three steps reach step 3, and a fourth closes the panel and brings up the stop icon.
        Tutorial(3);
        Assert.True(Shown("GameUI.obj_Tutorial[3]"));
        Tutorial(1);
        Assert.False(Shown("GameUI.panel_Tutorial"));
        Assert.True(Shown("GameSystem.stopIcon"));

        // Step 4 opens in the turn that Enemy0 attacks; its attack's end does not free the tiles under the panel.
        E(0).attackTurn = 2;
        Tap(2);
        Assert.True(Shown("GameUI.panel_Tutorial") && Shown("GameUI.obj_Tutorial[4]"));
        Do("wait 3");
        // Enemy0's attack set its timer back to 3, so Calm is repeated before the next tap.
        Calm();
        // This tap, made with step 4 up, does not count: mana and turn stay at the 2 from the two
        // earlier taps.
        Tap();
        Assert.Equal(("2", "2"), (TextOf("Player.manaText"), TextOf("GameUI.turnText")));
        Tutorial(2);
        Assert.True(Shown("GameUI.obj_Tutorial[6]"));
        Tutorial(1);
        Assert.False(Shown("GameUI.panel_Tutorial"));

        Do("click Button_Skill1");
        Assert.True(Shown("GameUI.obj_Tutorial[7]"));
        // With step 7 up, picking Enemy0 spends nothing; once the step is closed, both enemies are
        // selectable and the same pick spends Skill1's 2 mana.
        Do("Enemy0 OnMouseDown");
        Assert.Equal("2", TextOf("Player.manaText"));
        Tutorial(1);
        Assert.False(Shown("GameUI.panel_Tutorial"));
        Assert.True(E(0).enemySelection && E(1).enemySelection);
        Do("Enemy0 OnMouseDown");
        Assert.Equal("0", TextOf("Player.manaText"));

        // A later Skill1 no longer opens step 7 and goes straight to target selection.
        Tap(2);
        Do("wait 1.1", "click Button_Skill1");
        Assert.False(Shown("GameUI.panel_Tutorial"));
        Assert.True(E(1).enemySelection);
    }

    [Fact]
    public void StopIconPausesAndResumeGoesOn()
    {
        Battle(2);
        Do("click GameSystem.stopIcon");
        Assert.True(Shown("GameSystem.pausePanel"));
        // A tap while paused gives nothing; after Resume the next one gives 1.
        Tap();
        Assert.Equal("0", TextOf("Player.manaText"));
        Do("click Button_Resume");
        Assert.False(Shown("GameSystem.pausePanel"));
        Tap();
        Assert.Equal("1", TextOf("Player.manaText"));

        // A skill waiting for its target holds the tiles and the stop icon.
        Tap();
        // Clicking the stop icon while Skill1 awaits its target opens no pause panel, and the tap
        // is ignored, so turn and mana stay at 2.
        Do("click Button_Skill1", "click GameSystem.stopIcon");
        Tap();
        Assert.False(Shown("GameSystem.pausePanel"));
        Assert.Equal(("2", "2"), (TextOf("GameUI.turnText"), TextOf("Player.manaText")));

        // Paused in the first of two queued attacks: the next waits. Paused in the last: no tap or skill counts.
        Do("Enemy0 OnMouseDown", "wait 0.1", "click GameSystem.stopIcon", "wait 6");
        Assert.Equal(("3", "0"), (TextOf("Enemy0.turnText"), TextOf("Enemy1.turnText")));
        Assert.False(Shown("GameUI.enemyAbilityBoard[1]"));
        Do("click Button_Resume", "wait 0.1", "click GameSystem.stopIcon");
        P.currentMana = 3;
        // Turn and mana stay at 3 through 150 taps and a Guard, and Enemy1's timer reads 3 again.
        Tap(150);
        Do("click Button_Skill3");
        Assert.Equal(("3", 3, "3"), (TextOf("GameUI.turnText"), P.currentMana, TextOf("Enemy1.turnText")));
        Do("click Button_Resume");

        // A pause after the killing blow holds the wave change, and the clear, until Resume; Give up leaves the stage uncleared.
        E(0).myHealth = E(1).myHealth = 0;
        Tap();
        Do("click GameSystem.stopIcon", "wait 2.1");
        Assert.Equal("1/2", TextOf("GameUI.battleProgress"));
        Do("click Button_Resume", "wait 0.1");
        Assert.Equal("2/2", TextOf("GameUI.battleProgress"));
        E(0).myHealth = E(1).myHealth = 0;
        Tap();
        Do("click GameSystem.stopIcon", "wait 2.1", "click Button_PauseGiveUp", "wait 1.1");
        Assert.Equal("Main", Host.CurrentScene);
        Assert.False(StageData.stageCleared[1]);
    }
}

public class BattleRuleTests : Play
{
    /// <summary>
    /// Each round sets every current enemy's health to 0, taps once and waits 2.1, which the tests
    /// show is enough for the next wave or the clear panel. waves must equal the stage's wave count
    /// to reach the clear panel.
    /// </summary>
    static void ClearWaves(int waves)
    {
        for (int w = 0; w < waves; w++)
        {
            for (int i = 0; i < Sys.currentNpcNum; i++) E(i).myHealth = 0;
            Tap();
            Do("wait 2.1");
        }
    }

    /// <summary>
    /// Closes the clear panel and waits for the lobby scene.
    /// </summary>
    static void BackToLobby() => Do("click Button_ClearOk", "wait 1.1");

    [Fact]
    public void PlayerDamageLosesArmourFirstIsTruncatedAndAtLeastOne()
    {
        Battle(2);
        // Damage 4 less armour 1 takes 3; with armour 1.5 the 3.5 is truncated to 3; with armour
        // 5.5 above the damage of 5, the loss is still 1.
        P.GetDamage(4, 0.1f, 1);
        Assert.Equal(("47", "-3HP"), (TextOf("Player.text_PlayerHP"), TextOf("GameUI.playerBattleLog")));
        P.currentArm = 1.5f;
        Do("wait 0.5");
        P.GetDamage(5, 0.1f, 1);
        Assert.Equal("44", TextOf("Player.text_PlayerHP"));
        P.currentArm = 5.5f;
        Do("wait 0.5");
        P.GetDamage(5, 0.1f, 1);
        Assert.Equal(("43", "-1HP"), (TextOf("Player.text_PlayerHP"), TextOf("GameUI.playerBattleLog")));
        Do("wait 0.5");
        // 43 of 50 health gives the bar 0.86.
        Assert.Equal(0.86f, Obj("Player.currentHpBar").transform.localScale.x, 3);
    }

    [Fact]
    public void PlayerBuffsAndDebuffsGiveBackExactlyWhatTheyTook()
    {
        NewGame();
        // Slot 1 gets skill 5, which Skill2 then uses: damage goes from 9 to 11 for one tap, while
        // Guard's armour of 3 lasts two.
        PlayerData.currentSkill[1] = 5;
        StartQuest(2);
        Calm();
        P.currentDmg = 9;
        P.currentMana = 6;
        Do("wait 0.1", "click Button_Skill2");
        Assert.Equal("11", TextOf("GameUI.playerStat[2]"));
        Do("click Button_Skill3");
        Assert.Equal(("11", "3"), (TextOf("GameUI.playerStat[2]"), TextOf("GameUI.playerStat[3]")));
        Tap();
        Assert.Equal(("9", "3"), (TextOf("GameUI.playerStat[2]"), TextOf("GameUI.playerStat[3]")));
        Tap();
        Assert.Equal(("9", "1"), (TextOf("GameUI.playerStat[2]"), TextOf("GameUI.playerStat[3]")));
        Assert.Equal(0f, Alpha("Player.currentBuffIcon"));

        // AtkDown comes twice but takes 1 only once: attack, defence and damage go from 10, 5, 9
        // to 9, 4, 8.
        foreach (var debuff in new[] { "AtkDown", "DefDown", "DmgDown", "AtkDown" }) P.GetDebuff(debuff);
        Assert.Equal((9, 4, 8), (P.currentAtk, P.currentDef, P.currentDmg));
        Assert.Equal(1f, Alpha("Player.currentDebuffIcon"));
        // The debuffs last through two taps and are given back on the third, to exactly the
        // earlier values.
        Tap(2);
        Assert.Equal((9, 4, 8), (P.currentAtk, P.currentDef, P.currentDmg));
        Tap();
        Assert.Equal(new[] { "10", "5", "9" }, Enumerable.Range(0, 3).Select(i => TextOf($"GameUI.playerStat[{i}]")));
        Assert.Equal(0f, Alpha("Player.currentDebuffIcon"));
    }

    [Fact]
    public void EnemyBuffsAndDebuffsEndAfterTheirTurnsAndAnActiveOneIsIgnored()
    {
        Battle(2);
        Calm();
        var rat = E(0);
        // The rat starts at attack chance 5, defence chance 3 and damage 4, and each effect moves
        // its stat by 1 for the given turns. The second AtkUp, made while one is active, changes
        // neither the chance nor atkBuffTurn.
        rat.BuffOn("AtkUp", 2);
        rat.BuffOn("DefDown", 2);
        rat.BuffOn("DmgUp", 2);
        Assert.Equal("Damage up!", TextOf("GameUI.enemyBattleLog[0]"));
        rat.BuffOn("AtkUp", 5);
        Assert.Equal((6, 2, 5, 2), (rat.atkChance, rat.defChance, rat.damage, rat.atkBuffTurn));
        Assert.Equal((1f, 1f), (Alpha("Icon_Buff1"), Alpha("Icon_Debuff1")));
        Tap();
        Assert.Equal((6, 2, 5), (rat.atkChance, rat.defChance, rat.damage));
        Tap();
        Assert.Equal((5, 3, 4), (rat.atkChance, rat.defChance, rat.damage));
        Assert.Equal((0f, 0f), (Alpha("Icon_Buff1"), Alpha("Icon_Debuff1")));

        // Opposite effects for one turn: 4, 4, 3, then back to 5, 3, 4 after one tap.
        rat.BuffOn("AtkDown", 1);
        rat.BuffOn("DefUp", 1);
        rat.BuffOn("DmgDown", 1);
        Assert.Equal((4, 4, 3), (rat.atkChance, rat.defChance, rat.damage));
        Tap();
        Assert.Equal((5, 3, 4), (rat.atkChance, rat.defChance, rat.damage));
    }

    [Fact]
    public void PoisonHurtsTheEnemyFourAndThePlayerTwoEachTurnUntilItEnds()
    {
        NewGame();
        // Slot 0 gets skill 6, the Poison arrow that Skill1 uses below.
        PlayerData.currentSkill[0] = 6;
        StartQuest(2);
        Calm();
        E(0).myHealth = 20;
        E(0).getPoison();
        P.GetDebuff("Poison");
        Assert.Equal("Poisoned!", TextOf("GameUI.enemyBattleLog[0]"));
        Assert.Equal((1f, 1f), (Alpha("Icon_Poison1"), Alpha("Player.currentPoisonIcon")));
        // Enemy poison takes 4 a tap and the player's takes 2: 20 goes to 16 and 12, and 50 to 48
        // and 46. The player's poison ends after two ticks, and the enemy's after one more, at 8.
        Tap();
        Assert.Equal(("16", "48"), (TextOf("Enemy0.healthText"), TextOf("Player.text_PlayerHP")));
        Tap();
        Assert.Equal(("12", "46"), (TextOf("Enemy0.healthText"), TextOf("Player.text_PlayerHP")));
        Assert.Equal(0f, Alpha("Player.currentPoisonIcon"));
        Tap(2);
        Assert.Equal(("8", "46"), (TextOf("Enemy0.healthText"), TextOf("Player.text_PlayerHP")));
        Assert.Equal(0f, Alpha("Icon_Poison1"));

        // A Poison arrow that hits always poisons and deals its damage, then the poison ticks.
        E(1).myHealth = 20;
        P.currentAtk = SureAtk;
        P.currentMana = 3;
        Do("wait 1.1", "click Button_Skill1", "Enemy1 OnMouseDown");
        Assert.Equal(("9", true), (TextOf("Enemy1.healthText"), E(1).isPoisoned));

        // A hit whose poison roll fails still deals its damage, to one target or to all.
        var table = (List<Dictionary<string, object>>)typeof(Player).GetField("abilityTable", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(P);
        table[24]["poisonAtk"] = table[4]["poisonAtk"] = 0;
        table[4]["poisonOn"] = 1;
        E(0).myHealth = 20;
        P.currentMana = 7;
        // Each hit here takes 7 and poisons nothing: Skill1 takes 20 to 13, then Skill2 takes 13
        // to 6.
        Do("wait 1.1", "click Button_Skill1", "Enemy0 OnMouseDown");
        Assert.Equal(("13", false), (TextOf("Enemy0.healthText"), E(0).isPoisoned));
        Do("wait 1.1", "click Button_Skill2", "Enemy0 OnMouseDown");
        Assert.Equal(("6", false), (TextOf("Enemy0.healthText"), E(0).isPoisoned));
    }

    [Fact]
    public void QueuedEnemiesAttackInTurnAndTheRestSkipOnceThePlayerIsDead()
    {
        Battle(2);
        P.currentDef = 0;
        // Both timers at 1 make the next tap queue both attacks.
        E(0).attackTurn = E(1).attackTurn = 1;
        Tap();
        P.currentMana = 3;
        // Taps and a skill, every other frame from the first attack to the last, do nothing.
        void Stray(int n) { for (int i = 0; i < n; i++) Do("Tile0 OnMouseUp", "GameSystem UseSkill 2"); }
        // Forty rounds in, Enemy0's attack is showing and Enemy1's waits; 33 more bring Enemy0's
        // hit, and the rest bring Enemy1's: 47, then 45.
        Stray(40);
        Assert.True(Shown("GameUI.enemyAbilityBoard[0]"));
        Assert.False(Shown("GameUI.enemyAbilityBoard[1]"));
        Stray(33);
        Assert.Equal("47", TextOf("Player.text_PlayerHP"));
        Stray(66);
        Do("wait 0.2");
        Assert.Equal("45", TextOf("Player.text_PlayerHP"));
        // None of the stray taps or skills counted: turn 1, mana still 3, and both timers back at
        // 3.
        Assert.Equal(("1", 3, 3, 3), (TextOf("GameUI.turnText"), P.currentMana, E(0).attackTurn, E(1).attackTurn));

        // With 3 health, the first queued hit kills; health stops at 0, and Enemy1's timer is back
        // at 3.
        P.currentHP = 3;
        Tap(3);
        Do("wait 6");
        Assert.Equal("0", TextOf("Player.text_PlayerHP"));
        Assert.Equal((3, "3"), (E(1).attackTurn, TextOf("Enemy1.turnText")));
        Assert.True(Shown("GameSystem.gameOverPanel"));
    }

    [Fact]
    public void WaveEndsOnAPoisonDeathAndTheNextWaveComesFresh()
    {
        Battle(2);
        Calm();
        // Four health and one poison tick of 4 kill Enemy0 on the tap, and Enemy1 is already at 0,
        // so that tap ends the wave.
        E(0).myHealth = 4;
        E(0).getPoison();
        E(0).BuffOn("DmgUp", 3);
        E(1).myHealth = 0;
        Do("wait 0.1");
        Tap();
        // The enemy's health UI goes first; Enemy0 itself stays shown until somewhere between 0.6
        // and 1.1.
        Do("wait 0.6");
        Assert.False(Shown("GameSystem.npcUI[0]"));
        Assert.True(Shown("Enemy0"));
        Do("wait 0.5");
        Assert.False(Shown("Enemy0"));
        Tap();
        Assert.Equal(("1", "1"), (TextOf("Player.manaText"), TextOf("GameUI.turnText")));
        Do("wait 0.7");
        Assert.Equal("1/2", TextOf("GameUI.battleProgress"));
        Do("wait 0.1");
        Assert.Equal("2/2", TextOf("GameUI.battleProgress"));
        // The next wave starts fresh: player health still 50, and Enemy0 at 12 with timer 3. Two
        // taps neither poison it nor keep the old DmgUp, and its damage is the base 4.
        Assert.Equal("50", TextOf("Player.text_PlayerHP"));
        Assert.True(Shown("GameSystem.npcUI[0]") && Shown("Enemy0") && Shown("GameUI.newEnemyText"));
        Assert.Equal(("12", "3"), (TextOf("Enemy0.healthText"), TextOf("Enemy0.turnText")));
        Tap(2);
        Assert.Equal(("12", 4), (TextOf("Enemy0.healthText"), E(0).damage));
    }

    [Fact]
    public void StageClearPaysTheQuestRewardOnceThenOneAndMarksRewardsChapterAndTutorial()
    {
        NewGame();
        StartQuest(1);
        Tutorial(4);
        ClearWaves(1);
        Assert.True(Shown("GameSystem.clearPanel"));
        // Stage 1, index 0, pays 18 honour and sets lobbyTutorial, and the lobby then shows its
        // tutorial panel.
        Assert.Equal((1, 1, 18), (PlayerPrefs.GetInt("0stgCleared"), PlayerPrefs.GetInt("lobbyTutorial"), PlayerPrefs.GetInt("currentHonorPoint")));
        Assert.True(StageData.stageCleared[0]);
        BackToLobby();
        Assert.True(Shown("UIManager.tutorialPanel"));

        StartQuest(5);
        ClearWaves(2);
        // Stage 5 pays 5 more, 18 to 23, and sets rewardPanel0 to 1; the lobby then shows 33 and
        // the reward panel.
        Assert.Equal((1, 23, 23), (PlayerPrefs.GetInt("rewardPanel0"), PlayerPrefs.GetInt("currentHonorPoint"), PlayerData.currentHonorPoint));
        BackToLobby();
        Assert.True(Shown("UIManager.rewardPanel[0]"));
        Assert.Equal("33", TextOf("UIManager.mainHonorText"));

        StartQuest(5);
        ClearWaves(2);
        // The second clear of stage 5 adds 1 to the lobby's 33, giving 34, and rewardPanel0
        // becomes 2; neither panel opens again.
        Assert.Equal((2, 34, 34), (PlayerPrefs.GetInt("rewardPanel0"), PlayerPrefs.GetInt("currentHonorPoint"), PlayerData.currentHonorPoint));
        BackToLobby();
        Assert.False(Shown("UIManager.rewardPanel[0]") || Shown("UIManager.tutorialPanel"));

        StartQuest(10);
        ClearWaves(1);
        // Stage 10 pays 12, 34 to 46, and moves the chapter to 2, and chapterPanel[1] shows in the
        // lobby.
        Assert.Equal((2, 2, 46), (StageData.currentChapter, PlayerPrefs.GetInt("currentChapter"), PlayerPrefs.GetInt("currentHonorPoint")));
        BackToLobby();
        Assert.True(Shown("UIManager.chapterPanel[1]"));
    }

    [Fact]
    public void GameOverOpensOnceAndReviveGivesFullHealthAndInputBack()
    {
        Battle(2);
        P.currentHP = 0;
        Do("wait 0.1");
        Assert.True(Shown("GameSystem.gameOverPanel"));
        Assert.False(Shown("GameSystem.stopIcon"));
        // The panel is hidden by hand; it stays hidden while HP is still 0, so it opens only once.
        Obj("GameSystem.gameOverPanel").SetActive(false);
        Do("wait 0.5");
        Assert.False(Shown("GameSystem.gameOverPanel"));

        Obj("GameSystem.gameOverPanel").SetActive(true);
        // Revive restores 50 health, a full bar, the stop icon and tap input.
        Do("click Button_Revive");
        Assert.False(Shown("GameSystem.gameOverPanel"));
        Assert.Equal("50", TextOf("Player.text_PlayerHP"));
        Assert.True(Shown("GameSystem.stopIcon"));
        Assert.Equal(1f, Obj("Player.currentHpBar").transform.localScale.x);
        Tap();
        Assert.Equal("1", TextOf("Player.manaText"));

        // Down in the turn the last enemy dies: only the game-over panel, and Revive brings the clear.
        ClearWaves(1);
        // ClearWaves(1) has ended stage 2's first wave, so killing both enemies now ends the last;
        // HP 0 in that same turn holds back the clear panel until Revive.
        E(0).myHealth = E(1).myHealth = 0;
        Tap();
        P.currentHP = 0;
        Do("wait 2.1");
        Assert.True(Shown("GameSystem.gameOverPanel") && !Shown("GameSystem.clearPanel"));
        Do("click Button_Revive", "wait 0.1");
        Assert.True(Shown("GameSystem.clearPanel") && !Shown("GameSystem.stopIcon"));
    }

    [Fact]
    public void TutorialStepsOpenOnlyInStageOneAndStepSevenOnlyForAnAttackingSpell()
    {
        Battle(2);
        Calm();
        Tap(2);
        Do("click Button_Skill1");
        // In stage 2, Skill1 goes straight to target selection with no tutorial step.
        Assert.False(Shown("GameUI.panel_Tutorial"));
        Assert.True(E(0).enemySelection);

        Do("GameSystem LoadLobbyScene", "wait 1.1");
        StartQuest(1);
        Tutorial(4);
        Calm();
        P.currentMana = 3;
        // Guard attacks nothing, so it opens no step 7 and just applies its armour; the next tap
        // brings step 4.
        Do("wait 0.1", "click Button_Skill3");
        Assert.False(Shown("GameUI.panel_Tutorial"));
        Assert.Equal("3", TextOf("GameUI.playerStat[3]"));
        P.currentMana = 5;
        Tap();
        Assert.True(Shown("GameUI.obj_Tutorial[4]"));
    }

    [Fact]
    public void MissShowsTheMissTextAndDeadEnemiesAreNeitherMarkedNorStruck()
    {
        Battle(2);
        Calm();
        P.currentAtk = 0; // the player's roll always misses
        P.currentMana = 4;
        // Attack 0 makes the roll miss: the log shows Miss, health stays 12 and the miss sound
        // plays.
        Do("wait 0.1", "click Button_Skill1", "Enemy0 OnMouseDown");
        Assert.Equal(("Miss", "12"), (TextOf("GameUI.enemyBattleLog[0]"), TextOf("Enemy0.healthText")));
        Assert.Same(Sys.stageSfx[1], Sys.sfxController.clip);
        // Skill1 costs 2 and 2 mana is left, yet the button is disabled 0.1 later, so it is held
        // by time rather than mana; the wait of 1 lets the next skill through.
        Do("wait 0.1");
        Assert.False(Get<Button>("Button_Skill1").enabled);

        E(0).myHealth = 0;
        P.currentAtk = SureAtk;
        P.currentMana = 4;
        // With Enemy0 at 0 health, Rush marks only Enemy1 and leaves Enemy0 at 0 rather than
        // below; Enemy1 drops to 3.
        Do("wait 1", "click Button_Skill2");
        Assert.False(P.EnemyTargetMark[0]);
        Assert.True(P.EnemyTargetMark[1]);
        Do("Enemy1 OnMouseDown");
        Assert.Equal((0, "3"), (E(0).myHealth, TextOf("Enemy1.healthText")));
    }
}
