/*
 * Runs one enemy in a turn-based battle. Start loads the MobAbility table, finds its HP bar and
 * status icons by name from myEnemyNum, and fills its stats and ability list from the GameSystem
 * mob table row myMobNumber. Each EnemyTurnDown call counts down the attack counter and the buff
 * timers and applies poison. When the counter reaches zero, the enemy adds itself to the shared
 * enemyAttackList. EnemyAttack then runs a coroutine that picks an ability, rolls a hit against
 * the player, resets the counter and marks the list entry as attacked. Update calls DieEnemy every
 * frame until health reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
    public GameSystem currentGameSystem;
    public GameUI currentGameUi;
    public Text healthText;
    public Text turnText;
    public Player currentPlayer;
    public GameObject myAbilityBoard;
    public Text myAbilityText;

    public GameObject currentHpBar;
    /// <summary>
    /// One more than myEnemyNum, used for scene objects named with a one-based suffix; for example,
    /// enemy 0 finds Enemy1HpBar and Icon_Buff1.
    /// </summary>
    public int HpBarNum;

    public GameObject currentBuffIcon;
    public GameObject currentDebuffIcon;
    public GameObject currentPoisonIcon;
    public GameObject currentBleedIcon;

    //NPC 이름(출력용)
    public string currentMobName;
    //NPC 싱크키
    public int myEnemyNum;
    public int myMaxHp;
    public int myHealth;
    public int defaultAtk;
    public int damage;
    /// <summary>
    /// Turns left before an attack; EnemyTurnDown counts it down and it resets to attackTurnMax
    /// after each attack.
    /// </summary>
    public int attackTurn;
    public int attackTurnMax;
    /// <summary>
    /// Hit weight set against the player's currentDef in DoAttack; each buff or debuff moves it by
    /// one.
    /// </summary>
    public int atkChance;
    public int defChance;
    public int arm;

    //몬스터 번호
    public int myMobNumber;

    public bool enemySelection;
    public bool isDead;
    public bool isSkillOn;
    public bool isPoisoned;
    /// <summary>
    /// Poison ticks left; each getPoison call adds 3, and each tick removes 4 health.
    /// </summary>
    public int poisonTurn;

    //몬스터 테이블 getter
    public int currentMobLine;

    /// <summary>
    /// Rows of the MobAbility table, found by ability name through FindAbilityLine.
    /// </summary>
    List<Dictionary<string, object>> mobAbilityTable = new List<Dictionary<string, object>>();

    /// <summary>
    /// Built by EnemyGenerateSetting; DoAttack picks one entry at random, so the list must hold at
    /// least one entry before an attack.
    /// </summary>
    List<MobAbility> myAbility = new List<MobAbility>();

    /// <summary>
    /// Each flag blocks a second BuffOn of the same kind. The matching Turn field counts down, and
    /// BuffOff reverses the one-point change when that field reaches zero.
    /// </summary>
    public bool atkBuff;
    public bool defBuff;
    public bool dmgBuff;
    public bool atkDebuff;
    public bool defDebuff;
    public bool dmgDebuff;

    public int atkBuffTurn;
    public int defBuffTurn;
    public int dmgBuffTurn;
    public int atkDebuffTurn;
    public int defDebuffTurn;
    public int dmgDebuffTurn;

    public void SkillActivationCheck(int skillNum)
    {
        if(skillNum == 1)
        {
            // Skill 1 raises damage by 25% while health is at least half. Example: defaultAtk 10
            // gives 12, as Mathf.RoundToInt rounds 12.5 to the even 12. Other skill numbers change
            // nothing.
            if(myHealth >= Mathf.RoundToInt(myMaxHp * 0.5f))
            {
                damage = Mathf.RoundToInt(defaultAtk * 1.25f);
            }
            else if(myHealth < Mathf.RoundToInt(myMaxHp * 0.5f))
            {
                damage = defaultAtk;
            }
        }
    }

    /// <summary>
    /// Sets the enemy up for mob row currentMobLine: it shows the counters, refills the HP bar,
    /// clears the dead flag and the tint, loads the stats and builds the ability list.
    /// </summary>
    public void EnemyGenerateSetting()
    {
        if (gameObject)
        {
            healthText.gameObject.SetActive(true);
            turnText.gameObject.SetActive(true);

            // Full width is 1; damage and poison later shrink x by hit / myMaxHp.
            currentHpBar.GetComponent<Transform>().localScale = new Vector3(1, 1, 1);
            isDead = false;

            // 웬만하면 10으로 통일.
            defaultAtk = 10;

            Debug.Log("MobLine" + currentMobLine + '/' + name + myEnemyNum);
            // The hp column also becomes myMaxHp, and turn also becomes attackTurnMax, the value
            // the counter resets to.
            currentMobName = (string)currentGameSystem.mobTable[currentMobLine]["mobName"];
            myHealth = (int)currentGameSystem.mobTable[currentMobLine]["hp"];
            myMaxHp = myHealth;
            atkChance = (int)currentGameSystem.mobTable[currentMobLine]["atk"];
            defChance = (int)currentGameSystem.mobTable[currentMobLine]["def"];
            damage = (int)currentGameSystem.mobTable[currentMobLine]["dmg"];
            attackTurn = (int)currentGameSystem.mobTable[currentMobLine]["turn"];
            attackTurnMax = attackTurn;
            arm = (int)currentGameSystem.mobTable[currentMobLine]["arm"];

            healthText.text = myHealth.ToString();
            turnText.text = attackTurn.ToString();

            enemySelection = false;

            // Clears any tint left over from getDamage.
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);


            int skillPoint = (int)currentGameSystem.mobTable[currentMobLine]["abilityNum"];

            // Reads columns ability1 to abilityN, where N is abilityNum; for example, abilityNum 2
            // reads ability1 and ability2. Entries are appended to myAbility, so another call adds
            // to the abilities already there.
            for (int i = 1; i < skillPoint + 1; i++)
            {
                string abilityName = (string)currentGameSystem.mobTable[currentMobLine]["ability" + i];
                int currentLine = FindAbilityLine(abilityName);

                MobAbility newAbility = new MobAbility();

                newAbility.currentName = abilityName;
                newAbility.currentNameKor = (string)mobAbilityTable[currentLine]["korName"];
                newAbility.currentNameJpn = (string)mobAbilityTable[currentLine]["jpnName"];
                // These add values are fractions; DoAttack scales atkChance and damage by them.
                newAbility.atkTransVal = (float)mobAbilityTable[currentLine]["addAtk"];
                newAbility.defTransVal = (float)mobAbilityTable[currentLine]["addDef"];
                newAbility.dmgTransVal = (float)mobAbilityTable[currentLine]["addDmg"];
                
                myAbility.Add(newAbility);
            }

        }

    }

    /// <summary>
    /// Scans every row and returns the index of the last row whose name matches. If no name matches
    /// it returns 0, so an unknown ability reads row 0.
    /// </summary>
    public int FindAbilityLine(string abilityName)
    {
        int currentLine = 0;

        for (int i = 0; i < mobAbilityTable.Count; i++)
        {
            string currentName = (string)mobAbilityTable[i]["name"];
            if (abilityName.Equals(currentName))
            {
                currentLine = i;
            }
        }
        return currentLine;
    }

    public void RefreshHP()
    {
        healthText.text = myHealth.ToString();
    }

    /// <summary>
    /// Reverses the one-point change of each buff or debuff whose timer is at zero. All buff kinds
    /// share one icon and all debuff kinds share another, so any expiry makes that icon
    /// transparent.
    /// </summary>
    public void BuffOff()
    {
        if(atkBuff && atkBuffTurn == 0)
        {
            atkChance--;
            atkBuff = false;
            currentBuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }
        if(defBuff && defBuffTurn == 0)
        {
            defChance--;
            defBuff = false;
            currentBuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }
        if(dmgBuff && dmgBuffTurn == 0)
        {
            damage--;
            dmgBuff = false;
            currentBuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }


        if(atkDebuff && atkDebuffTurn == 0)
        {
            atkChance++;
            atkDebuff = false;
            currentDebuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }
        if(defDebuff && defDebuffTurn == 0)
        {
            defChance++;
            defDebuff = false;
            currentDebuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }
        if(dmgDebuff && dmgDebuffTurn == 0)
        {
            damage++;
            dmgDebuff = false;
            currentDebuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }

    }

    /// <summary>
    /// Timers tick before BuffOff, so a buff with one turn left ends in this call. Poison applies
    /// before the health check, so poison that takes health to zero keeps the enemy from queueing
    /// an attack.
    /// </summary>
    public void EnemyTurnDown()
    {
        if (!isDead)
        {
            // 기본 턴 횟수제
            attackTurn--;

            if(atkBuffTurn > 0)
            {
                atkBuffTurn--;
            }

            if(defBuffTurn > 0)
            {
                defBuffTurn--;
            }

            if(dmgBuffTurn > 0)
            {
                dmgBuffTurn--;
            }

            if(atkDebuffTurn > 0)
            {
                atkDebuffTurn--;
            }

            if(defDebuffTurn > 0)
            {
                defDebuffTurn--;
            }

            if(dmgDebuffTurn > 0)
            {
                dmgDebuffTurn--;
            }

            BuffOff();

            turnText.gameObject.SetActive(false);
            turnText.text = attackTurn.ToString();
            turnText.gameObject.SetActive(true);

            if(isPoisoned && poisonTurn > 0)
            {
                poisonTurn--;

                myHealth -= 4;
                // For example, myMaxHp 40 shrinks the bar by 0.1 per tick. The scale is clamped to
                // zero once x reaches zero.
                currentHpBar.GetComponent<Transform>().localScale -= new Vector3(4.0f / myMaxHp, 0, 0);
                if (currentHpBar.GetComponent<Transform>().localScale.x <= 0)
                {
                    currentHpBar.GetComponent<Transform>().localScale = new Vector3(0, 0, 0);
                }
                RefreshHP();

                // When the ticks run out, the flag and the icon clear; a getPoison call before
                // that adds to the remaining ticks.
                if (poisonTurn == 0)
                {
                    isPoisoned = false;
                    currentPoisonIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0);
                }
            }

            // 공격 키는건 죽지 않은 케이스에서만
            if (myHealth > 0)
            {
                CurrentEnemyAttackListUp();
            }
        }
    }

    /// <summary>
    /// Adds an entry with isAttack false only when the counter is exactly zero and the enemy is
    /// alive. DoAttack or DoNotAttack later sets isAttack.
    /// </summary>
    public void CurrentEnemyAttackListUp()
    {
        if (!isDead && attackTurn == 0 && myHealth > 0)
        {
            Debug.Log("myEnemyNum:" + myEnemyNum);
            Debug.Log("MyMobNum:" + myMobNumber);
            NpcAttackList tempNpc = new NpcAttackList();
            tempNpc.enemyNum = myEnemyNum;
            tempNpc.isAttack = false;
            currentGameSystem.enemyAttackList.Add(tempNpc);
        }
    }

    public void EnemyAttack()
    {
        if (!isDead && attackTurn == 0)
        {
            StartCoroutine(DoAttack(0.3f));
        }
    }

    /// <summary>
    /// Locks tile and skill input while the enemy acts, shows the name of the chosen ability, then
    /// rolls for a hit. The attack counter resets only after the final wait.
    /// </summary>
    IEnumerator DoAttack(float delayTime)
    {
        // 내 차례에 왠만하면 공격 이벤트 구현 안하고 넘어감.
        // 죽으면 풀리니까 죽으면 안풀리도록.
        if (myHealth > 0)
        {
            currentGameSystem.TileCollisionDisable();
            currentGameSystem.SkillCollisionDisable();
        }

        yield return new WaitForSeconds(1.5f);

        int totalSkillNum = myAbility.Count;

        int skillRoll = Random.Range(0, totalSkillNum);

        // Example: atkChance 3 with addAtk 0.5 gives 3 + RoundToInt(1.5) = 3 + 2 = 5.
        int totalAtkChance = atkChance + Mathf.RoundToInt(atkChance * myAbility[skillRoll].atkTransVal);

        // 영어일때 오리지널
        if (PlayerPrefs.GetInt("currentLanguage") == 0)
        {
            myAbilityText.text = myAbility[skillRoll].currentName;
        }
        // 한국어 일때
        else if (PlayerPrefs.GetInt("currentLanguage") == 1)
        {
            myAbilityText.text = myAbility[skillRoll].currentNameKor;
        }
        // 일본어 일때
        else if (PlayerPrefs.GetInt("currentLanguage") == 2)
        {
            myAbilityText.text = myAbility[skillRoll].currentNameJpn;
        }
        // Any other currentLanguage value leaves the previous board text in place.
        myAbilityBoard.SetActive(true);
        yield return new WaitForSeconds(1.0f);

        GetComponent<Animator>().SetTrigger("isAttack");

        //총 확률
        int total = totalAtkChance + currentPlayer.currentDef;
        // Range(1, total + 1) returns 1..total, so the attack hits totalAtkChance times in total.
        int hitRoll = Random.Range(1, total + 1);

        // Example: totalAtkChance 5 and player currentDef 3 give a total of 8; rolls 1 to 5 hit,
        // and rolls 6 to 8 show the defense text.
        if (hitRoll <= totalAtkChance)
        {
            // 공격 사운드
            currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[2];
            currentGameSystem.sfxController.Play();

            // 공격 할 때
            currentPlayer.currentPlayerUI.GetComponent<Animator>().SetTrigger("isHit");
            // Same scaling for damage. Example: damage 10 with addDmg 0.25 gives 12, as 12.5
            // rounds to the even 12.
            int tempDamage = damage + Mathf.RoundToInt(damage * myAbility[skillRoll].dmgTransVal);
            currentPlayer.GetDamage(tempDamage, delayTime, 1);
            // Looks the ability row up again by name to read its buff and debuff columns, so only
            // a hit can buff this enemy or debuff the player.
            int abilityLine = FindAbilityLine(myAbility[skillRoll].currentName);
            if ((int)mobAbilityTable[abilityLine]["isBuff"] == 1)
            {
                BuffOn((string)mobAbilityTable[abilityLine]["buffType"], (int)mobAbilityTable[abilityLine]["buffTurn"]);
            }
            if ((int)mobAbilityTable[abilityLine]["isDebuff"] == 1)
            {
                currentPlayer.GetDebuff((string)mobAbilityTable[abilityLine]["debuffType"]);
            }


        }
        else
        {
            // 방어 띄우기
            currentGameSystem.playerDefenseText.SetActive(true);
            // stageSfx index 1 plays on a miss and index 2 on a hit.
            currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[1];
            currentGameSystem.sfxController.Play();
        }



        yield return new WaitForSeconds(delayTime);

        myAbilityBoard.SetActive(false);

        attackTurn = attackTurnMax;
        turnText.text = attackTurn.ToString();

        // 플레이어가 죽지 않았다면
        if (currentPlayer.currentHP > 0)
        {
            // Input stays locked if the player has no health left after this attack.
            currentGameSystem.TileCollisionEnable();
            currentGameSystem.SkillCollisionEnable();
        }

        // Marks every entry with this enemyNum, not only the first one.
        for (int i = 0; i < currentGameSystem.enemyAttackList.Count; i++)
        {
            // 같은 Npc 라면
            if (currentGameSystem.enemyAttackList[i].enemyNum == myEnemyNum)
            {
                // Npc 리스트에 공격했다는 표식 달기
                currentGameSystem.enemyAttackList[i].isAttack = true;
            }
        }
    }

    /// <summary>
    /// Runs the closing steps of DoAttack without any roll or damage: it hides the board, resets
    /// the counter, re-enables input while the player lives and marks this enemy's list entries.
    /// </summary>
    public void DoNotAttack()
    {
        myAbilityBoard.SetActive(false);
        attackTurn = attackTurnMax;
        turnText.text = attackTurn.ToString();

        // 플레이어가 죽지 않았다면
        if (currentPlayer.currentHP > 0)
        {
            currentGameSystem.TileCollisionEnable();
            currentGameSystem.SkillCollisionEnable();
        }

        for (int i = 0; i < currentGameSystem.enemyAttackList.Count; i++)
        {
            // 같은 Npc 라면
            if (currentGameSystem.enemyAttackList[i].enemyNum == myEnemyNum)
            {
                // Npc 리스트에 공격했다는 표식 달기
                currentGameSystem.enemyAttackList[i].isAttack = true;
            }
        }
    }

    /// <summary>
    /// AtkUp, DefUp and DmgUp raise their stat by one and the Down kinds lower it, each only while
    /// that kind is not already active; buffTurn adds to the kind's timer. HpUp adds 2 health on
    /// every call without changing myMaxHp or the bar. The log shows that kind's language-table
    /// row, and the log animation plays even when no branch matched.
    /// </summary>
    public void BuffOn(string buffName, int buffTurn)
    {
        GameObject currentBattlelog = currentGameUi.enemyBattleLog[myEnemyNum];
        currentBattlelog.SetActive(true);

        if (buffName.Equals("AtkUp") && !atkBuff)
        {
            atkBuff = true;
            currentBuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            atkChance += 1;
            atkBuffTurn += buffTurn;

            if (PlayerPrefs.GetInt("currentLanguage") == 0)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[85]["eng"];
            }
            else if (PlayerPrefs.GetInt("currentLanguage") == 1)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[85]["kor"];
            }
            else if (PlayerPrefs.GetInt("currentLanguage") == 2)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[85]["jpn"];
            }
        }
        else if (buffName.Equals("DefUp") && !defBuff)
        {
            defBuff = true;
            currentBuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            defChance += 1;
            defBuffTurn += buffTurn;

            if (PlayerPrefs.GetInt("currentLanguage") == 0)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[86]["eng"];
            }
            else if (PlayerPrefs.GetInt("currentLanguage") == 1)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[86]["kor"];
            }
            else if (PlayerPrefs.GetInt("currentLanguage") == 2)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[86]["jpn"];
            }
        }
        else if (buffName.Equals("DmgUp") && !dmgBuff)
        {
            dmgBuff = true;
            currentBuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            damage += 1;
            dmgBuffTurn += buffTurn;

            if (PlayerPrefs.GetInt("currentLanguage") == 0)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[87]["eng"];
            }
            else if (PlayerPrefs.GetInt("currentLanguage") == 1)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[87]["kor"];
            }
            else if (PlayerPrefs.GetInt("currentLanguage") == 2)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[87]["jpn"];
            }
        }
        else if (buffName.Equals("AtkDown") && !atkDebuff)
        {
            atkDebuff = true;
            currentDebuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            atkChance -= 1;
            atkDebuffTurn += buffTurn;

            if (PlayerPrefs.GetInt("currentLanguage") == 0)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[88]["eng"];
            }
            else if (PlayerPrefs.GetInt("currentLanguage") == 1)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[88]["kor"];
            }
            else if (PlayerPrefs.GetInt("currentLanguage") == 2)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[88]["jpn"];
            }
        }
        else if (buffName.Equals("DefDown") && !defDebuff)
        {
            defDebuff = true;
            currentDebuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            defChance -= 1;
            defDebuffTurn += buffTurn;

            if (PlayerPrefs.GetInt("currentLanguage") == 0)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[89]["eng"];
            }
            else if (PlayerPrefs.GetInt("currentLanguage") == 1)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[89]["kor"];
            }
            else if (PlayerPrefs.GetInt("currentLanguage") == 2)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[89]["jpn"];
            }
        }
        else if (buffName.Equals("DmgDown") && !dmgDebuff)
        {
            dmgDebuff = true;
            currentDebuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            damage -= 1;
            dmgDebuffTurn += buffTurn;

            if (PlayerPrefs.GetInt("currentLanguage") == 0)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[90]["eng"];
            }
            else if (PlayerPrefs.GetInt("currentLanguage") == 1)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[90]["kor"];
            }
            else if (PlayerPrefs.GetInt("currentLanguage") == 2)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[90]["jpn"];
            }
        }
        else if (buffName.Equals("HpUp"))
        {
            myHealth += 2;
            healthText.text = myHealth.ToString();

            if (PlayerPrefs.GetInt("currentLanguage") == 0)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[91]["eng"];
            }
            else if (PlayerPrefs.GetInt("currentLanguage") == 1)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[91]["kor"];
            }
            else if (PlayerPrefs.GetInt("currentLanguage") == 2)
            {
                currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[91]["jpn"];
            }
        }

        currentBattlelog.GetComponent<Animation>().Play("BattlelogAnimation");
    }

    /// <summary>
    /// Calls stack duration: two calls give 6 ticks, which is 24 health over six turns.
    /// </summary>
    public void getPoison()
    {
        Debug.Log("Poisoned");

        GameObject currentBattlelog = currentGameUi.enemyBattleLog[myEnemyNum];
        currentBattlelog.SetActive(true);

        if (PlayerPrefs.GetInt("currentLanguage") == 0)
        {
            currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[92]["eng"];
        }
        else if (PlayerPrefs.GetInt("currentLanguage") == 1)
        {
            currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[92]["kor"];
        }
        else if (PlayerPrefs.GetInt("currentLanguage") == 2)
        {
            currentBattlelog.GetComponent<Text>().text = (string)currentGameUi.languageTable[92]["jpn"];
        }
        currentBattlelog.GetComponent<Animation>().Play("BattlelogAnimation");

        isPoisoned = true;
        currentPoisonIcon.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        poisonTurn += 3;
    }

    /// <summary>
    /// Subtracts hitPoint from health and shrinks the bar by hitPoint / myMaxHp. Health may fall
    /// below zero; DieEnemy handles that on a later Update.
    /// </summary>
    public IEnumerator getDamage(float delayTime, int hitPoint)
    {

        // The current colors are saved before the red and yellow tints, so the wait restores
        // exactly what was there.
        Color tempColor = GetComponent<SpriteRenderer>().color;
        GameObject currentBattleLog = currentGameUi.enemyBattleLog[myEnemyNum];
        Color tempTextColor = currentBattleLog.GetComponent<Text>().color;

        currentBattleLog.GetComponent<Text>().color = new Color(1.0f, 1.0f, 0.0f);
        currentBattleLog.SetActive(true);
        GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.0f, 0.0f);

        myHealth -= hitPoint;

        currentHpBar.GetComponent<Transform>().localScale -= new Vector3((float)hitPoint / myMaxHp, 0, 0);
        currentBattleLog.GetComponent<Text>().text = "-" + hitPoint.ToString();

        if (currentHpBar.GetComponent<Transform>().localScale.x <= 0)
        {
            currentHpBar.GetComponent<Transform>().localScale = new Vector3(0, 0, 0);
        }

        RefreshHP();

        yield return new WaitForSeconds(delayTime);

        currentBattleLog.SetActive(false);
        currentBattleLog.GetComponent<Text>().color = tempTextColor;
        GetComponent<SpriteRenderer>().color = tempColor;
    }


    /// <summary>
    /// Only a click while enemySelection is set makes this enemy the player's target. The flag
    /// clears so that the click is used once.
    /// </summary>
    void OnMouseDown()
    {
        if (enemySelection == true)
        {
            currentPlayer.targetNumber = myEnemyNum;
            enemySelection = false;
        }
    }

    /// <summary>
    /// Deactivates the object instead of destroying it. An attackTurn of -1 never equals the zero
    /// that the attack methods check for.
    /// </summary>
    public void DestroySelf()
    {
        gameObject.SetActive(false);
        attackTurn = -1;
    }

    public IEnumerator DelayShutDownUI(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        currentGameSystem.npcUI[myEnemyNum].SetActive(false);
    }

    /// <summary>
    /// Setting isDead stops Update from calling again, so this runs once per death. The NPC UI
    /// shuts off half a second after the death trigger.
    /// </summary>
    public void DieEnemy()
    {
        if (myHealth <= 0)
        {
            healthText.gameObject.SetActive(false);
            turnText.gameObject.SetActive(false);

            isDead = true;
            if (gameObject)
            {
                GetComponent<Animator>().SetTrigger("isDead");
                StartCoroutine(DelayShutDownUI(0.5f));
            }

            currentBuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            currentDebuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            currentPoisonIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }
    }



    // Use this for initialization
    void Start()
    {
        // Must load before EnemyGenerateSetting, which reads ability rows from it.
        mobAbilityTable = CSVReader.Read("MobAbility");

        // The player and UI references come from the GameSystem object found by name.
        currentGameSystem = GameObject.Find("GameSystem").GetComponent<GameSystem>();
        currentPlayer = currentGameSystem.currentPlayer;
        currentGameUi = currentGameSystem.currentGameUi;

        HpBarNum = myEnemyNum + 1;
        currentHpBar = GameObject.Find("Enemy" + HpBarNum + "HpBar");

        currentBuffIcon = GameObject.Find("Icon_Buff" + HpBarNum);
        currentDebuffIcon = GameObject.Find("Icon_Debuff" + HpBarNum);
        currentPoisonIcon = GameObject.Find("Icon_Poison" + HpBarNum);
        currentBleedIcon = GameObject.Find("Icon_Bleed" + HpBarNum);


        currentBuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        currentDebuffIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        currentPoisonIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        currentBleedIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0);

        atkChance = 0;
        defChance = 0;
        arm = 0;

        // Mob data comes from the row given by myMobNumber.
        currentMobLine = myMobNumber;
        EnemyGenerateSetting();
        isPoisoned = false;
        poisonTurn = 0;
    }

    void Update()
    {
        // 죽는걸 체크만
        if (!isDead)
        {
            DieEnemy();
        }
    }
}
