/*
 * Attaches an empty component; Start and Update both do nothing.
 */
using UnityEngine;
using Galtefen.Factory;

public class ShopFloor : MonoBehaviour {

    void Start() {
    }

    void Update() {

    }
}
