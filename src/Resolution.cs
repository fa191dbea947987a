using UnityEngine;

/// <summary>
/// Forces a 480x800 windowed resolution once, then removes only this component.
/// </summary>
public class Resolution : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

        Screen.SetResolution(480, 800, false);
        Destroy(this);

    }
}
