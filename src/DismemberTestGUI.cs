/*
 * Debug on-screen panel for trying out dolls: it shows counts, reloads the scene, spawns doll
 * copies along X, and on Pop advances through dolls and limbs one part at a time. Each Pop press
 * first pops from the current doll, moving on to later dolls while they return nothing. It then
 * pops once from the limbs collected so far, adding any new limb to the list so it can be split
 * later.
 */
using UnityEngine;
using System.Collections.Generic;


public class DismemberTestGUI : MonoBehaviour {

    
    [SerializeField] DismemberDoll _doll;
    [SerializeField] DismemberDoll _dollPrefab;
    GUIStyle _style;
    int _limbIndex;
    int _dollIndex;
    /// <summary>
    /// Next spawn X; steps by 2.5 from -5 and wraps after 5, giving the positions -5, -2.5, 0, 2.5
    /// and 5.
    /// </summary>
    float popX = -5.0f;

    [SerializeField] List<DismemberLimb> _limbList = new List<DismemberLimb>();
    List<DismemberDoll> _dollList = new List<DismemberDoll>();

    void Start () {
        _style = new GUIStyle("button");
        _dollList.Add(_doll);
	}
	
	void Update () {
	}

    void OnGUI()
    {
        GUILayout.BeginArea (new Rect (200,0,200,100), _style);
        GUI.color = Color.black;
        GUI.Label (new Rect (0, 0, 80, 20), "Dolls:" + _dollList.Count);
        // Limb total shown against 19 per doll, the size of each doll's part table.
        GUI.Label (new Rect (0, 20, 200, 20), "Limbs:" + _limbList.Count + "/" + _dollList.Count*19);
        GUILayout.EndArea ();

        if(GUI.Button(new Rect(0,100,100,50), "Reload scene"))
        {
            Application.LoadLevel(Application.loadedLevel);
        }
        if(GUI.Button(new Rect(100,100,200,50), "New doll"))
        {
            _dollList.Add(Instantiate(_dollPrefab, new Vector3(popX,0,0), Quaternion.identity));
            popX+=2.5f;
            if(popX > 5.0f)
            {
                popX = -5.0f;
            }
        }
        if(GUI.Button(new Rect(0,150,100,50), "Pop"))
        {
            DismemberDoll doll = _dollList[_dollIndex];
            DismemberLimb part;
            if(doll != null)
            {
                part =null;
                // Tries dolls from the current index until one returns a limb or the list ends;
                // the index then sits past the last doll tried and wraps to 0 at the end.
                while (part == null && _dollIndex < _dollList.Count)
                {
                    doll = _dollList[_dollIndex];
                    part = doll.PopAll();
                    _dollIndex++; 
                }
                if (_dollIndex >= _dollList.Count)
                {
                    _dollIndex = 0;
                }
                if (part != null)
                {
                    _limbList.Add(part);
                }
                part = null;
                // Limbs added inside this loop lengthen the list, so the same press can reach
                // them.
                while(part == null && _limbIndex < _limbList.Count)
                {
                    part = _limbList[_limbIndex].PopAll();
                    if(part != null)
                    {
                        _limbList.Add(part);
                    }
                    _limbIndex++;
                }
                if(_limbIndex >= _limbList.Count)
                {
                    _limbIndex = 0;
                }
            }
        }

	}
}
