// Stands in for SocialHelper, the game's bridge to the platform's game service (leaderboards).
// Nobody is signed in here.
using UnityEngine;

public class SocialHelper
{
    private static SocialHelper _instance;

    public static SocialHelper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SocialHelper();
            }
            return _instance;
        }
    }

    public void ShowLeaderBoard()
    {
        Debug.Log("Leaderboard: nobody is signed in");
    }
}
