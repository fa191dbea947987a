/*
 * Shows a value from 0 to 1 by scaling bar along x. The setter clamps its input, so 1.5 becomes 1,
 * and sets bar's x scale to that fraction of the scale saved in Start.
 */
using UnityEngine;

public class Slider : MonoBehaviour
{
    public Transform bar;
    Vector3 savedScale;

    private float _sliderValue = 1;

    public float sliderValue
    {
        get
        {
            return _sliderValue;
        }

        set
        {
            _sliderValue = Mathf.Clamp(value, 0, 1);

            if (bar)
            {
                bar.transform.localScale = new Vector3(savedScale.x * _sliderValue, savedScale.y, savedScale.z);
            }
        }
    }

    // Use this for initialization
    void Start()
    {

        if (bar)
        {
            savedScale = bar.localScale;
        }
    }


}
