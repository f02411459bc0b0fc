using UnityEngine;

public class WorldRankControl : MonoBehaviour {

    public RankingManager rankManager;

    // Use this for initialization
    void Start() {
    }

    /// <summary>
    /// Refreshes the world ranking each time this object is enabled.
    /// </summary>
    void OnEnable() {
        rankManager.ShowWorldRankingButton();
    }

    // Update is called once per frame
    void Update() {

    }
}
