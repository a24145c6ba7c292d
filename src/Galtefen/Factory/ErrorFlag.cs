/*
 * Pulses this object's scale and shows or hides a child named FlagMesh, whose material
 * FactoryResourcePool picks from a machine response code. Awake records the base scale and finds
 * that child, so it must run before ShowFlag or HideFlag.
 */
using UnityEngine;

namespace Galtefen.Factory {

	public class ErrorFlag : MonoBehaviour {

		private float scaleChangeFactor = 2.0f;
		private float scaleIncreaseFactor = 1.0f;

		private Vector3 minScale = Vector3.zero; 

		private FactoryConstants.eMachineResponseCode currentCode;
		private MeshRenderer flagMesh = null;


		private void Awake() {

			minScale = transform.localScale;
			
			// Grab the flag mesh child node
			flagMesh = transform.Find("FlagMesh").GetComponent<MeshRenderer>();
			if (!flagMesh) {
				Debug.LogError("ErrorFlag:: Cannot find child flag mesh!");
			}
		}


		private void Update() {

			// Scale is base times one plus PingPong(time*2, 1), swinging between 1x and 2x; at
			// time 0.25 that is 1.5x.
			transform.localScale = minScale + (minScale * Mathf.PingPong(Time.time * scaleChangeFactor, scaleIncreaseFactor));

		}


		public void ShowFlag(FactoryConstants.eMachineResponseCode code) {

			currentCode = code;
			flagMesh.material = FactoryResourcePool.Instance.GetErrorFlagMaterial(currentCode);

			flagMesh.gameObject.SetActive(true);

		}


		public void HideFlag() {
			flagMesh.gameObject.SetActive(false);
		}

	}

}
