using UnityEngine;

public class FakeMover : MonoBehaviour {

    [SerializeField] private Vector3 movementPerSecond = new Vector3(2f, 0f, 0f);

    private float originX = -11f;
    private float hardXLimit = 95f;  // Screw input on this, just make sure we never get too far away and we never really stop.
    private Vector3 originPos = Vector3.zero;

    void Start() {
        originPos = this.transform.position;
        // Only x is reset; y and z keep their starting values.
        originPos.x = originX;
    }

    void Update() {

        this.transform.Translate(movementPerSecond * Time.deltaTime, Space.World);

        // Wraps to x = -11 on reaching 95; at the default 2 units/s each pass takes about 53
        // seconds.
        if(this.transform.position.x >= hardXLimit) {
            this.transform.position = originPos;
        }

    }
}
