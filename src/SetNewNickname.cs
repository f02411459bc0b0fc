using UnityEngine;
using System.Collections;

/// <summary>
/// The panel shown while a chosen nickname is being saved; it hides itself when the server
/// answers.
/// </summary>
public class SetNewNickname : MonoBehaviour {

	public void SaveNickToServer(string _fbId, string _nickname){
		StartCoroutine (SaveNickName (_fbId, _nickname));
	}

	/// <summary>
	/// Posts type=set_nickname. Only on success does the nickname become the current one; an error
	/// is shown in the error popup.
	/// </summary>
	IEnumerator SaveNickName(string _fbId, string _nickname){
		string url = URLManager.instance.mainURL;

		WWWForm form = new WWWForm();
		form.AddField("type", "set_nickname");
		form.AddField("id_facebook", _fbId);
		form.AddField("nickname", _nickname);

		using (WWW www = new WWW(url, form))
		{
			yield return www;
			if (www.error != null)
			{
				GoogleAnalyticsV4.instance.LogEvent("Error", "SaveNickToServer", www.error, 1);
				UIManagerGamePlay.instance.ErrorPopUp(www.error, 10);
			}
			else
			{
				GetNickName.instance.SetNewNickname(_nickname);
			}
		}
		gameObject.SetActive(false);
	}
}
