using UnityEngine;

/// <summary>
/// Scrolls the material texture offset by speed units per second.
/// </summary>
public class Scroller : MonoBehaviour
{

    public Vector2 speed = new Vector2(0, 0.4f);

    // Update is called once per frame
    void Update()
    {

        // Accessing .material creates a per-renderer material instance, so other renderers do not
        // scroll.
        GetComponent<Renderer>().material.mainTextureOffset += speed * Time.deltaTime;

    }
}
