using UnityEngine;

/// <summary>
/// Hides its own object when TurnOffObject is called, for example from an animation event.
/// </summary>
public class PlayerDefenseText : MonoBehaviour
{
    public void TurnOffObject()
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
