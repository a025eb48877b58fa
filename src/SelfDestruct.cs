/*
 * Destroys its game object LifespanInSeconds after its first Update, timed on the unscaled clock
 * when IgnoreTimeScale is set and otherwise on the level clock, which slows with Time.timeScale.
 */
using UnityEngine;

public class SelfDestruct : MonoBehaviour
{
	public float LifespanInSeconds = 1.0f;
	public bool IgnoreTimeScale;
	private float _timeToDie;


	private enum STATE { LIMBO, ALIVE, DEAD };
	private STATE _state;
	
	void Update ()
	{
		switch (_state)
		{
		case STATE.LIMBO:
			if (IgnoreTimeScale)
			{
				_timeToDie = Time.unscaledTime + LifespanInSeconds;
			}
			else
			{
				_timeToDie = Time.timeSinceLevelLoad + LifespanInSeconds;
			}
			_state = STATE.ALIVE;
			break;
			
		case STATE.ALIVE:
			if (IgnoreTimeScale)
			{
				if (Time.unscaledTime >= _timeToDie)
				{
					_state = STATE.DEAD;
					Destroy(gameObject);
				}
			}
			else if (Time.timeSinceLevelLoad >= _timeToDie)
			{
				_state = STATE.DEAD;
				Destroy(gameObject);
			}
			break;
			
		// Once DEAD, nothing more happens, so Destroy is requested only once.
		case STATE.DEAD: break;
		}
	}
}
