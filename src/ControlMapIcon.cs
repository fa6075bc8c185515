/*
 * Clamps a map marker to a ring of radius 21 around the player's map icon, switching to the second
 * sprite and facing the player while clamped.
 */
using UnityEngine;

public class ControlMapIcon : MonoBehaviour {

    public SpriteRenderer mapIcon;
    public Sprite [] mapIconArray;


    private Transform _tran;
    private Transform _parentTran;

    private Vector3 _fromPlayer;

    // Use this for initialization
    void Start () {
        _tran = transform;
        _parentTran = transform.parent;
    
    }
	
	// Update is called once per frame
	void Update () {
        _fromPlayer = new Vector3(_parentTran.position.x - Singleton<MapPlayerIconDir>.main._tra.position.x, 0, _parentTran.position.z - Singleton<MapPlayerIconDir>.main._tra.position.z);
        // Squared lengths are compared here; a horizontal offset of (30, 0, 40) is 50 long, so the
        // marker goes to the player position plus (12.6, 0, 16.8).
        if (_fromPlayer.sqrMagnitude > 21*21)
        {
            mapIcon.sprite = mapIconArray[1]; 
            _tran.LookAt(Singleton<MapPlayerIconDir>.main._tra);
            _tran.position = (Singleton<MapPlayerIconDir>.main._tra.position + (_fromPlayer.normalized * 21));
        }
        else
        {
            mapIcon.sprite = mapIconArray[0]; 
            // Inside the ring the marker sits back on its parent and shows the first sprite.
            _tran.localPosition = Vector3.zero;
        }
    }
}
