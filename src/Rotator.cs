/*
 * Turns the object toward a new random rotation every second. DoRandRotate picks the target and
 * resets counter, and Update eases toward it with a blend factor that grows each frame.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{

    float counter = 0;
    Quaternion rot;
    Quaternion nextRot;

    void DoRandRotate()
    {
        nextRot = Random.rotation;
        rot = transform.rotation;
        counter = 0;
    }


    // Use this for initialization
    void Start()
    {

        InvokeRepeating("DoRandRotate", 0, 1f);

    }

    // Update is called once per frame
    void Update()
    {
        transform.rotation = Quaternion.Lerp(transform.rotation, nextRot, counter * Time.deltaTime);
        counter++;
    }
}
