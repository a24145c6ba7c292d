/*
 * Rises at 1.5 units per game-time second while shrinking toward zero, destroying itself once its
 * squared scale drops below 0.05.
 */
using UnityEngine;
using Galtefen.Factory;

public class OutputEffect : MonoBehaviour {

    private Vector3 endScale = Vector3.zero;
    private float scaleFalloff = 0.05f;

    void Update() {

        this.transform.Translate(new Vector3(0f, 1.5f * TimeManager.Instance.DeltaTime, 0f), Space.World);
        this.transform.localScale = Vector3.Lerp(this.transform.localScale, endScale, 0.1f);

        if(this.transform.localScale.sqrMagnitude < scaleFalloff) { Destroy(this.gameObject); }

    }

}
