/*
 * Holds references to a profile row's image, name label and score label.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerProfileScore : MonoBehaviour {
	public Image profileImage;
	public Text profileName;
	public Text profileScore;
	public string playerUniqueName;	

	public void initial()
	{

	}
}
