using UnityEngine;

/// <summary>
/// Component with no behavior; it does nothing when attached.
/// </summary>
public class SoundManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {


    }
}
