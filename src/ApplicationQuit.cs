using UnityEngine;

public class ApplicationQuit : MonoBehaviour {
    // Update is called once per frame
    void Update()
    {
        // Android's back button arrives as Escape; GetKey is true while held.
        if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape)) {
            Application.Quit();
        }
    }
}
