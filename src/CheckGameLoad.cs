using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the loading bar that UIManagerGamePlay scales while the topics load.
/// </summary>
public class CheckGameLoad : MonoBehaviour {

	public Image loadingBar;
}
