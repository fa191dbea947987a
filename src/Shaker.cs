/*
 * On Start, HOTween runs two endless linear yoyo tweens, each leg lasting time seconds. One moves
 * the position 0.005 units down and back. The other swings the rotation between its start and 1
 * degree about z.
 */
using UnityEngine;
using Holoville.HOTween;

public class Shaker : MonoBehaviour
{

    public float time = 1.0f;

    // Use this for initialization
    void Start()
    {

        Vector3 targetPosition = transform.position - Vector3.up * 0.005f;
        TweenParms parms = new TweenParms().Prop("position", targetPosition).Ease(EaseType.Linear).Loops(-1, LoopType.Yoyo);
        HOTween.To(transform, time, parms);

        Quaternion targetRotation = Quaternion.Euler(0f, 0f, 1f);
        parms = new TweenParms().Prop("rotation", targetRotation).Ease(EaseType.Linear).Loops(-1, LoopType.Yoyo);
        HOTween.To(transform, time, parms);
    }
}
