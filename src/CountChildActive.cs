using UnityEngine;

/// <summary>
/// Sits on a grid and makes its height fit the grid's active children, one cellHeight each.
/// </summary>
public class CountChildActive : MonoBehaviour {

	public float cellHeight = 100f;

	public void SetSetSize(){
		int count = 0;
		for (int i = 0; i < transform.childCount; i++) {
			if (transform.GetChild(i).gameObject.activeSelf)
				count++;
		}
		RectTransform rect = GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(rect.sizeDelta.x, count * cellHeight);
	}
}
