using UnityEngine;

/// <summary>
/// Holds the renderers of a body part's sliced halves: the top in slot 0, the bottom in slot 1.
/// They are shown when the body part it sits on is cut.
/// </summary>
public class SlicedPart : MonoBehaviour
{
	[SerializeField]
	private Renderer[] _renderers = new Renderer[2];

	void Start()
	{
		GetComponent<GoreSliceable>().OnSliced += HandleOnSliced;
	}

	public void SetRenderer(Renderer renderer, int slot)
	{
		_renderers[slot] = renderer;
	}

	private void HandleOnSliced(GoreSliceable target)
	{
		for (int i = 0; i < _renderers.Length; i++)
		{
			_renderers[i].enabled = true;
		}
	}
}
