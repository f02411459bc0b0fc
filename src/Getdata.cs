using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Copies each scorePlayer entry's score into the clone at the same index, so cloneScorePlayer must
/// be at least as long as scorePlayer.
/// </summary>
public class GetData : MonoBehaviour {
	
	public List<GameObject> scorePlayer = new List<GameObject>();
	public List<PlayerFBProfile> cloneScorePlayer = new List<PlayerFBProfile>();
	void Start () {
	
	}

	public int DDDD;
	public void OnEnable () {
	    
		for(int t = 0;t<scorePlayer.Count;t++){
			print(t);
			cloneScorePlayer[t].playerScoreFloat = scorePlayer[t].GetComponent<PlayerFBProfile>().playerScoreFloat;
		}
	}

	public void Update () {
		// Shows the first score in DDDD every frame; throws if scorePlayer is empty.
		DDDD = (int)scorePlayer[0].GetComponent<PlayerFBProfile>().playerScoreFloat;
	}
}
