using UnityEngine;

public class BattleLogCheck : MonoBehaviour {

    // Use this for initialization
    public BattleLogCheck()
    {

    }

    public void ResetBattleLog()
    {
        // Deactivating the object hides the log and stops its own Update.
        gameObject.SetActive(false);
    }

    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
