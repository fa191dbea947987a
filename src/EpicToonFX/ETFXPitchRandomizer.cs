/*
 * Once at start, scales the AudioSource pitch by a random factor, e.g. 0.9–1.1 for 10.
 */
using UnityEngine;

namespace EpicToonFX
{
    public class ETFXPitchRandomizer : MonoBehaviour
    {
        public float randomPercent = 10;


        // Use this for initialization
        private void Start()
        {
            transform.GetComponent<AudioSource>().pitch *= 1 + Random.Range(-randomPercent / 100, randomPercent / 100);
        }
    }
}
