using UnityEngine;
using UnityEngine.UI;
// <summary>
// UI for question
// </summary>
[System.Serializable]
public class UiListAnswer{
	/// <summary>
	/// Holds the text components for one question and its answer, plus the id of that question.
	/// </summary>
	public Text question;
	public Text answer;

	public string id_question;
}
