using UnityEngine;

/// <summary>
/// Closes the board when clicked; OnMouseDown needs a collider on this object.
/// </summary>
public class StatusInfoBoard : MonoBehaviour
{
    void OnMouseDown()
    {
        Debug.Log("pressed");
        gameObject.SetActive(false);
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
