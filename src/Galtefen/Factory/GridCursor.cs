using UnityEngine;

namespace Galtefen.Factory
{
    /// <summary>
    /// The tile marker that MouseTools moves under the mouse. Its material tells whether the tile
    /// is free to build on.
    /// </summary>
    public class GridCursor : MonoBehaviour
    {
        [SerializeField, Tooltip("Shown over a tile that is free to build on")]
        private Material buildableMaterial;
        [SerializeField, Tooltip("Shown over a tile that cannot be built on")]
        private Material unbuildableMaterial;

        private MeshRenderer myRenderer;

        private void Awake()
        {
            myRenderer = GetComponentInChildren<MeshRenderer>();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Highlight()
        {
            myRenderer.sharedMaterial = buildableMaterial;
        }

        public void Unhighlight()
        {
            myRenderer.sharedMaterial = unbuildableMaterial;
        }
    }
}
