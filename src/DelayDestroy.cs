/*
 * Destroys its own game object delayTime seconds after it starts.
 */
using UnityEngine;

public class DelayDestroy : MonoBehaviour
{
    public float delayTime = 2.0f;

    void Start()
    {

        Destroy(gameObject, delayTime);
    }
}
