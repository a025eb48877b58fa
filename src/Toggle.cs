/*
 * Switches between two sets of renderers: SetOn(true) hides every _off renderer and shows every
 * _on one, and SetOn(false) does the reverse.
 */
using UnityEngine;

public class Toggle : MonoBehaviour
{
	[SerializeField] private Renderer[]		_on;
	[SerializeField] private Renderer[]		_off;

	public void SetOn(bool on)
	{
		int		i = 0;

		if (on)
		{
			for (i = 0; i < _off.Length; i++)
			{
				_off[i].enabled = false;
			}
			for (i = 0; i < _on.Length; i++)
			{
				_on[i].enabled = true;
			}
		}
		else
		{
			for (i = 0; i < _on.Length; i++)
			{
				_on[i].enabled = false;
			}
			for (i = 0; i < _off.Length; i++)
			{
				_off[i].enabled = true;
			}
		}
	}
}
