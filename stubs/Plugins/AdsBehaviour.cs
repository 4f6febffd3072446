// Stand-in for the ad network (AdsBehaviour): nothing is shown here; a scene sets whether an ad
// campaign is ready, and showing an ad only logs. Not the ad SDK's code; written from the callers.
using UnityEngine;

public class AdsBehaviour : MonoBehaviour
{
    public bool CampaignReady;

    public bool AnyCampingIsReady()
    {
        return CampaignReady;
    }

    public void ShowAds(bool video, bool rewarded)
    {
        Debug.Log("Ad shown (video: " + video + ", rewarded: " + rewarded + ")");
    }
}
