using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs a battle: loads the stage's enemies, counts turns, plays the queued enemy attacks in
/// order, moves through the waves and records the stage clear.
/// </summary>
public class GameSystem : MonoBehaviour
{
    public List<Dictionary<string, object>> mobTable;
    public List<NpcAttackList> enemyAttackList = new List<NpcAttackList>();

    public Player currentPlayer;
    public GameUI currentGameUi;

    // 0 hit, 1 miss, 2 enemy hit, 5 buff, 6 heavy hit
    public AudioSource sfxController;
    public AudioClip[] stageSfx = new AudioClip[7];

    public GameObject playerDefenseText;
    public GameObject[] npcUI = new GameObject[3];
    public int currentNpcNum;
    // Enemy slots; child 0 of each holds the Enemy component.
    public GameObject[] currentEnemy = new GameObject[3];

    // Spell effect prefabs, spawned by Player under panel.
    public GameObject spellEffect01, spellEffect02, spellEffect03, spellEffect04, spellEffect05;
    public GameObject spellEffect06, spellEffect07, spellEffect08, spellEffect09, spellEffect10;
    public GameObject spellEffect11, spellEffect12, spellEffect13, spellEffect14;
    public GameObject panel;
    public GameObject[] mySkillBtn = new GameObject[3];
    public GameObject stopIcon;

    public GameObject pausePanel;
    public GameObject gameOverPanel;
    public GameObject clearPanel;
    public GameObject spGainText;

    public bool skillBtnReady;
    public bool isBlockMove;
    public bool isEnemyAttack;
    // Set by TurnDown until the queued attacks are over or the next wave is in; a stage clear leaves it set.
    public bool isTurnRunning;

    // 퀘스트 테이블 행 (stage-1)
    Dictionary<string, object> questRow;

    int currentWave;
    int waveCount;
    int turnCount;

    // 1스테이지 튜토리얼 (한 번만)
    bool isManaTutorialShown;
    bool isSkillTutorialShown;

    // Runs before every Enemy's Start, so myMobNumber is set before the enemies read their row.
    void Awake()
    {
        mobTable = CSVReader.Read("MobTable");
        List<Dictionary<string, object>> questTable = CSVReader.Read("QuestData");
        questRow = questTable[StageManager.currentStageNum - 1];

        waveCount = (int)questRow["wave"];
        currentWave = 1;

        // -1 means no mob, and -1s only come at the end, so the count is also the slot limit.
        currentNpcNum = 0;
        for (int i = 0; i < 3; i++)
        {
            int mob = (int)questRow["mob" + (i + 1)];
            if (mob != -1)
            {
                currentEnemy[i].transform.GetChild(0).GetComponent<Enemy>().myMobNumber = mob;
                currentNpcNum++;
            }
            else
            {
                currentEnemy[i].SetActive(false);
                npcUI[i].SetActive(false);
            }
        }

        currentGameUi.battleProgress.text = "1/" + waveCount;
        skillBtnReady = true;
    }

    public void TileCollisionDisable()
    {
        isBlockMove = true;
    }

    public void TileCollisionEnable()
    {
        isBlockMove = false;
    }

    public void SkillCollisionDisable()
    {
        isEnemyAttack = true;
    }

    public void SkillCollisionEnable()
    {
        isEnemyAttack = false;
    }

    public void StartInactiveBattle()
    {
        isBlockMove = true;
    }

    public void PauseGame()
    {
        if (currentPlayer.targetModeOn)
        {
            return;
        }
        pausePanel.SetActive(true);
        isBlockMove = true;
    }

    public void ResumeGame()
    {
        pausePanel.SetActive(false);
        isBlockMove = false;
    }

    // Opens a stage-1 tutorial step and holds the battle until GameUI closes it.
    void OpenTutorial(int step)
    {
        currentGameUi.panel_Tutorial.SetActive(true);
        currentGameUi.obj_Tutorial[step].SetActive(true);
        stopIcon.SetActive(false);
        StartInactiveBattle();
    }

