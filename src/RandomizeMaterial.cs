/*
 * At start, picks one random material index and applies that material to every renderer in each
 * configured set, so all sets switch to the same variant.
 */
using UnityEngine;

public class RandomizeMaterial : MonoBehaviour
{
    [System.Serializable]
    private class MaterialSet
    {
        [SerializeField]
        private Material[] _materials;

        [SerializeField]
        private Renderer[] _renderers;

        public void SetMaterial(int materialIndex)
        {
            int i = 0;
            int max = _renderers.Length;
            Material m = _materials[materialIndex];
            for (; i < max; i++)
            {
                _renderers[i].sharedMaterial = m;
            }
        }
    }

    [SerializeField]
    private MaterialSet[] _sets;

    void Start()
    {
        int i;
        int max = _sets.Length;

        if (max > 0)
        {
            // The integer upper bound is exclusive, so the index is 0, 1 or 2, and each set needs
            // at least three materials.
            int materialIndex = Random.Range(0, 3);
            for (i = 0; i < max; i++)
            {
                _sets[i].SetMaterial(materialIndex);
            }            
        }
    }

    void Update()
    {
        
    }
}
