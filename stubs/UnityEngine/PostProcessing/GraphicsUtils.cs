// Stand-in for the post-processing package's UnityEngine.PostProcessing.GraphicsUtils (only what MaterialFactory calls).
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        /// <summary>
        /// Destroys the object, if there is one.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Object.Destroy(obj);
            }
        }
    }
}
