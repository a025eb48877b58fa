/*
 * Recolors a zombie by replacing materials. One random index is chosen, and for each set every
 * renderer under this object that still uses the set's first material gets the set's material at
 * that index. The first set's original and chosen materials are then passed to the doll.
 */
using UnityEngine;

public class RandomizeZombieMaterial : MonoBehaviour
{
    [System.Serializable]
    private class MaterialSet
    {
        [SerializeField]
        public Material[] _materials;

        public void SetMaterial(int materialIndex, Renderer[] renderers)
        {
            int i = 0;
            int max = renderers.Length;
            Material originalMaterial = _materials[0];
            Material newMaterial = _materials[materialIndex];
            for (; i < max; i++)
            {
                // Matching on the first material leaves renderers with any other material
                // untouched.
                if (renderers[i].sharedMaterial == originalMaterial)
                {
                    renderers[i].sharedMaterial = newMaterial;
                }
            }
        }
    }

    [SerializeField]
    private MaterialSet[] _sets;

    [SerializeField]
    private DismemberDoll _doll;

    void Start()
    {
        int i;
        int max = _sets.Length;

        if (max > 0)
        {
            // The index is 0 to 3, and index 0 changes nothing because it maps back to the
            // original material. Each set needs four materials.
            int materialIndex = Random.Range(0, 4);

            // Inactive children are included, so hidden parts are recolored too.
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);

            for (i = 0; i < max; i++)
            {
                _sets[i].SetMaterial(materialIndex, renderers);
            }

            if (_doll != null)
            {
                _doll.OriginalMaterial = _sets[0]._materials[0];
                _doll.NewMaterial = _sets[0]._materials[materialIndex];
            }
        }
    }

    void Update()
    {

    }
}
