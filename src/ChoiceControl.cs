using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One answer button: choice is its text, and its own Image shows whether it was answered right
/// or wrong.
/// </summary>
public class ChoiceControl : MonoBehaviour {

	public Text choice;

	public void Correct(){
		GetComponent<Image>().sprite = UIManagerGamePlay.instance.choiceCorrect;
	}

	public void Wrong(){
		GetComponent<Image>().sprite = UIManagerGamePlay.instance.choiceWrong;
	}

	/// <summary>
	/// Clears the mark before the next question.
	/// </summary>
	public void DisableAll(){
		GetComponent<Image>().sprite = UIManagerGamePlay.instance.choiceNormal;
	}
}
