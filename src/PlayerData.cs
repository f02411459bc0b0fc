using UnityEngine;

/// <summary>
/// Holds only the player's real name as set in the Inspector or by other scripts.
/// </summary>
public class PlayerData : MonoBehaviour {
	public string playerRealName;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
