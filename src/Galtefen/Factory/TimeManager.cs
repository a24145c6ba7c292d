using UnityEngine;

namespace Galtefen.Factory
{

    /*
     * A class to handle the mutation of time on a global scale.
     */
    public class TimeManager : MonoBehaviour
    {

        /// <summary>
        /// The bracket keys keep currentTimeScale between these bounds, in 0.5 steps.
        /// </summary>
        private float minTimeScale                                  = 0f;
        private float regularTimeScale                              = 1f;
        private float maxTimeScale                                  = 10f;
        private float trueTime;

        // We keep track of some variables to get around using Time.time and Time.deltaTime
        // in case we want to mutate game time (set timescale to 0. sec to actually pause
        // the game, other situations where we want fast-forward/rewind, etc.)
        private float currentTimeScale                              = 1f;
        private float previousTimeScale                             = 1f;

        private float _deltaTime;
        /// <summary>
        /// Scaled game time. Unity's own Time.timeScale is never changed here.
        /// </summary>
        private float _time;

        private FactoryConstants.eTimeScaleType currentTimeScaleType = FactoryConstants.eTimeScaleType.REGULAR_TIME;

        public static TimeManager Instance                          { get { return _instance; } }

        public float DeltaTime                                      { get { return _deltaTime; } }
        public float Time                                           { get { return _time; } }
        private static TimeManager _instance;

        private bool initialized;


        // Awake
        private void Awake()
        {
            if (_instance != null)
            {

                UnityEngine.Debug.LogWarning("TimeManager:: Duplicate instance found. Deleting second one.");
                Destroy(this.gameObject);

            }
            else
            {

                _instance = this;
                initialize();

            }
        }

        private void initialize()
        {
            if (!initialized)
            {

                // Regular speed is set in Awake so DeltaTime is scaled correctly from the first
                // Update.
                UseRegularTime();
                initialized = true;

            }
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

            if (Input.GetKeyDown(KeyCode.LeftBracket))
            {
                // Starting at 1, two presses reach 0 and further presses stay there. This does not
                // change currentTimeScaleType.
                currentTimeScale -= 0.5f;
                if(currentTimeScale < minTimeScale)
                {
                    currentTimeScale = minTimeScale;
                }

                Debug.Log("Slowing Time to " + currentTimeScale + "X");
            }

            if (Input.GetKeyDown(KeyCode.RightBracket))
            {
                // Starting at 1, eighteen presses reach the 10x cap.
                currentTimeScale += 0.5f;
                if (currentTimeScale > maxTimeScale)
                {
                    currentTimeScale = maxTimeScale;
                }

                Debug.Log("Speeding Up Time to " + currentTimeScale + "X");
            }

            trueTime = UnityEngine.Time.deltaTime;
            _deltaTime = UnityEngine.Time.deltaTime * currentTimeScale;
            // Stops advancing at scale 0. Example: a 0.016 s frame at 2.5x adds 0.04.
            _time += UnityEngine.Time.deltaTime * currentTimeScale;

        }


        /// <summary>
        /// Returns the type after the toggle so callers can update their display.
        /// </summary>
        public FactoryConstants.eTimeScaleType TogglePauseTime()
        {

            // The exact float comparison holds because minTimeScale is exactly 0 and the 0.5 steps
            // are exact in binary.
            if(currentTimeScale == minTimeScale)
            {

                // Unpause to last state
                currentTimeScale = previousTimeScale;

                // Any restored scale other than 1, such as 0.5 from the bracket keys, is reported
                // as FAST_TIME.
                if(previousTimeScale == regularTimeScale)
                {
                    currentTimeScaleType = FactoryConstants.eTimeScaleType.REGULAR_TIME;
                }
                else
                {

                    // We can only use fast time or regular time, no other modes exist, so we assume
                    // it's fast time
                    currentTimeScaleType = FactoryConstants.eTimeScaleType.FAST_TIME;

                }

            }
            else
            {

                // Pause
                previousTimeScale = currentTimeScale;
                // The scale is remembered before pausing so an unpause restores it.
                currentTimeScale = minTimeScale;

                currentTimeScaleType = FactoryConstants.eTimeScaleType.PAUSED;

            }

            return currentTimeScaleType;

        }


        public void UseRegularTime()
        {

            currentTimeScale = regularTimeScale;
            currentTimeScaleType = FactoryConstants.eTimeScaleType.REGULAR_TIME;

        }


        public void UseFastTime()
        {

            // Fast time jumps straight to the 10x cap.
            currentTimeScale = maxTimeScale;
            currentTimeScaleType = FactoryConstants.eTimeScaleType.FAST_TIME;

        }

    }
}
