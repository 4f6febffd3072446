using UnityEngine;

public class Leaderboards : MonoBehaviour {

    private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";



    /// <summary>
    /// Unity creates components itself, so this constructor should not touch the scene.
    /// </summary>
    public Leaderboards()
    {
        
    }

    public void OpenUI()
    {
        Social.ShowLeaderboardUI();
    }

	// Update is called once per frame
	void Update () {
	
	}
}
