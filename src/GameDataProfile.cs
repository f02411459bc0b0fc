using System.IO;
using System.Xml.Serialization;

/// <summary>
/// The signed-in player's profile as a plain record that can be written out as XML.
/// </summary>
public class GameDataProfile {

	public string faceBookId;
	public string faceBookName;
	public string faceBookFirstName;
	public string playerNickName;

	/// <summary>
	/// Copies the signed-in player's profile from FacebookManager.
	/// </summary>
	public void Init(){
		faceBookId = FacebookManager.Instance.faceBookId;
		faceBookName = FacebookManager.Instance.faceBookName;
		faceBookFirstName = FacebookManager.Instance.faceBookFirstName;
		playerNickName = FacebookManager.Instance.faceBookPlayerNickName;
	}

	public string GetXML(){
		XmlSerializer serializer = new XmlSerializer(typeof(GameDataProfile));
		using (StringWriter writer = new StringWriter()) {
			serializer.Serialize(writer, this);
			return writer.ToString();
		}
	}
}
