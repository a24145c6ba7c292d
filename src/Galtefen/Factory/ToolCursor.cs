/*
 * Stores one cursor's texture, hotspot and mode as a ScriptableObject asset. MouseTools reads
 * these three values for the active tool and passes them to Cursor.SetCursor.
 */
using UnityEngine;

namespace Galtefen.Factory
{

    /*
     * A scriptable object used to define cursor textures for different context-sensitive mouse functions (build mode, select, ui, etc.)
     */
    [System.Serializable, CreateAssetMenu(menuName = "Example Studio/Tool Cursor")]
	public class ToolCursor : ScriptableObject
	{

        [SerializeField]
        [Tooltip("The Texture for the cursor.")]
        private Texture2D cursorTexture;

        /// <summary>
        /// The hotspot is the pixel offset within the texture that acts as the click point, and
        /// (0,0) is the top-left corner.
        /// </summary>
        [SerializeField]
        [Tooltip("The hotspot location. Stick to top left (0,0) unless doing something really fancy.")]
        private Vector2 cursorHotspot = new Vector2(0f, 0f);

        [SerializeField]
        [Tooltip("The mode this cursor uses. Probably should just stick to Auto.")]
        private CursorMode mode;


        public Texture2D CursorTexture                          { get { return cursorTexture; } }
        public Vector2 CursorHotspot                            { get { return cursorHotspot; } }

        public CursorMode Mode                                  { get { return mode; } }

    }
}
