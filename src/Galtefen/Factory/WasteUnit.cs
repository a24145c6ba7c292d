/*
 * Counts down a lifetime using TimeManager's delta time, then reports one unit of waste to Factory
 * and destroys its own GameObject.
 */
using UnityEngine;

namespace Galtefen.Factory {

    public class WasteUnit : MonoBehaviour {

        [SerializeField]
        private float lifetime = 8;

        void Start () {

        }

        void Update () {

            lifetime -= TimeManager.Instance.DeltaTime;

            if (lifetime <= 0) {

                Factory.Instance.RegisterWaste(1);
                Destroy(this.gameObject);
            }
        }
    }
}
