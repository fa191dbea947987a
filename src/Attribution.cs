/*
 * Tracks a stack count drawn on two Image slots: ResetCurrentStack sets the count to zero and dims
 * both slots, StackUp raises it and lights the slot for the new count, and RefreshStackBar
 * repaints both slots from the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Attribution : MonoBehaviour {
    public int maxStack;
    public int currentStack;
    /// <summary>
    /// Needs two assigned Images, since slots 0 and 1 are indexed directly.
    /// </summary>
    public Image[] stack = new Image[2];

    public void ResetCurrentStack()
    {
        currentStack = 0;
        stack[0].color = new Color(0, 0, 0, 0.5f);
        stack[1].color = new Color(0, 0, 0, 0.5f);
    }

    public void StackUp()
    {
        // Counts above 2 change no colour; RefreshStackBar likewise ignores 0 and above 2.
        currentStack++;
        if (currentStack == 1)
        {
            stack[0].color = new Color(1, 1, 1, 1);
        }
        else if (currentStack == 2)
        {
            stack[1].color = new Color(1, 1.1f, 1, 1);
        }
    }
    
    public void RefreshStackBar()
    {
        if (currentStack == 1)
        {
            stack[0].color = new Color(1, 1, 1, 1);
            stack[1].color = new Color(0, 0, 0, 0);
        }
        else if (currentStack == 2)
        {
            stack[0].color = new Color(1, 1, 1, 1);
            stack[1].color = new Color(1, 1, 1, 1);
        }
    }

    void Start () {
        maxStack = 2;
        currentStack = 0;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
