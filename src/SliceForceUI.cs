/*
 * Draws an on-screen panel with text fields for slice force, drag and launch force. On every GUI
 * pass it writes each field that parses as a number into the shared static settings. Text that
 * fails to parse stays on screen but is not applied.
 */
using UnityEngine;

public class SliceForceUI : MonoBehaviour
{
    public Texture image;

    // slice

    string _force = SpawnZombie.SliceForce.ToString();

    /// <summary>
    /// Each field's text starts from the static value when the component is created.
    /// </summary>
    string Drag = SpawnableRagdoll.Drag.ToString();

    string ForceFactor = SpawnableRagdoll.ForceFactor.ToString();

    float x = 10;

    void Start()
    {
        
    }
    
    void Update()
    {
        
    }

    void OnGUI()
    {
        GUI.DrawTexture(new Rect(0, 0, 350, 200), image, ScaleMode.StretchToFill, false);
        GUI.Label(new Rect(x, 10, 80, 20), "Slice force");
        _force = GUI.TextField(new Rect(x + 80, 10, 200, 50), _force);

        GUI.Label(new Rect(x, 60, 80, 20), "Drag");
        Drag = GUI.TextField(new Rect(x + 80, 60, 200, 50), Drag);

        GUI.Label(new Rect(x, 110, 80, 20), "Launch force");
        ForceFactor = GUI.TextField(new Rect(x + 80, 110, 200, 50), ForceFactor);

        float value;
        // float.TryParse here uses the current culture, so the accepted decimal separator depends
        // on the system locale.
        if (float.TryParse(_force, out value))
        {
            SpawnZombie.SliceForce = value;
        }
        if (float.TryParse(Drag, out value))
        {
            SpawnableRagdoll.Drag = value;
        }
        if (float.TryParse(ForceFactor, out value))
        {
            SpawnableRagdoll.ForceFactor = value;
        }
    }
}
