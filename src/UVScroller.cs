using UnityEngine;

public class UVScroller : MonoBehaviour {

    [SerializeField] Vector2 scrollAmountPerSecond = new Vector2(0f, 0.1f);

    // TESTING
    private MeshRenderer myRenderer;
    private float offset;

    void Start() {

        // TESTING
        myRenderer = this.gameObject.GetComponent<MeshRenderer>();
    }

    void Update() {

        // TESTING
        offset += 0.01f * Time.deltaTime;
        // Reading .material gives this renderer its own material instance, so other objects
        // sharing the material don't scroll.
        myRenderer.material.mainTextureOffset += (scrollAmountPerSecond * Time.deltaTime);
    }

    void OnDestroy() {

        // That instance is not freed along with the object, so it is destroyed here.
        if (myRenderer) {
            Destroy(myRenderer.material);
        }
    }
}
