using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The answers page after a match: each question that was played with its right answer.
/// </summary>
public class UiShowAnswer : MonoBehaviour {

	public static UiShowAnswer instance = null;

	public List<UiListAnswer> listAnswer = new List<UiListAnswer>();

	void Awake(){
		instance = this;
	}

	/// <summary>
	/// Row i shows question i of the local player's match; rows past the last question are
	/// emptied.
	/// </summary>
	public void GetQuestion(){
		PlayerGamePlay joinGame = UIManagerGamePlay.instance.localPlayerObject.GetComponent<PlayerGamePlay>();
		for (int i = 0; i < listAnswer.Count; i++) {
			if (i < joinGame.questionListClone.Count) {
				listAnswer[i].id_question = joinGame.questionListClone[i].id;
				listAnswer[i].question.text = joinGame.questionListClone[i].question;
				listAnswer[i].answer.text = joinGame.questionListClone[i].answer;
			} else {
				listAnswer[i].id_question = string.Empty;
				listAnswer[i].question.text = string.Empty;
				listAnswer[i].answer.text = string.Empty;
			}
		}
	}
}
