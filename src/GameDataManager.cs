using UnityEngine;
using System.IO;

/// <summary>
/// Owns the data the game caches on the device.
/// </summary>
public class GameDataManager : MonoBehaviour {

	public static GameDataManager instance = null;

	void Awake(){
		if (instance == null)
			instance = this;
		else if (instance != this)
			Destroy(gameObject);
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Removes the cached topic images, the "Data" folder that GetGameIcon hands to IconGameLink
	/// and GetTopic, so they are downloaded again.
	/// </summary>
	public void DeleteData(){
		string dataPath = Path.Combine(Application.persistentDataPath, "Data");
		if (Directory.Exists(dataPath)) {
			Directory.Delete(dataPath, true);
		}
	}
}
