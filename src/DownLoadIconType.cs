using UnityEngine;

/// <summary>
/// Marks the waiting indicator UIManagerGamePlay keeps under "Waiting Load"; nothing reads more
/// from it.
/// </summary>
public class DownLoadIconType : MonoBehaviour {
}
