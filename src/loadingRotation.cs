using UnityEngine;

/// <summary>
/// Holds a reference to LoadingIcon; Start and Update do nothing here.
/// </summary>
public class loadingRotation : MonoBehaviour {

    public GameObject LoadingIcon;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
