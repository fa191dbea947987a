/*
 * Holds the player's side of a turn-based battle: hit points, mana, stat values, timed debuffs and
 * a stack of buffs, and mirrors each change in text fields and in horizontally scaled HP and MP
 * bars. Start copies stats from PlayerData, loads three CSV tables and finds the GameSystem
 * object. After that the ability table drives every skill through FindSpellLine, which turns a
 * spell number and the player's skill level into a row index. A targeted skill runs in two steps:
 * TargetMode places marks on living enemies and starts TargettingDelay, which waits until the
 * public targetNumber is set to a value other than 9, then spends mana, resolves hits and passes
 * the turn on with TurnDown. DebuffCoolDown and BuffCoolDown each count their timers down by one
 * per call, and FixedUpdate polls for death until PrintGameOver has fired once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class Player: MonoBehaviour {
	public int currentHP;
	/// <summary>
	/// Set once in Start from PlayerData. UseMana and GatherMana divide by it to size MP bar steps,
	/// so it must be above zero.
	/// </summary>
	float maxMp;
	/// <summary>
	/// Copied from the starting HP in Start and not changed elsewhere in this class. Damage, bleed
	/// and poison steps and NextBattleRecover all size the HP bar as a fraction of it.
	/// </summary>
	public float maxHp;
	/// <summary>
	/// While true, FixedUpdate asks PlayerDead to test for zero HP. PlayerDead clears it after game
	/// over so PrintGameOver runs once, and RevivePlayerHp sets it again.
	/// </summary>
	bool deadCheck;

	GameSystem currentGameSystem;

	GameObject targetMarkPrefab;
	/// <summary>
	/// One mark slot per enemy position. TargetMode fills the slot of each living enemy and
	/// TargettingDelay destroys all three, so currentNpcNum must not exceed three.
	/// </summary>
	public GameObject[] EnemyTargetMark = new GameObject[3];
	
	public GameUI currentGameUi;

	public GameObject currentPlayerUI;
	public GameObject currentHpBar;
	public GameObject currentMpBar;
	public Image currentBuffIcon;
	public Image currentDebuffIcon;
	public Image currentPoisonIcon;
	public Image currentBleedIcon;

	public Text text_PlayerHP;
	public Text manaText;
	public Text maxManaText;

	public int currentMana;
	/// <summary>
	/// Index of the chosen enemy, with 9 meaning no choice yet. TargettingDelay waits for it to
	/// leave 9 and resets it to 9 when done.
	/// </summary>
	public int targetNumber;

	public GameObject panel;

	List<Dictionary<string,object>> statTable = new List<Dictionary<string, object>>();
	List<Dictionary<string,object>> traitTable = new List<Dictionary<string, object>>();
	/// <summary>
	/// Rows from CSVReader.Read, keyed by column name. Values from abilityTable are unboxed with
	/// direct casts to int or float, so each column must already hold exactly that type.
	/// </summary>
	List<Dictionary<string,object>> abilityTable = new List<Dictionary<string, object>>();

	/// <summary>
	/// Active buffs. Each entry records how much armor and damage it added, so BuffCoolDown can
	/// subtract the same amounts when its turns run out.
	/// </summary>
	List<Buff> buffStack = new List<Buff>();

	public bool targetModeOn;
	/// <summary>
	/// Handle to the TargettingDelay started by TargetMode. isCoroutineOn stays true from that
	/// start until TargettingDelay finishes.
	/// </summary>
	public Coroutine currentCoroutine;
	public bool isCoroutineOn;

	public bool isHpBarDecrease;

	//currentStat about SKill add, Debuff
	public int currentAtk;
	public int currentDmg;
	public int currentDef;
	/// <summary>
	/// Armor is a float subtracted from incoming damage in GetDamage, and buffs add whole numbers
	/// to it.
	/// </summary>
	public float currentArm;

	/// <summary>
	/// Each flag here and below blocks a second copy of the same debuff and pairs with a turn
	/// counter that DebuffCoolDown decrements.
	/// </summary>
	public bool isBleed;
	public bool isPoison;

	public bool atkUp;
	public bool defUp;
	public bool dmgUp;

	public bool atkDown;
	public bool defDown;
	public bool dmgDown;

	public int bleedTurn;
	public int poisonTurn;
	
	public int atkUpTurn;
	public int defUpTurn;
	public int dmgUpTurn;
	
	public int atkDownTurn;
	public int defDownTurn;
	public int dmgDownTurn;
	
	/// <summary>
	/// Takes a flat 10 HP and refreshes only the HP text. The bar is left as it is, and death is
	/// caught only by the polling in FixedUpdate.
	/// </summary>
	public void Bleeding(){
		this.currentHP -= 10;
		Debug.Log ("Bleeding-10");
		this.text_PlayerHP.text = this.currentHP.ToString();
	}

	/// <summary>
	/// Applies a named debuff only when it is not already active, so a repeat neither stacks nor
	/// resets its timer. Poison lasts 2 turns, while bleed and the three stat-downs last 3 turns,
	/// and each stat-down lowers its stat by 1. An unknown name changes nothing but still refreshes
	/// the stat display. The three stat-downs share one icon, which is shown by setting its alpha
	/// to 1.
	/// </summary>
	public void GetDebuff(string debuffName){
		if(debuffName.Equals("Poison") && !this.isPoison){
			this.isPoison = true;
			this.currentPoisonIcon.color = new Color(1f,1f,1f,1f);
			this.poisonTurn = 2;
			Debug.Log ("player get poison");
		}else if(debuffName.Equals("Bleed") && !this.isBleed){
			this.isBleed = true;
			this.currentBleedIcon.color = new Color(1f,1f,1f,1f);
			this.bleedTurn = 3;
			Debug.Log ("player get bleed");
		}else if(debuffName.Equals("AtkDown") && !this.atkDown){
			this.atkDown = true;
			this.currentDebuffIcon.color = new Color(1f,1f,1f,1f);
			currentAtk--;
			this.atkDownTurn = 3;
			Debug.Log ("player get atkDown");
		}else if(debuffName.Equals("DefDown") && !this.defDown){
			this.defDown = true;
			this.currentDebuffIcon.color = new Color(1f,1f,1f,1f);
			currentDef--;
			this.defDownTurn = 3;
			Debug.Log ("player get defDown");
		}else if(debuffName.Equals("DmgDown") && !this.dmgDown){
			this.dmgDown = true;
			this.currentDebuffIcon.color = new Color(1f,1f,1f,1f);
			currentDmg--;
			this.dmgDownTurn = 3;
			Debug.Log ("player get dmgDown");
		}

		this.currentGameUi.LoadPlayerStat ();
	}

	/// <summary>
	/// Armor is subtracted and the result truncated toward zero, with a floor of 1: 7 damage
	/// against 2.5 armor gives (int)4.5 = 4, and 2 against 5 armor gives 1. The bar target is its
	/// current scale less damage over maxHp, so 4 of 40 takes 0.1 off. DecreaseHpBar animates that
	/// change, while delayTime sets how long the red tint lasts.
	/// </summary>
	public void GetDamage(int damagePoint, float delayTime, int type){
		int lastDamage = (int)(damagePoint - currentArm);
		if(lastDamage <= 0 ){
			lastDamage = 1;
		}
		currentHP = currentHP - lastDamage;
		isHpBarDecrease = true;
		this.currentGameUi.playerBattleLog.SetActive(true);
		this.currentGameUi.playerBattleLog.GetComponent<Text>().color = new Color(1f,1f,1f);
		this.currentGameUi.playerBattleLog.GetComponent<Text>().text = "-"+lastDamage.ToString()+"HP";
		float tempoScale = currentHpBar.GetComponent<Transform>().localScale.x;
		float percenttoHpBar = lastDamage/this.maxHp;
		tempoScale = tempoScale - percenttoHpBar;
		StartCoroutine(DecreaseHpBar(tempoScale));
		this.text_PlayerHP.text = currentHP.ToString();
		StartCoroutine(GetDamageEffect(delayTime));
	}

	/// <summary>
	/// Shrinks the bar by 0.02 of full width every 0.01 s and snaps it to stopPoint once at or
	/// below it, so going from 0.5 to 0.4 takes five steps. A negative stopPoint is never reached
	/// first: the second test catches the bar at or below zero and pins it to 0.
	/// </summary>
	public IEnumerator DecreaseHpBar(float stopPoint){

		while(true){	
			if(this.currentHpBar.GetComponent<Transform>().localScale.x <= stopPoint){
				this.currentHpBar.GetComponent<Transform>().localScale = new Vector3(stopPoint,1,1);
				break;
			}

			if(this.currentHpBar.GetComponent<Transform>().localScale.x <= 0){
				this.currentHpBar.GetComponent<Transform>().localScale = new Vector3(0,1,1);
				break;
			}

			this.currentHpBar.GetComponent<Transform>().localScale -= new Vector3(0.02f,0,0);
			yield return new WaitForSeconds(0.01f);
		}
	}

	/// <summary>
	/// Runs only while deadCheck is true. Clearing deadCheck here makes the game-over call happen
	/// once per death.
	/// </summary>
	public void PlayerDead(){
		if(currentHP <= 0){
			currentGameSystem.PrintGameOver();
			deadCheck = false;
		}
	}
	
	/// <summary>
	/// Tints the sprite half-transparent red for delayTime seconds, then sets its alpha to 0
	/// instead of restoring the earlier color.
	/// </summary>
	IEnumerator GetDamageEffect(float delayTime){
		this.GetComponent<SpriteRenderer> ().color = new  Color(1,0,0,0.5f);
		yield return new WaitForSeconds(delayTime);
		this.GetComponent<SpriteRenderer> ().color = new  Color(1,0,0,0f);
	}

	/// <summary>
	/// Same pattern with a green tint at quarter alpha. DebuffCoolDown starts it by name with 0.4
	/// s.
	/// </summary>
	IEnumerator GetPoisonDamageEffect(float delayTime){
		this.GetComponent<SpriteRenderer> ().color = new  Color(0,1,0,0.25f);
		yield return new WaitForSeconds(delayTime);
		this.GetComponent<SpriteRenderer> ().color = new  Color(0,1,0,0f);
	}

	public void DoAttack(int enemyNum){
			
	}

	/// <summary>
	/// The bar's new width is its current scale less manaNum/maxMp, computed in float because maxMp
	/// is a float, so 3 mana out of 10 removes 0.3.
	/// </summary>
	public void UseMana(int manaNum){
		float tempoScale = currentMpBar.GetComponent<Transform>().localScale.x;
		float percenttoMpBar = manaNum/this.maxMp;
		tempoScale = tempoScale - percenttoMpBar;
		StartCoroutine(DecreaseSpBar(tempoScale));

		this.currentMana = this.currentMana - manaNum;
		this.manaText.text = currentMana.ToString();
	}

	/// <summary>
	/// Mirrors DecreaseHpBar for the MP bar, with the same 0.02 step, 0.01 s wait and clamp at
	/// zero.
	/// </summary>
	public IEnumerator DecreaseSpBar(float stopPoint){
		while(true){	
			if(this.currentMpBar.GetComponent<Transform>().localScale.x <= stopPoint){
				this.currentMpBar.GetComponent<Transform>().localScale = new Vector3(stopPoint,1,1);
				break;
			}
			
			if(this.currentMpBar.GetComponent<Transform>().localScale.x <= 0){
				this.currentMpBar.GetComponent<Transform>().localScale = new Vector3(0,1,1);
				break;
			}
			
			this.currentMpBar.GetComponent<Transform>().localScale -= new Vector3(0.02f,0,0);
			yield return new WaitForSeconds(0.01f);
		}
	}

	/// <summary>
	/// Adds one mana only while the total stays within maxMp, so a full pool ignores further calls.
	/// The bar grows by 1/maxMp each time, so with maxMp 5 five calls take it from 0 to 1.
	/// </summary>
	public void GatherMana(){
		if(currentMana + 1 <= maxMp){
			currentMana += 1;
			this.manaText.text = currentMana.ToString();
			this.currentMpBar.transform.localScale += new Vector3((1/maxMp),0,0);
		}
	}

	/// <summary>
	/// Puts a target mark, parented to the panel, at the local position of each living enemy. It
	/// then starts TargettingDelay by name with spellNum and keeps the handle, so the wait can be
	/// tracked while the player picks a target.
	/// </summary>
	public void TargetMode(int spellNum){
		this.targetModeOn = true;
		for(int i=0; i<currentGameSystem.currentNpcNum; i++){
			Debug.Log ("i:"+i+" true/false:"+currentGameSystem.currentEnemy[i].gameObject.activeSelf);
			if(currentGameSystem.currentEnemy[i].transform.GetChild(0).GetComponent<Enemy> ().isDead == false){
				this.EnemyTargetMark[i] = Instantiate (targetMarkPrefab);
				EnemyTargetMark [i].transform.parent = this.panel.transform;
				EnemyTargetMark [i].transform.localPosition = currentGameSystem.currentEnemy[i].transform.localPosition;
				EnemyTargetMark [i].transform.localScale = new Vector3(70,70,1);
			}
		}
		this.currentCoroutine = StartCoroutine ("TargettingDelay", spellNum);
		this.isCoroutineOn = true;
	}

	/// <summary>
	/// Only spell numbers 0 to 6 are searched. Any other value, or a spell with no row for the
	/// current PlayerData.skillLevel, returns 0, and when several rows match the last one wins.
	/// Every use in this class indexes abilityTable with the returned lineNum, so lineNum must
	/// equal the row's own position in the table.
	/// </summary>
	public int FindSpellLine(int spellNum){
		int spellLine = 0;
		for(int i=0; i<7; i++){
			if(spellNum == i){
				for(int k=0; k<abilityTable.Count; k++){
					if((int)abilityTable[k]["spellNum"] == spellNum && (int)abilityTable[k]["level"] == PlayerData.skillLevel[spellNum]){
						spellLine = (int)abilityTable[k]["lineNum"];
					}
				}
			}
		}
		return spellLine;
	}

	/// <summary>
	/// Each call ticks every active debuff by one. Bleed and poison each cost 2 HP per tick and
	/// shrink the bar by 2/maxHp at once, without the DecreaseHpBar animation, and a bar that
	/// reaches zero gets its whole scale set to zero. Poison also plays the hit animation, a green
	/// flash and sound clip 2.
	/// </summary>
	public void DebuffCoolDown(){
		if(this.isBleed == true && this.bleedTurn > 0){
			this.bleedTurn -= 1;
			this.currentHP -= 2;
			this.text_PlayerHP.text = currentHP.ToString();
			this.currentHpBar.GetComponent<Transform>().localScale -= new Vector3((2/maxHp),0,0);
			if(this.currentHpBar.GetComponent<Transform>().localScale.x <= 0){
				this.currentHpBar.GetComponent<Transform>().localScale = new Vector3(0,0,0);
			}
			if(this.bleedTurn == 0){
				this.isBleed = false;
				this.currentBleedIcon.color = new Color(1f,1f,1f,0f);
				Debug.Log("bleed off");
			}
		}

		if(this.isPoison == true && this.poisonTurn > 0){
			this.poisonTurn -= 1;
			this.currentHP -= 2;
			this.text_PlayerHP.text = currentHP.ToString();
			this.currentPlayerUI.GetComponent<Animator>().SetTrigger("isHit");
			StartCoroutine("GetPoisonDamageEffect", 0.4f);
			this.currentGameSystem.sfxController.clip =  currentGameSystem.stageSfx[2];
			this.currentGameSystem.sfxController.Play ();
			this.currentHpBar.GetComponent<Transform>().localScale -= new Vector3((2/maxHp),0,0);
			if(this.currentHpBar.GetComponent<Transform>().localScale.x <= 0){
				this.currentHpBar.GetComponent<Transform>().localScale = new Vector3(0,0,0);
			}
			if(this.poisonTurn == 0){
				this.isPoison = false;
				this.currentPoisonIcon.color = new Color(1f,1f,1f,0f);
				Debug.Log("poison off");
			}
		}

		// When a stat-down timer ends, the point taken in GetDebuff is given back.
		if(this.atkDown == true && this.atkDownTurn > 0){
			this.atkDownTurn -= 1;
			if(this.atkDownTurn == 0){
				this.atkDown = false;
				currentAtk++;
				Debug.Log("atkDown off");
			}

		}

		if(this.defDown == true && this.defDownTurn > 0){
			this.defDownTurn -= 1;
			if(this.defDownTurn == 0){
				this.defDown = false;
				currentDef++;
				Debug.Log("defDown off");
			}	
		}

		if(this.dmgDown == true && this.dmgDownTurn > 0){
			this.dmgDownTurn -= 1;
			if(this.dmgDownTurn == 0){
				this.dmgDown = false;
				currentDmg++;
				Debug.Log("dmgDown off");
			}
		}

		// The stat-downs share one icon, so it is hidden only when none of the three is active.
		if(atkDown == false && defDown == false && dmgDown == false)
			this.currentDebuffIcon.color = new Color(1f,1f,1f,0f);


		this.currentGameUi.LoadPlayerStat ();
	}

	/// <summary>
	/// Ticks each buff's turn count down by one and removes any buff that reaches zero, subtracting
	/// the armor and damage it recorded when it was added. A buff already at zero is removed
	/// without ticking.
	/// </summary>
	public void BuffCoolDown(){
		for(int i=0; i<buffStack.Count; i++){
			if(this.buffStack[i].leftTurn > 0){
				this.buffStack[i].leftTurn -= 1;
			}
			
			if(this.buffStack[i].leftTurn == 0){
				this.currentArm -= buffStack[i].myArm;
				this.currentDmg -= buffStack[i].myDmg;
				buffStack.RemoveAt(i);
				Debug.Log(i+"buff removed");
				Debug.Log ("after buffOff arm: "+currentArm);
				// Stepping i back after RemoveAt keeps the element that slid into slot i from
				// being skipped.
				i--;
			}
			
			// This test sits inside the loop, so the icon is hidden when the last buff goes, but a
			// call on an already empty stack leaves the icon untouched.
			if(buffStack.Count == 0)
				this.currentBuffIcon.color = new Color(1f,1f,1f,0f);
		}

		this.currentGameUi.LoadPlayerStat ();
	}

	/// <summary>
	/// Returns the mana column of this skill's row at its current level. skillManaCheck gives the
	/// same result.
	/// </summary>
	public int GetThisSkillMana(int skillNum){
		int spellLine = FindSpellLine(skillNum);
		return (int)abilityTable [spellLine]["useMana"];
	}

	/// <summary>
	/// Only a row with buffOn equal to 1 creates a buff, spends mana, shows the icon and plays clip
	/// 5. In every case the stat display refreshes and the turn passes to TurnDown. The turn count
	/// comes from burfArmTurn for spell 2 and from burfDmgTurn for spell 5, and other spells leave
	/// leftTurn unassigned here.
	/// </summary>
	public void BuffMode(int spellNum){
		int spellLine = FindSpellLine(spellNum);

		if((int)abilityTable[spellLine]["buffOn"] == 1){
			//start of stat
			Buff buffState = new Buff();
			if(spellNum == 2){
				buffState.leftTurn= (int)abilityTable[spellLine]["burfArmTurn"];
			}else if(spellNum == 5){
				buffState.leftTurn = (int)abilityTable[spellLine]["burfDmgTurn"];
			}
			// myDmg is computed from currentDmg before it is raised below, so it matches the
			// amount added there. Example: currentDmg 10, burfDmg 0.3 gives 3, and currentDmg
			// becomes 13.
			buffState.myDmg = (int)(currentDmg * (float) abilityTable[spellLine]["burfDmg"]);
			buffState.myArm = (int)abilityTable[spellLine]["burfArm"];
			buffStack.Add(buffState);
			// Armor rises by the table's burfArm, the same figure stored in myArm, so BuffCoolDown
			// takes back exactly this amount.
			currentArm += (int)abilityTable[spellLine]["burfArm"];
			currentDmg =  (int)(currentDmg + currentDmg * (float) abilityTable[spellLine]["burfDmg"] );
			//end of stat
			
			int manaConsume = (int)abilityTable[spellLine]["useMana"];
			this.UseMana(manaConsume);
			this.currentBuffIcon.color = new Color(1f,1f,1f,1f);
			this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[5];
			this.currentGameSystem.sfxController.Play ();
		}
		this.currentGameUi.LoadPlayerStat ();
		this.currentGameSystem.TurnDown();
	}

	/// <summary>
	/// True for any atkOn value other than 0.
	/// </summary>
	public bool skillAttackCheck(int spellNum){
		int spellLine = FindSpellLine(spellNum);
		if((int)abilityTable [spellLine] ["atkOn"] == 0){
			return false;
		}else{
			return true;
		}


	}

	public int skillManaCheck(int skillNum){
		int spellLine = FindSpellLine(skillNum);
		return (int)abilityTable [spellLine] ["useMana"];
	}

	/// <summary>
	/// Resumes only when targetNumber leaves 9. Mana is spent and the marks destroyed before the
	/// hit is resolved, so a miss still costs the mana. targetTypeNum 0 attacks the one chosen
	/// enemy, 1 attacks every living enemy, and any other value goes straight to the cleanup at the
	/// end.
	/// </summary>
	public IEnumerator TargettingDelay(int spellNum){
		yield return new WaitUntil(() => this.targetNumber != 9); 
		int spellLine = FindSpellLine(spellNum);
		

		UseMana((int)abilityTable[spellLine]["useMana"]);
		
		for(int i=0; i<3; i++){
			Destroy(this.EnemyTargetMark[i]);
		}
	
		if((int)abilityTable[spellLine]["targetTypeNum"] == 0){

			GameObject spellObj;
			//get spell effect
			if(spellLine == 0){
				spellObj = Instantiate(currentGameSystem.spellEffect01);
				spellObj.transform.parent = currentGameSystem.panel.transform;
				spellObj.transform.localPosition = new Vector3(0,380,0);
				spellObj.transform.position = new Vector3(currentGameSystem.currentEnemy[targetNumber].transform.position.x,currentGameSystem.currentEnemy[targetNumber].transform.position.y,0);
				spellObj.transform.localScale = new Vector3(90,90,90);
			}else if(spellLine == 1){
				spellObj = Instantiate(currentGameSystem.spellEffect08);
				spellObj.transform.parent = currentGameSystem.panel.transform;
				spellObj.transform.localPosition = new Vector3(0,380,0);
				spellObj.transform.position = new Vector3(currentGameSystem.currentEnemy[targetNumber].transform.position.x,currentGameSystem.currentEnemy[targetNumber].transform.position.y,0);
				spellObj.transform.localScale = new Vector3(90,90,90);
			}else if(spellLine == 2){
				spellObj = Instantiate(currentGameSystem.spellEffect09);
				spellObj.transform.parent = currentGameSystem.panel.transform;
				spellObj.transform.localPosition = new Vector3(0,380,0);
				spellObj.transform.position = new Vector3(currentGameSystem.currentEnemy[targetNumber].transform.position.x,currentGameSystem.currentEnemy[targetNumber].transform.position.y,0);
				spellObj.transform.localScale = new Vector3(90,90,90);
			}else if(spellLine == 3){
				spellObj = Instantiate(currentGameSystem.spellEffect10);
				spellObj.transform.parent = currentGameSystem.panel.transform;
				spellObj.transform.localPosition = new Vector3(0,380,0);
				spellObj.transform.position = new Vector3(currentGameSystem.currentEnemy[targetNumber].transform.position.x,currentGameSystem.currentEnemy[targetNumber].transform.position.y,0);
				spellObj.transform.localScale = new Vector3(90,90,90);
			}else if(spellLine >= 4 && spellLine < 6){
				spellObj = Instantiate(currentGameSystem.spellEffect02);
				spellObj.transform.parent = currentGameSystem.panel.transform;
				spellObj.transform.localPosition = new Vector3(0,380,0);
				spellObj.transform.position = new Vector3(currentGameSystem.currentEnemy[targetNumber].transform.position.x,currentGameSystem.currentEnemy[targetNumber].transform.position.y,0);
				spellObj.transform.localScale = new Vector3(60,60,60);
			}else if(spellLine >= 6 && spellLine < 8){
				spellObj = Instantiate(currentGameSystem.spellEffect11);
				spellObj.transform.parent = currentGameSystem.panel.transform;
				spellObj.transform.localPosition = new Vector3(0,380,0);
				spellObj.transform.position = new Vector3(currentGameSystem.currentEnemy[targetNumber].transform.position.x,currentGameSystem.currentEnemy[targetNumber].transform.position.y,0);
				spellObj.transform.localScale = new Vector3(60,60,60);
			}else if(spellLine >= 8 && spellLine < 12){
				spellObj = Instantiate(currentGameSystem.spellEffect03);
				spellObj.transform.parent = currentGameSystem.panel.transform;
				spellObj.transform.localPosition = this.transform.position;
				spellObj.transform.position = new Vector3(currentGameSystem.currentEnemy[targetNumber].transform.position.x,currentGameSystem.currentEnemy[targetNumber].transform.position.y,0);
				spellObj.transform.localScale = new Vector3(60,60,60);
			}else if(spellLine >= 12 && spellLine < 14){
				spellObj = Instantiate(currentGameSystem.spellEffect04);
				spellObj.transform.parent = currentGameSystem.panel.transform;
				spellObj.transform.localPosition = new Vector3(0,380,0);
				spellObj.transform.position = new Vector3(currentGameSystem.currentEnemy[targetNumber].transform.position.x,currentGameSystem.currentEnemy[targetNumber].transform.position.y,0);
				spellObj.transform.localScale = new Vector3(100,100,100);
			}else if(spellLine >= 14 && spellLine < 16){
				spellObj = Instantiate(currentGameSystem.spellEffect12);
				spellObj.transform.parent = currentGameSystem.panel.transform;
				spellObj.transform.localPosition = new Vector3(0,380,0);
				spellObj.transform.position = new Vector3(currentGameSystem.currentEnemy[targetNumber].transform.position.x,currentGameSystem.currentEnemy[targetNumber].transform.position.y,0);
				spellObj.transform.localScale = new Vector3(100,100,100);
			}else if(spellLine >= 16 && spellLine < 18){
				spellObj = Instantiate(currentGameSystem.spellEffect05);
				spellObj.transform.parent = currentGameSystem.panel.transform;
				spellObj.transform.localPosition = new Vector3(0,380,0);
				spellObj.transform.position = new Vector3(currentGameSystem.currentEnemy[targetNumber].transform.position.x,currentGameSystem.currentEnemy[targetNumber].transform.position.y,0);
				spellObj.transform.localScale = new Vector3(100,100,100);
			}else if(spellLine >= 18 && spellLine < 20){
				spellObj = Instantiate(currentGameSystem.spellEffect13);
				spellObj.transform.parent = currentGameSystem.panel.transform;
				spellObj.transform.localPosition = new Vector3(0,380,0);
				spellObj.transform.position = new Vector3(currentGameSystem.currentEnemy[targetNumber].transform.position.x,currentGameSystem.currentEnemy[targetNumber].transform.position.y,0);
				spellObj.transform.localScale = new Vector3(100,100,100);
			}else if(spellLine >= 20 && spellLine < 24){
				spellObj = Instantiate(currentGameSystem.spellEffect06);
			}else if(spellLine >= 24 && spellLine < 26){
				spellObj = Instantiate(currentGameSystem.spellEffect07);
				spellObj.transform.parent = currentGameSystem.panel.transform;
				spellObj.transform.localPosition = new Vector3(0,380,0);
				spellObj.transform.position = new Vector3(currentGameSystem.currentEnemy[targetNumber].transform.position.x,currentGameSystem.currentEnemy[targetNumber].transform.position.y,0);
				spellObj.transform.localScale = new Vector3(100,100,100);
			}else if(spellLine >= 26 && spellLine < 28){
				spellObj = Instantiate(currentGameSystem.spellEffect14);
				spellObj.transform.parent = currentGameSystem.panel.transform;
				spellObj.transform.localPosition = new Vector3(0,380,0);
				spellObj.transform.position = new Vector3(currentGameSystem.currentEnemy[targetNumber].transform.position.x,currentGameSystem.currentEnemy[targetNumber].transform.position.y,0);
				spellObj.transform.localScale = new Vector3(100,100,100);
			}
			// Hit roll: atkSuccess is attack raised by the addAtk fraction. Random.Range with ints
			// excludes its upper bound, so atkChance runs from 1 to atkRange-1, and a hit needs it
			// below atkSuccess. Example: attack 10, addAtk 0 and defChance 5 give a range of 15, a
			// chance of 1 to 14, and a hit on 1 to 9, nine in fourteen.
			int atkSuccess = this.currentAtk + (int)(this.currentAtk * (float)abilityTable[spellLine]["addAtk"]);
			int atkRange = atkSuccess + currentGameSystem.currentEnemy[targetNumber].transform.GetChild(0).GetComponent<Enemy>().defChance;
			int atkChance = UnityEngine.Random.Range(1,atkRange);
			// atkPoint likewise raises damage by the addDmg fraction, truncated, so 12 damage with
			// addDmg 0.5 gives 18.
			int atkPoint = this.currentDmg + (int)(this.currentDmg * (float)abilityTable[spellLine]["addDmg"]);
		
			if(atkChance < atkSuccess){
				if((int)abilityTable[spellLine]["poisonOn"] == 1){
					int poisonAtk = (int)abilityTable[spellLine]["poisonAtk"];
					// Random.Range(1,100) yields 1 to 99, so poisonAtk acts as a percentage and a
					// value of 99 or more always poisons.
					int poisonAtkChance = UnityEngine.Random.Range(1,100);
					if(poisonAtkChance <= poisonAtk){
						currentGameSystem.currentEnemy[targetNumber].transform.GetChild(0).GetComponent<Enemy>().getPoison();
					}
					// A hit deals its damage whether or not it poisons. The damage passed is atkPoint-1;
					// getDamage is given 1 and atkPoint-1 as its two arguments.
					StartCoroutine(currentGameSystem.currentEnemy[targetNumber].transform.GetChild(0).GetComponent<Enemy>().getDamage(1,atkPoint-1));
					if(spellLine == 0){
						this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
						this.currentGameSystem.sfxController.Play();
					}else if(spellLine >= 1 && spellLine < 4){
						this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[6];
						this.currentGameSystem.sfxController.Play();
					}else if(spellLine >= 4 && spellLine < 8){
						this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
						this.currentGameSystem.sfxController.Play();
					}else if(spellLine >= 12 && spellLine < 16){
						this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
						this.currentGameSystem.sfxController.Play();
					}else if(spellLine >= 16 && spellLine < 20){
						this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
						this.currentGameSystem.sfxController.Play();
					}else if(spellLine >= 24 && spellLine < 28){
						this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
						this.currentGameSystem.sfxController.Play();
					}

				}else{
					// Without poison the hit also triggers the enemy's isHit animation, which the
					// poison branch does not do.
					StartCoroutine(currentGameSystem.currentEnemy[targetNumber].transform.GetChild(0).GetComponent<Enemy>().getDamage(1,atkPoint-1));
					currentGameSystem.currentEnemy[targetNumber].transform.GetChild(0).GetComponent<Animator>().SetTrigger("isHit");
					if(spellLine == 0){
						this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
						this.currentGameSystem.sfxController.Play();
					}else if(spellLine >= 1 && spellLine < 4){
						this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[6];
						this.currentGameSystem.sfxController.Play();
					}else if(spellLine >= 4 && spellLine < 8){
						this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
						this.currentGameSystem.sfxController.Play();
					}else if(spellLine >= 12 && spellLine < 16){
						this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
						this.currentGameSystem.sfxController.Play();
					}else if(spellLine >= 16 && spellLine < 20){
						this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
						this.currentGameSystem.sfxController.Play();
					}else if(spellLine >= 24 && spellLine < 28){
						this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
						this.currentGameSystem.sfxController.Play();
					}
				}
			}else{
				// On a miss the target's battle log shows a fixed language-table row in the
				// language picked by the currentLanguage preference, 0, 1 or 2. Any other setting
				// leaves the text unchanged, though the log still appears and animates.
				GameObject battleText = currentGameUi.enemyBattleLog[targetNumber];
				battleText.SetActive(true);
				this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[1];
				this.currentGameSystem.sfxController.Play();
				if(PlayerPrefs.GetInt("currentLanguage") == 0 ){
					battleText.GetComponent<Text>().text = (string)this.currentGameUi.languageTable[93]["eng"];
				}else if(PlayerPrefs.GetInt("currentLanguage") == 1){
					battleText.GetComponent<Text>().text = (string)this.currentGameUi.languageTable[93]["kor"];
				}else if(PlayerPrefs.GetInt("currentLanguage") == 2){
					battleText.GetComponent<Text>().text = (string)this.currentGameUi.languageTable[93]["jpn"];
				}
				battleText.GetComponent<Animation>().Play("BattlelogAnimation");
			}
		}else if((int)abilityTable[spellLine]["targetTypeNum"] == 1){
			for(int i=0; i<currentGameSystem.currentNpcNum; i++){
				if(currentGameSystem.currentEnemy[i].transform.GetChild(0).GetComponent<Enemy>().isDead == false){		
					GameObject spellObj;
					//get spell effect					
					if(spellLine >= 4 && spellLine < 6){
						spellObj = Instantiate(currentGameSystem.spellEffect02);
						spellObj.transform.parent = currentGameSystem.panel.transform;
						spellObj.transform.localPosition = new Vector3(0,380,0);
						spellObj.transform.position = new Vector3(currentGameSystem.currentEnemy[i].transform.position.x,currentGameSystem.currentEnemy[i].transform.position.y,0);
						spellObj.transform.localScale = new Vector3(90,90,90);
					}else if(spellLine >= 6 && spellLine < 8){
						spellObj = Instantiate(currentGameSystem.spellEffect11);
						spellObj.transform.parent = currentGameSystem.panel.transform;
						spellObj.transform.localPosition = new Vector3(0,380,0);
						spellObj.transform.position = new Vector3(currentGameSystem.currentEnemy[i].transform.position.x,currentGameSystem.currentEnemy[i].transform.position.y,0);
						spellObj.transform.localScale = new Vector3(90,90,90);
					}
						int atkSuccess = this.currentAtk + (int)(this.currentAtk * (float)abilityTable[spellLine]["addAtk"]);
						// The area roll adds a fixed 10 instead of the enemy's defChance, so
						// atkSuccess 10 gives a chance of 1 to 19 and a hit on 1 to 9.
						int atkRange = atkSuccess + 10;
						int atkChance = UnityEngine.Random.Range(1,atkRange);
						int atkPoint = this.currentDmg + (int)(this.currentDmg * (float)abilityTable[spellLine]["addDmg"]);
						if(atkChance < atkSuccess){
							Debug.Log("Enemy is attacked");
							if((int)abilityTable[spellLine]["poisonOn"] == 1){
								int poisonAtk = (int)abilityTable[spellLine]["poisonAtk"];
								int poisonAtkChance = UnityEngine.Random.Range(1,100);
								if(poisonAtkChance <= poisonAtk){
									currentGameSystem.currentEnemy[i].transform.GetChild(0).GetComponent<Enemy>().getPoison();
								}
								StartCoroutine(currentGameSystem.currentEnemy[i].transform.GetChild(0).GetComponent<Enemy>().getDamage(1,atkPoint-1));
								if(spellLine == 0){
									this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
									this.currentGameSystem.sfxController.Play();
								}else if(spellLine >= 1 && spellLine < 4){
									this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[6];
									this.currentGameSystem.sfxController.Play();
								}else if(spellLine >= 4 && spellLine < 8){
									this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
									this.currentGameSystem.sfxController.Play();
								}else if(spellLine >= 12 && spellLine < 16){
									this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
									this.currentGameSystem.sfxController.Play();
								}else if(spellLine >= 16 && spellLine < 20){
									this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
									this.currentGameSystem.sfxController.Play();
								}else if(spellLine >= 24 && spellLine < 28){
									this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
									this.currentGameSystem.sfxController.Play();
								}
								
							}else{
								StartCoroutine(currentGameSystem.currentEnemy[i].transform.GetChild(0).GetComponent<Enemy>().getDamage(1,atkPoint-1));
								if(spellLine == 0){
									this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
									this.currentGameSystem.sfxController.Play();
								}else if(spellLine >= 1 && spellLine < 4){
									this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[6];
									this.currentGameSystem.sfxController.Play();
								}else if(spellLine >= 4 && spellLine < 8){
									this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
									this.currentGameSystem.sfxController.Play();
								}else if(spellLine >= 12 && spellLine < 16){
									this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
									this.currentGameSystem.sfxController.Play();
								}else if(spellLine >= 16 && spellLine < 20){
									this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
									this.currentGameSystem.sfxController.Play();
								}else if(spellLine >= 24 && spellLine < 28){
									this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[0];
									this.currentGameSystem.sfxController.Play();
								}
							}
						}else{
							currentGameUi.enemyBattleLog[i].SetActive(true);
							this.currentGameSystem.sfxController.clip = currentGameSystem.stageSfx[1];
							this.currentGameSystem.sfxController.Play();
							if(PlayerPrefs.GetInt("currentLanguage") == 0 ){
								currentGameUi.enemyBattleLog[i].GetComponent<Text>().text = (string)this.currentGameUi.languageTable[93]["eng"];
							}else if(PlayerPrefs.GetInt("currentLanguage") == 1){
								currentGameUi.enemyBattleLog[i].GetComponent<Text>().text = (string)this.currentGameUi.languageTable[93]["kor"];
							}else if(PlayerPrefs.GetInt("currentLanguage") == 2){
								currentGameUi.enemyBattleLog[i].GetComponent<Text>().text = (string)this.currentGameUi.languageTable[93]["jpn"];
							}
							currentGameUi.enemyBattleLog[i].GetComponent<Animation>().Play("BattlelogAnimation");

						}
				}
			}	
		}
		
		// Cleanup runs for every target type: the three skill buttons are set to 1.2 scale and
		// locked for one second by ActivateSkillBtnDelay.
		currentGameSystem.mySkillBtn[0].transform.localScale = new Vector3(1.2f,1.2f,1f);
		currentGameSystem.mySkillBtn[1].transform.localScale = new Vector3(1.2f,1.2f,1f);
		currentGameSystem.mySkillBtn[2].transform.localScale = new Vector3(1.2f,1.2f,1f);
		
		currentGameSystem.skillBtnReady = false;
		StartCoroutine(ActivateSkillBtnDelay(1f));
		
		this.targetModeOn = false;
		// Putting targetNumber back to 9 makes the next TargettingDelay wait for a fresh choice.
		this.targetNumber = 9;
		for(int i =0; i<currentGameSystem.currentNpcNum; i++){
			currentGameSystem.currentEnemy[i].transform.GetChild(0).GetComponent<Enemy>().enemySelection = false;
		}
		
		this.isCoroutineOn = false;
		this.currentGameSystem.TurnDown();
	}

	/// <summary>
	/// Re-enables skill buttons after the delay, regardless of what happened in between.
	/// </summary>
	public IEnumerator ActivateSkillBtnDelay(float delayTime){
		yield return new WaitForSeconds(delayTime);
		currentGameSystem.skillBtnReady = true;
	}

	/// <summary>
	/// Restores HP to PlayerData.currentMaxHp with a full bar, and re-arms deadCheck so FixedUpdate
	/// watches for the next death.
	/// </summary>
	public void RevivePlayerHp(){
		this.currentHP = PlayerData.currentMaxHp;
		this.currentHpBar.GetComponent<Transform>().localScale = new Vector3(1,1,1);
		this.text_PlayerHP.text = currentHP.ToString();
		deadCheck = true;
	}

	/// <summary>
	/// Heals 5 HP, capped at maxHp, then sets the bar directly from the ratio. currentHP divided by
	/// the float maxHp stays fractional, so 40 of 50 gives 80 percent and a scale of 0.8.
	/// </summary>
	public void NextBattleRecover(){
		this.currentHP += 5;
		if(this.currentHP >= (int)this.maxHp){
			this.currentHP = (int)this.maxHp;
		}
		this.text_PlayerHP.text = this.currentHP.ToString();
		float percent = (this.currentHP / this.maxHp) * 100;
		this.currentHpBar.GetComponent<Transform>().localScale = new Vector3(percent*0.01f,1,1);
	}

	/// <summary>
	/// Text fields and bars are reset before LoadPlayerStat, and GameSystem is found by name only
	/// afterwards, so every method that touches currentGameSystem needs Start to have run. HP
	/// starts full, while mana starts at zero with a zero-width bar.
	/// </summary>
	void Start () {
		statTable = CSVReader.Read("HansStat");
		traitTable = CSVReader.Read("HansTrait");
		abilityTable = CSVReader.Read("HansAbility");

		this.isBleed = false;

		this.currentHP = PlayerData.currentMaxHp;
		this.currentAtk = PlayerData.currentAtk;
		this.currentDmg =  PlayerData.currentDmg;
		this.currentDef = PlayerData.currentDef;
		this.currentArm = PlayerData.currentArm;
		this.maxMp = PlayerData.currentMaxMana;
		this.maxHp = currentHP;
		this.text_PlayerHP.text = currentHP.ToString();
		this.currentHpBar.GetComponent<Transform>().localScale = new Vector3(1,1,1);
		this.currentMana = 0;
		this.manaText.text = currentMana.ToString();
		this.currentMpBar.transform.localScale = new Vector3(0,1,1);
		this.maxManaText.text = maxMp.ToString();
		
		this.currentGameUi.LoadPlayerStat ();

		deadCheck = true;		


		this.currentGameSystem = GameObject.Find ("GameSystem").GetComponent<GameSystem> ();
		
		this.targetNumber = 9; 
		// Loaded from a Resources path, and TargetMode makes a copy of it for each living enemy.
		this.targetMarkPrefab = Resources.Load<GameObject> ("Prefabs/TargetAtkMark");
		this.targetModeOn = false;

     }

	/// <summary>
	/// Polls for death on every physics step while deadCheck is set.
	/// </summary>
	void FixedUpdate(){
		if (deadCheck) {
			this.PlayerDead();
		}
	}
}
