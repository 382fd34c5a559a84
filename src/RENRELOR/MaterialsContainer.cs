/*
 * Renderer.material returns a material instance for that renderer, and Materials caches one per
 * renderer on first read, while OnDestroy destroys those instances along with the object. The
 * renderer list comes from the inspector or, when empty, from a filtered scan of all children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    /// <summary>
    /// This class is in charge of keeping track of all materials used in the model, and allow the rest of the system to access them to apply skins, paints, etc.
    /// </summary>
    public class MaterialsContainer : MonoBehaviour
    {
        public Dictionary<Renderer, Material> Materials
        {
            get
            {
                if (materials == null)
                {
                    // Built once, so renderers found later by a forced InitRenderers are not
                    // added.
                    InitRenderers();
                    materials = new Dictionary<Renderer, Material>(renderers.Count);
                    allMaterials = new List<Material>();

                    for (int ndx = 0; ndx < renderers.Count; ndx++)
                    {
                        Material material = renderers[ndx].material;
                        materials[renderers[ndx]] = material;
                        allMaterials.Add(material);
                    }
                }
                return materials;
            }
        }

        [SerializeField]
        private List<Renderer> renderers = null;

        [SerializeField]
        private string ignoreTag = "IgnoreMaterials";

        private Dictionary<Renderer, Material> materials;
        private List<Material> allMaterials;

        public List<Renderer> Renderers
        {
            get
            {
                InitRenderers();
                return renderers;
            }
        }

        public void InitRenderers(bool force = false)
        {
            // force rescans even when the list is already filled.
            if (!force &&  renderers != null && renderers.Count > 0)
            {
                return;
            }
            renderers = new List<Renderer>(GetComponentsInChildren<Renderer>(true));
            // Drops renderers whose name contains the text hadow, that carry the ignoreTag tag, or
            // that have a StickerKit or ParticleSystem component.
            renderers.RemoveAll(x => x.name.Contains("hadow") || x.CompareTag(ignoreTag) || x.GetComponent<StickerKit>() != null || x.GetComponent<ParticleSystem>() != null);
        }

        void OnDestroy()
        {
            // Only instances created through Materials are destroyed, and null entries are
            // skipped.
            if (allMaterials != null)
            {
                for (int i = 0; i < allMaterials.Count; i++)
                {
                    if (allMaterials[i] != null)
                    {
                        Destroy(allMaterials[i]);
                    }
                }
            }
        }
    }
}
