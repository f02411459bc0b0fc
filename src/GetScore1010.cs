/*
 * Counts the true flags in the local player's answeredList and shows them out of ten each time the
 * panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetScore1010 : MonoBehaviour
{

	public Text numberTrue;

	int score = 0;

	void OnEnable ()
	{
		GetQuestion ();

	}

	public void GetQuestion ()
	{

		score = 0;
		numberTrue.text = "0";

		PlayerGamePlay joinGame = UIManagerGamePlay.instance.localPlayerObject.GetComponent<PlayerGamePlay>();

	
		if(joinGame != null){
		// Walks answeredList for the length of questionListClone, so answeredList must be at least
		// that long. Example: 7 true flags show 7/10.
		for(int t = 0; t < joinGame.questionListClone.Count;t++){
			if(joinGame.answeredList[t]){
				score++;
			}
		}

		numberTrue.text = score.ToString("0")+"/10";
		}

		else{
			numberTrue.text = "-";
		}

	}



}
