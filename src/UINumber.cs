/*
 * Displays an integer with one sprite per character, using MaxDigits child sprite objects built at
 * start. SetNumber only stores the value and raises a flag, and the next Update in the ready state
 * redraws. Several calls in one frame therefore cost one layout, and repeating the current value
 * does nothing. Until Start has built the children the state stays LIMBO, so changes wait; Start
 * also raises the flag, so the first Update draws the initial value. Sprites are laid out left to
 * right by their own widths and can then be shifted to center.
 */
using UnityEngine;

public class UINumber : MonoBehaviour
{
    public enum ALIGNMENT
    {
        CENTER,
        LEFT
    }

    private enum STATE
    {
        LIMBO,
        READY
    }

    /// <summary>
    /// Index i holds the sprite for digit i.
    /// </summary>
    public Sprite[] Numbers = new Sprite[10];

    public Sprite Prefix;

    public int MaxDigits = 1;

    public Vector3 Scale = Vector3.one;

    [SerializeField]
    private ALIGNMENT _alignment = ALIGNMENT.CENTER;

    private GameObject[] _digits;

    private SpriteRenderer[] _sprites;

    [SerializeField]
    private int _value = 0;

    private STATE _state = STATE.LIMBO;

    private bool _set = false;

    void Start()
    {
        _digits = new GameObject[MaxDigits];
        _sprites = new SpriteRenderer[MaxDigits];

        for (int i = 0; i < MaxDigits; i++)
        {
            _digits[i] = new GameObject(i.ToString());
            _digits[i].layer = gameObject.layer;
            _sprites[i] = _digits[i].AddComponent<SpriteRenderer>();
            _digits[i].transform.position = transform.position;
            _digits[i].transform.rotation = transform.rotation;
            _digits[i].transform.localScale = Scale;
            _digits[i].transform.parent = gameObject.transform;
        }

        _state = STATE.READY;
        _set = true;
    }

    void Update()
    {
        switch (_state)
        {
            case STATE.LIMBO:
                break;

            case STATE.READY:

                if (_set)
                {
                    _set = false;
                    Set();
                }
                break;
        }
    }

    public void SetNumber(int number)
    {
        if (_value != number)
        {
            _value = number;
            _set = true;
        }
    }

    private void Set()
    {
        string text = _value.ToString();

        float dX = 0;
        float digitWidth = 0; // only for center...
        for (int i = 0, j = 0; i < MaxDigits; i++)
        {
            // Slots past the end of the text get no sprite, which clears digits left over from a
            // longer number.
            if (j < text.Length)
            {
                // The prefix uses slot 0 without consuming a character, so it counts toward
                // MaxDigits. With a prefix and MaxDigits 3, the value 42 shows prefix, 4, 2, but
                // 123 shows only prefix, 1, 2.
                if (Prefix != null && i == 0)
                {
                    _sprites[i].sprite = Prefix;
                }
                else
                {
                    _sprites[i].sprite = Numbers[text[j] - '0'];
                    j++;
                }

                // Each slot is reset to the parent origin and then moved by the summed widths of
                // the earlier slots, scaled by Scale.x.
                _digits[i].transform.localPosition = Vector3.zero;
                _digits[i].transform.Translate(dX * Scale.x, 0, 0);
                digitWidth = _sprites[i].sprite.bounds.size.x;
                dX += digitWidth;
            }
            else
            {
                _sprites[i].sprite = null;
            }            
        }

        if (_alignment == ALIGNMENT.CENTER)
        {
            for (int i = 0; i < MaxDigits; i++)
            {
                // Shifts every slot left by half of the total width minus the last sprite's width.
                // Example: three sprites 1 unit wide give dX 3 and a shift of 1 × Scale.x, so
                // positions 0, 1, 2 become -1, 0, 1.
                _digits[i].transform.Translate(-((dX - digitWidth) / 2 * Scale.x), 0, 0);
            }
        }
    }
}
