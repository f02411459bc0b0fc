using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// One game in the more-games list: its picture, and the store link its click opens.
/// </summary>
public class ButtonGameLink : MonoBehaviour {

	public Image gameImage;
	public string link;

	public void SetupData(string _image, string _link){
		link = _link;
		StartCoroutine(DownloadImage(_image));
	}

	public void OnClick(){
		Application.OpenURL(link);
	}

	IEnumerator DownloadImage(string _url){
		using (WWW www = new WWW(_url)) {
			yield return www;
			if (www.error != null) {
				print(www.error);
				yield break;
			}
			Texture2D texture = www.texture;
			Sprite image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			image.name = _url;
			gameImage.sprite = image;
		}
	}
}
