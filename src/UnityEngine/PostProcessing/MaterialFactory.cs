/*
 * Caches one material per shader name, so repeated requests share a material instead of creating
 * new ones. Get creates and stores a material on the first request for a name and returns the
 * stored one afterwards. Dispose destroys every cached material and empties the cache, so later
 * Get calls create fresh materials.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                // A missing shader throws and caches nothing, so a later call retries the lookup.
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // The material name keeps only the text after the last slash, so a shader
                // "Hidden/Blur" gives "PostFX - Blur".
                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach (var kvp in m_Materials)
                GraphicsUtils.Destroy(kvp.Value);

            m_Materials.Clear();
        }
    }
}
