using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Shows the signed-in player's profile or the Facebook sign-in button, whichever applies.
/// </summary>
public class CheckFacebookLogin : MonoBehaviour {

	public GameObject profileObject;
	public GameObject loginButton;

	public void CheckFbLogint(){
		profileObject.SetActive(FB.IsLoggedIn);
		loginButton.SetActive(!FB.IsLoggedIn);
	}
}
