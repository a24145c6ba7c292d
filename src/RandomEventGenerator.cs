/*
 * On each Space press, picks a random point inside the grid's extent around GridOrigin and sends
 * the camera rig there.
 */
using UnityEngine;
using Galtefen.Factory;

public class RandomEventGenerator : MonoBehaviour {

    void Start() {
    }

    void Update() {

        // Random screen position (as if screen pos was clicked)
        if (Input.GetKeyDown(KeyCode.Space)) {

            // Spans half the grid width on each side; GridSize 10 and TileSize 2 give -10 to 10
            // around the origin x.
            float randomGridX = FactoryGrid.GridOrigin.x + Random.Range((-(FactoryGrid.GridSize * FactoryGrid.TileSize) / 2f), ((FactoryGrid.GridSize * FactoryGrid.TileSize) / 2f));
            float randomGridZ = FactoryGrid.GridOrigin.z + Random.Range((-(FactoryGrid.GridSize * FactoryGrid.TileSize) / 2f), ((FactoryGrid.GridSize * FactoryGrid.TileSize) / 2f));

            Vector3 targetLocation = new Vector3(randomGridX, FactoryGrid.GridOrigin.y, randomGridZ);

            Debug.Log("Generating random camera target location (" + targetLocation + ")");
            CameraRig.Instance.SendCameraToLocation(targetLocation);
        }

    }

}
