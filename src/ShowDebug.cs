using UnityEngine;

public class ShowDebug : MonoBehaviour {
	public GameObject showEdit;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Both inputs toggle the same object, so pressing both in one frame leaves it unchanged.
		if(Input.GetMouseButtonDown(1)) {
			if (showEdit.activeSelf)
			{
				showEdit.SetActive(false);
			}
			else {
				showEdit.SetActive(true);
			}
		}
		if(Input.GetKeyDown(KeyCode.L)) {
			if (showEdit.activeSelf)
			{
				showEdit.SetActive(false);
			}
			else {
				showEdit.SetActive(true);
			}
		}
	}
}
