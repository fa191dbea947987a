/*
 * Shows a dialogue loaded from the DialogueText table one row at a time, putting the speaker's
 * portrait and name in the first or second slot. Start reads the table, prepares row 0 and hides
 * the panel. OpenDialoguePanel reveals the panel, and each NextDialogue call moves to the next
 * row. After row 4 the next call closes the panel. RefreshText reads the Sp1Text, Position and
 * Speaker columns of the current row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogueManager : MonoBehaviour {
    public GameObject dialoguePanel;

    /// <summary>
    /// RefreshText indexes this by currentDialogueNum, which runs from 0 to 4, so the table needs
    /// at least five rows.
    /// </summary>
    List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();

    public int currentDialogueNum;

    public string[] currentDialogue = new string[5];
    public string[] currentSpeaker1 = new string[5];
    public string[] currentSpeaker2 = new string[5];

    public Text currentDialogueText;
    public Text currentSp1Text;
    public Text currentSp2Text;

    public Image sp1Image;
    public Image sp2Image;

    public Sprite hansFace;
    public Sprite lisFace;


    public void OpenDialoguePanel()
    {
        dialoguePanel.SetActive(true);
    }

    public void CloseDialoguePanel()
    {
        dialoguePanel.SetActive(false);
    }

    public void NextDialogue()
    {
        // The counter is not reset when the panel closes, so further calls at 4 keep closing it.
        if (currentDialogueNum < 4)
        {
            currentDialogueNum++;
            RefreshText();
        }
        else if (currentDialogueNum == 4)
        {
            CloseDialoguePanel();
        }
    }


    public void RefreshText()
    {
        currentDialogueText.text = (string)data[currentDialogueNum]["Sp1Text"];

        // Position 1 uses the first slot and 2 the second, and the other portrait is hidden. A
        // speaker other than Hans or Ris keeps the slot's previous sprite and name. Any other
        // Position value changes only the dialogue text.
        if ((int)data[currentDialogueNum]["Position"] == 1)
        {
            sp1Image.enabled = true;
            sp2Image.enabled = false;

            if ((string)data[currentDialogueNum]["Speaker"] == "Hans")
            {
                sp1Image.sprite = hansFace;
                currentSp1Text.text = (string)data[currentDialogueNum]["Speaker"];
            }
            else if ((string)data[currentDialogueNum]["Speaker"] == "Ris")
            {
                sp1Image.sprite = lisFace;
                currentSp1Text.text = (string)data[currentDialogueNum]["Speaker"];
            }
        }
        else if ((int)data[currentDialogueNum]["Position"] == 2)
        {
            sp1Image.enabled = false;
            sp2Image.enabled = true;

            if ((string)data[currentDialogueNum]["Speaker"] == "Hans")
            {
                sp2Image.sprite = hansFace;
                currentSp2Text.text = (string)data[currentDialogueNum]["Speaker"];
            }
            else if ((string)data[currentDialogueNum]["Speaker"] == "Ris")
            {
                sp2Image.sprite = lisFace;
                currentSp2Text.text = (string)data[currentDialogueNum]["Speaker"];
            }
        }
    }

	// Use this for initialization
	void Start ()
    {

        data = CSVReader.Read("DialogueText");
        sp1Image.enabled = false;
        sp2Image.enabled = false;

        for (int i = 0; i < 5; i++)
        {
            currentDialogue[i] = i.ToString();
            currentSpeaker1[i] = "Hans";
            currentSpeaker2[i] = "Lis";
        }

        currentDialogueNum = 0;
        // Row 0 is filled in before the panel is hidden, so it is ready when OpenDialoguePanel
        // shows the panel.
        RefreshText();
        dialoguePanel.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
