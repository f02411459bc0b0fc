/*
 * Plays the Animation component on thisGameObject each time this component becomes enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayAnimationWhenOpen : MonoBehaviour {

	public GameObject thisGameObject;
	public PlayerGamePlay player;
	public Text numberCoolDown;

	public void FindPlayer( ){
	}

	public void OnEnable( ){
		thisGameObject.GetComponent<Animation> ().Play ();
	}
}