    // Taps and skills wait while the tiles are blocked, a turn runs, the game is paused, a tutorial step is open
    // or a skill waits for its target.
    bool IsInputHeld()
    {
        return isBlockMove || isEnemyAttack || isTurnRunning || pausePanel.activeSelf || currentGameUi.panel_Tutorial.activeSelf || currentPlayer.targetModeOn;
    }

    // Tile tap: gain one mana and spend the turn.
    public void OnClick()
    {
        if (IsInputHeld())
        {
            return;
        }

        currentPlayer.GatherMana();
        spGainText.SetActive(true);

        // 처음으로 첫 스킬 마나가 모이면 튜토리얼 4-6
        if (StageManager.currentStageNum == 1 && !isManaTutorialShown && currentPlayer.currentMana >= currentPlayer.skillManaCheck(PlayerData.currentSkill[0]))
        {
            isManaTutorialShown = true;
            OpenTutorial(4);
        }

        TurnDown();
    }

    // Skill button for slot 0..2; an empty slot (below 0) casts nothing. Player.BuffMode and Player.TargettingDelay call TurnDown.
    public void UseSkill(int slot)
    {
        int spell = PlayerData.currentSkill[slot];

        if (spell < 0 || IsInputHeld())
        {
            return;
        }

        if (currentPlayer.skillAttackCheck(spell))
        {
            // 첫 공격 스킬이면 튜토리얼 7; 적 선택은 GameUI.NextTutorial이 켬
            if (StageManager.currentStageNum == 1 && !isSkillTutorialShown)
            {
                isSkillTutorialShown = true;
                OpenTutorial(7);
            }
            else
            {
                for (int i = 0; i < currentNpcNum; i++)
                {
                    Enemy enemy = currentEnemy[i].transform.GetChild(0).GetComponent<Enemy>();
                    if (!enemy.isDead)
                    {
                        enemy.enemySelection = true;
                    }
                }
            }
            currentPlayer.TargetMode(spell);
        }
        else
        {
            currentPlayer.BuffMode(spell);
        }
    }

    // One turn: player effects tick, living enemies count down, then the wave ends or the
    // queued enemy attacks run.
    public void TurnDown()
    {
        isTurnRunning = true;
        turnCount++;
        currentGameUi.turnText.text = turnCount.ToString();

        currentPlayer.DebuffCoolDown();
        currentPlayer.BuffCoolDown();

        // Poison ticks inside EnemyTurnDown, so health is checked after it.
        bool allDead = true;
        for (int i = 0; i < currentNpcNum; i++)
        {
            Enemy enemy = currentEnemy[i].transform.GetChild(0).GetComponent<Enemy>();
            if (!enemy.isDead)
            {
                enemy.EnemyTurnDown();
            }
            if (enemy.myHealth > 0)
            {
                allDead = false;
            }
        }

        if (allDead)
        {
            // Tiles stay blocked while the wave changes, so it moves on once.
            TileCollisionDisable();
            enemyAttackList.Clear();
            StartCoroutine(NextWave());
        }
        else
        {
            StartCoroutine(RunEnemyAttacks());
        }
    }

    // Plays the queued attacks one at a time; Enemy sets isAttack when its attack is over.
    IEnumerator RunEnemyAttacks()
    {
        for (int i = 0; i < enemyAttackList.Count; i++)
        {
            // While paused, the next attack waits.
            yield return new WaitUntil(() => !pausePanel.activeSelf);
            NpcAttackList entry = enemyAttackList[i];
            Enemy enemy = currentEnemy[entry.enemyNum].transform.GetChild(0).GetComponent<Enemy>();

            // 플레이어가 죽었으면 공격 없이 턴만 정리
            if (currentPlayer.currentHP <= 0)
            {
                enemy.DoNotAttack();
            }
            else
            {
                enemy.EnemyAttack();
                yield return new WaitUntil(() => entry.isAttack);
            }
        }
        enemyAttackList.Clear();
        isTurnRunning = false;
    }

