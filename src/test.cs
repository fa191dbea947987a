using UnityEngine;
using System.Collections.Generic;

public class test : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Rows come back as dictionaries keyed by column header, so the Speaker, Position and
		// Sp1Text headers must exist in the CSV.
		List<Dictionary<string, object>> DialogueText = CSVReader.Read("DialogueText");

			for(int i = 0; i < DialogueText.Count; i++) {

				Debug.Log("index" + i.ToString() + " : " + DialogueText[i]["Speaker"] + " " + DialogueText[i]["Position"] + " " + DialogueText[i]["Sp1Text"]);

			}

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
