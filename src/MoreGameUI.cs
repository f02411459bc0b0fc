using UnityEngine;

/// <summary>
/// The more-games panel. The games themselves are the ButtonGameLink entries that UIPopUp
/// loaded into its grid.
/// </summary>
public class MoreGameUI : MonoBehaviour {

	public static MoreGameUI reference{ get; private set;}

	void Awake(){
		reference = this;
	}

	/// <summary>
	/// Shows UIPopUp's grid; when UIPopUp destroyed itself for holding one game or none, there is
	/// nothing to show.
	/// </summary>
	public void OnClickMoreGame(){
		if (UIPopUp.reference != null) {
			UIPopUp.reference.gameObject.SetActive(true);
			UIPopUp.reference.popUpGrid.SetActive(true);
		}
	}
}