    // After the death animation, brings in the next wave or, after the last one, clears the stage.
    IEnumerator NextWave()
    {
        // Enemy hides its UI 0.5 s after dying and its death clip deactivates it 1 s after.
        yield return new WaitForSeconds(2.0f);
        // The next wave or the clear waits for Resume, and for Revive if the player went down too.
        yield return new WaitUntil(() => !pausePanel.activeSelf && currentPlayer.currentHP > 0);

        if (currentWave < waveCount)
        {
            currentWave++;
            currentGameUi.battleProgress.text = currentWave + "/" + waveCount;
            currentGameUi.newEnemyText.gameObject.SetActive(true);
            currentPlayer.NextBattleRecover();
            currentGameUi.InitializeAbilityBoard();

            for (int i = 0; i < currentNpcNum; i++)
            {
                currentEnemy[i].SetActive(true);
                npcUI[i].SetActive(true);
                Enemy enemy = currentEnemy[i].transform.GetChild(0).GetComponent<Enemy>();
                enemy.gameObject.SetActive(true);
                enemy.EnemyGenerateSetting();
                // A new enemy carries no poison, buff or debuff of the one before, as after Start.
                enemy.isPoisoned = false;
                enemy.poisonTurn = 0;
                enemy.atkBuff = enemy.defBuff = enemy.dmgBuff = enemy.atkDebuff = enemy.defDebuff = enemy.dmgDebuff = false;
                enemy.atkBuffTurn = enemy.defBuffTurn = enemy.dmgBuffTurn = enemy.atkDebuffTurn = enemy.defDebuffTurn = enemy.dmgDebuffTurn = 0;
            }
            TileCollisionEnable();
            isTurnRunning = false;
        }
        else
        {
            StageClear();
        }
    }

    // Saves the clear and pays honour: the quest reward on the first clear, 1 after that.
    void StageClear()
    {
        TileCollisionDisable();
        stopIcon.SetActive(false);

        int stage = StageManager.currentStageNum;
        bool first = !StageData.stageCleared[stage - 1];
        StageManager.CompleteStage(stage - 1);
        PlayerPrefs.SetInt((stage - 1) + "stgCleared", 1);

        // UIManager.CheckRewardPanel처럼 PlayerPrefs 값에 더해서 둘 다 저장
        int honor = PlayerPrefs.GetInt("currentHonorPoint");
        honor += first ? (int)questRow["reward"] : 1;
        PlayerPrefs.SetInt("currentHonorPoint", honor);
        PlayerData.currentHonorPoint = honor;

        if (first)
        {
            // 5, 10, ... 35 스테이지 보상 패널
            if (stage % 5 == 0 && stage < 40)
            {
                PlayerPrefs.SetInt("rewardPanel" + (stage / 5 - 1), 1);
            }
            // 보스 스테이지를 깨면 다음 챕터
            if (stage == 10 || stage == 20 || stage == 30)
            {
                StageData.currentChapter = stage / 10 + 1;
                PlayerPrefs.SetInt("currentChapter", StageData.currentChapter);
            }
            if (stage == 1)
            {
                PlayerPrefs.SetInt("lobbyTutorial", 1);
            }
        }

        clearPanel.SetActive(true);
    }

    // Called once by Player.PlayerDead.
    public void PrintGameOver()
    {
        TileCollisionDisable();
        SkillCollisionDisable();
        stopIcon.SetActive(false);
        gameOverPanel.SetActive(true);
    }

    public void RevivePlayer()
    {
        currentPlayer.RevivePlayerHp();
        gameOverPanel.SetActive(false);
        stopIcon.SetActive(true);
        TileCollisionEnable();
        SkillCollisionEnable();
    }

    public void LoadLobbyScene()
    {
        SceneManager.LoadScene("Main");
    }
}
