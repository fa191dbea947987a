using UnityEngine;

/// <summary>
/// Moves the object with a constant Rigidbody velocity and sends it back to its origin once it
/// scrolls far enough.
/// </summary>
public class SpriteScroller : MonoBehaviour
{
    public Vector3 speed = new Vector3(-0.1f, 0, 0);

    // Use this for initialization
    void Start()
    {

        // Requires a Rigidbody component; speed is only read here, so later edits have no effect.
        GetComponent<Rigidbody>().velocity = speed;

    }

    // Update is called once per frame
    void Update()
    {

        // At -0.1 per second this takes 40000 seconds to reach -4000.
        if (transform.localPosition.x < -4000)
        {
            transform.localPosition = Vector3.zero;
        }

    }
}
