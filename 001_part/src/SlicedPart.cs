using UnityEngine;

/// <summary>
/// Holds the renderers of a body part's sliced halves: the top in slot 0, the bottom in slot 1.
/// </summary>
public class SlicedPart : MonoBehaviour
{
	[SerializeField]
	private Renderer[] _renderers = new Renderer[2];

	public void SetRenderer(Renderer renderer, int slot)
	{
		_renderers[slot] = renderer;
	}
}
