/*
 * Dims a Light on the same GameObject to zero over life seconds, then can remove it. Start records
 * the starting intensity, and Update subtracts a share of it each frame.
 */
using UnityEngine;

namespace EpicToonFX
{
    public class ETFXLightFade : MonoBehaviour
    {
        private Light li;
        private float initIntensity;

        [Header("Seconds to dim the light")]
        public float life = 0.2f;
        public bool killAfterLife = true;


        // Use this for initialization
        private void Start()
        {
            if (gameObject.GetComponent<Light>())
            {
                li = gameObject.GetComponent<Light>();
                initIntensity = li.intensity;
            }
            else
            {
                print("No light object found on " + gameObject.name);
            }
        }

        // Update is called once per frame
        private void Update()
        {
            if (gameObject.GetComponent<Light>())
            {
                // With life 0.2 and intensity 2 at 60 fps, each frame removes 2 × (0.0167 / 0.2) ≈
                // 0.167, so it takes about 12 frames.
                li.intensity -= initIntensity * (Time.deltaTime / life);

                if (killAfterLife && li.intensity <= 0)
                {
                    // Only the Light component is destroyed; the GameObject stays.
                    Destroy(gameObject.GetComponent<Light>());
                }
            }
        }
    }
}
