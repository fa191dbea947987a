/*
 * Every frame, this enables or greys out one skill button from state held by GameSystem and
 * Player. Start finds those objects by name, so objects with those exact names must exist by then.
 * Update works out from this GameObject's own name which equipped skill slot the button is for,
 * and asks the player for that skill's mana cost. The button is turned on at full opacity only
 * when the mana is enough, no enemy attack is under way and skillBtnReady is set. Otherwise, and
 * always while movement is blocked, it sits at 0.2 alpha and disabled.
 */
using UnityEngine;

public class SkillBtn : MonoBehaviour
{
    GameSystem currentGameSystem;
    Player currentPlayer;

    // Use this for initialization
    void Start()
    {

        currentGameSystem = GameObject.Find("GameSystem").GetComponent<GameSystem>();
        currentPlayer = GameObject.Find("Player").GetComponent<Player>();

        // Starts dimmed so the button looks unavailable until the first Update decides.
        gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0.2f);

    }

    // Update is called once per frame
    void Update()
    {

        if (currentGameSystem.isBlockMove == false)
        {
            // Button_Skill1, 2 and 3 map to PlayerData.currentSkill indices 0, 1 and 2. A button
            // with any other name is left unchanged while moves are allowed.
            if (gameObject.name == "Button_Skill1")
            {
                int skillMana1 = currentPlayer.skillManaCheck(PlayerData.currentSkill[0]);

                // Mana equal to the cost is enough: with a cost of 3, currentMana 3 enables the
                // button and 2 disables it.
                if ((currentPlayer.currentMana >= skillMana1) && currentGameSystem.isEnemyAttack == false && currentGameSystem.skillBtnReady == true)
                {
                    gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 1f);
                    gameObject.GetComponent<UnityEngine.UI.Button>().enabled = true;
                }
                else
                {
                    gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0.2f);
                    gameObject.GetComponent<UnityEngine.UI.Button>().enabled = false;
                }
            }

            if (gameObject.name == "Button_Skill2")
            {
                int skillMana2 = currentPlayer.skillManaCheck(PlayerData.currentSkill[1]);

                if ((currentPlayer.currentMana >= skillMana2) && currentGameSystem.isEnemyAttack == false && currentGameSystem.skillBtnReady == true)
                {
                    gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 1f);
                    gameObject.GetComponent<UnityEngine.UI.Button>().enabled = true;
                }
                else
                {
                    gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0.2f);
                    gameObject.GetComponent<UnityEngine.UI.Button>().enabled = false;
                }
            }

            if (gameObject.name == "Button_Skill3")
            {
                int skillMana3 = currentPlayer.skillManaCheck(PlayerData.currentSkill[2]);

                if ((currentPlayer.currentMana >= skillMana3) && currentGameSystem.isEnemyAttack == false && currentGameSystem.skillBtnReady == true)
                {
                    gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 1f);
                    gameObject.GetComponent<UnityEngine.UI.Button>().enabled = true;
                }
                else
                {
                    gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0.2f);
                    gameObject.GetComponent<UnityEngine.UI.Button>().enabled = false;
                }
            }
        }

        else
        {
            gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0.2f);
            gameObject.GetComponent<UnityEngine.UI.Button>().enabled = false;
        }

    }
}
