using UnityEngine;

/// <summary>
/// Hides its own object when InactiveGameObject is called, for example from an animation event.
/// </summary>
public class SpGainRemove : MonoBehaviour
{
    public void InactiveGameObject()
    {

        this.gameObject.SetActive(false);

    }


    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {


    }
}
