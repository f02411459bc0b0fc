using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

/// <summary>
/// One seat of the room: the player's picture, name and nickname.
/// </summary>
public class SetPlayerProfile : MonoBehaviour {

	public Image playerImage;
	public Text playerName;
	public Text playerNickName;

	/// <summary>
	/// A guest's id "0" (or no id) shows the default picture; any other id asks Facebook for that
	/// player's picture.
	/// </summary>
	public void SetUpProfileByFbId(string _fbId, string _name, string _nickName){
		playerName.text = _name;
		playerNickName.text = _nickName;

		if (string.IsNullOrEmpty(_fbId) || _fbId == "0") {
			playerImage.sprite = UIManagerGamePlay.instance.defaultImageProfile;
		} else {
			FB.API(_fbId + "/picture?type=square&height=128&width=128", HttpMethod.GET, DisplayProfilePic);
		}
	}

	void DisplayProfilePic(IGraphResult result){
		if (result.Texture != null) {
			playerImage.sprite = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2(0.5f, 0.5f));
		} else {
			playerImage.sprite = UIManagerGamePlay.instance.defaultImageProfile;
		}
	}
}
