using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;

/// <summary>
/// One topic icon in the category grid: its name, its picture (cached in dataPath, where
/// GetTopic.setPicture also reads it) and the room server its matches are played on.
/// </summary>
public class IconGameLink : MonoBehaviour {

	public string id;
	public string type;
	public string server;
	public int port;

	public Text topicName;
	public Image imageTexture;

	private string dataPath;

	/// <summary>
	/// The picture comes from dataPath when a file of that name is there, otherwise from
	/// URLManager.instance.imageURL + _image, and is then saved to dataPath under the same name.
	/// </summary>
	public void SetupIconData(string _id, string _name, string _description, string _image, string _imageBig, int _sort, string _flag, string _server, int _port, string _dataPath)
	{
		id = _id;
		type = _flag;
		server = _server;
		port = _port;
		dataPath = _dataPath;
		topicName.text = _name;

		string path = Path.Combine (dataPath, _image);
		if (File.Exists (path)) {
			Texture2D t = new Texture2D (1, 1);
			t.LoadImage (File.ReadAllBytes (path));
			ShowImage (t, _image);
		} else {
			StartCoroutine (DownloadImage (_image));
		}
	}

	/// <summary>
	/// Clicking the icon sets the room server to join from this topic and opens its page.
	/// </summary>
	public void OnClick()
	{
		UIManagerGamePlay.instance.serverUrl = server;
		UIManagerGamePlay.instance.jointGamePort = port;
		UIManagerGamePlay.instance.JointGameType (id);
		GetGameIcon.instance.OpenMenuTopic (id);
	}

	IEnumerator DownloadImage(string _image)
	{
		using (WWW www = new WWW (URLManager.instance.imageURL + _image)) {
			yield return www;
			if (www.error != null) {
				print ("can not load icon :" + www.error);
				yield break;
			}
			Texture2D texture = www.texture;
			ShowImage (texture, _image);

			string path = Path.Combine (dataPath, _image);
			Directory.CreateDirectory (Path.GetDirectoryName (path));
			File.WriteAllBytes (path, texture.EncodeToPNG ());
		}
	}

	void ShowImage(Texture2D _texture, string _image)
	{
		Sprite sprite = Sprite.Create (_texture, new Rect (0, 0, _texture.width, _texture.height), new Vector2 (0.5f, 0.5f));
		// Named after the file, so the icon shows which topic image it holds.
		sprite.name = _image;
		imageTexture.sprite = sprite;
	}
}
