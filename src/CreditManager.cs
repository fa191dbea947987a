/*
 * Steps a credits screen through four page objects each time NextPage is called, hiding the shown
 * page and showing the next one, and loads the title scene when called on the last page. Every
 * page change and Start run FadeInBtn, which hides the next button and shows it again two seconds
 * later. Start also sets the global audio volume from the saved sound setting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Pages advance 0 to 1 to 2 to 3, then the title scene.
/// </summary>
public class CreditManager : MonoBehaviour
{
    public int currentCreditPage;

    public GameObject nextBtnObject;

    /// <summary>
    /// NextPage reads indexes 0 to 3, so all four slots must be assigned in the scene.
    /// </summary>
    public GameObject[] creditPage = new GameObject[4];

    public void NextPage()
    {
        if (currentCreditPage == 0)
        {
            // Each page turn hides the button again for two seconds.
            StartCoroutine("FadeInBtn");

            creditPage[0].SetActive(false);
            creditPage[1].SetActive(true);

            currentCreditPage = 1;
        }
        else if (currentCreditPage == 1)
        {
            StartCoroutine("FadeInBtn");

            creditPage[1].SetActive(false);
            creditPage[2].SetActive(true);

            currentCreditPage = 2;
        }
        else if (currentCreditPage == 2)
        {
            StartCoroutine("FadeInBtn");

            creditPage[2].SetActive(false);
            creditPage[3].SetActive(true);

            currentCreditPage = 3;
        }
        else if (currentCreditPage == 3)
        {
            SceneManager.LoadScene("01Title");
        }
    }

    IEnumerator FadeInBtn()
    {
        nextBtnObject.SetActive(false);
        yield return new WaitForSeconds(2.0f);

        nextBtnObject.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
        currentCreditPage = 0;

        nextBtnObject.SetActive(false);

        // A saved value of 0 mutes and 1 restores full volume; a missing key reads as 0 and mutes,
        // and any other value leaves the volume as it was.
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            AudioListener.volume = 0.0f;
        }
        else if (PlayerPrefs.GetInt("sound") == 1)
        {
            AudioListener.volume = 1.0f;
        }

        StartCoroutine("FadeInBtn");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
