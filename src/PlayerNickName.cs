/*
 * Shows one nickname entry. SetUpData fills the label and the active state, and SetUpSelect marks
 * the entry active only when its nickname matches. OnClick opens the change panel and sends this
 * nickname with the current Facebook id through SetNewNickname.
 */
using UnityEngine;
using UnityEngine.UI;
using Fan1000;

public class PlayerNickName : MonoBehaviour {
	public string url;
	public Text nickNameText;
	public string nickname;

	public GameObject thisActive;
	public GameObject changeNickName;

	public void SetUpData(string _nickname, bool _this)
	{
		nickname = _nickname;
		nickNameText.text = nickname;
		thisActive.SetActive(_this);
	}

	public void OnClick()
	{
		changeNickName.SetActive (true);
		changeNickName.GetComponent<SetNewNickname> ().SaveNickToServer (FacebookManager.Instance.faceBookId, nickname);
	}

	public void SetUpSelect( string _nickname )
	{
		if (_nickname == nickname){
			thisActive.SetActive(true);
		}else{
			thisActive.SetActive(false);
		}
	}
}
