using UnityEngine;

public class CreditsMonster : MonoBehaviour {

    [SerializeField] private AudioSource mySpeaker;

    /// <summary>
    /// Applied in the object's own axes, since Translate defaults to Space.Self.
    /// </summary>
    private Vector3 movementSpeed = new Vector3(-1.5f, 0f, 0f);

    private Vector3 homePosition = Vector3.zero;

    private float minX = 38f; // Arbitrary, outside camera view
    private bool moveNow = false;
    private bool atHome = true;

    void Start() {
        // Remembered so every run restarts from where the scene placed it.
        homePosition = transform.position;
    }

    void Update() {

        if(moveNow) {

            // Have me now move 
            transform.Translate(movementSpeed * Time.deltaTime);

            // If I've reached minimum X psoition, pice up and return home
            if(transform.position.x < minX) {
                // Snapping home and setting atHome again is what lets RollCredits start another
                // run.
                transform.position = homePosition;
                moveNow = false;
                atHome = true;

                mySpeaker.Stop();
            }

        }

    }

    /// <summary>
    /// Sets me to move along and then stop at min X position
    /// </summary>
    public void RollCredits() {
        // Ignored while a run is under way, so repeated presses neither restart the audio nor
        // stack movement.
        if(atHome) {
            mySpeaker.Play();
            moveNow = true;
            atHome = false;
        }
    }

}
