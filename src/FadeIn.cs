using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// LoadStage and OverFadeIn are meant to be called from outside, for example by animation events.
/// OverFadeIn hides the overlay once the fade ends.
/// </summary>
public class FadeIn : MonoBehaviour {
    public void LoadStage()
    {
        SceneManager.LoadScene("GameHans");
    }

    public void OverFadeIn()
    {
        gameObject.SetActive(false);
    }


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
