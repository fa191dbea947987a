using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Any pointer press on the panel moves the dialogue on by one row.
/// </summary>
public class DialoguePanel : MonoBehaviour, IPointerDownHandler
{
    public DialogueManager currentDialManager;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        currentDialManager.NextDialogue();
    }
}
