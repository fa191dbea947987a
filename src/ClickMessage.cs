/*
 * Shrinks the object while it is pressed, then restores its size and notifies a target on release.
 */
using UnityEngine;

public class ClickMessage : MonoBehaviour {
    public GameObject target;
    public string message = "OnClick";
    Vector3 tempScale = new Vector3(0, 0, 0);

    public void OnMouseDown()
    {
        // X and y drop to 80% (1,1,1 becomes 0.8,0.8,1), while z comes from the scale saved in
        // Start.
        transform.localScale = new Vector3(transform.localScale.x * 0.8f, transform.localScale.y * 0.8f, tempScale.z);
    }

    public void OnMouseUp()
    {
        Debug.Log(tempScale);
        transform.localScale = tempScale;
        if (target)
            target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
    }

    void Start ()
    {
        tempScale = transform.localScale;
    }
}
