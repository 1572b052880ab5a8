using UnityEngine;

/// <summary>
/// Stand-in for the ad network, which is not rebuilt here: one rewarded video is made ready at a
/// time and plays to its end at once, and interstitials are only written to the log.
/// </summary>
public class Ads : MonoBehaviour
{
    public static Ads instance;

    bool rewardedReady;

    private void Awake()
    {
        instance = this;
    }

    public void Initialize_Rewarded()
    {
        rewardedReady = true;
    }

    public bool CheckRewardedVideoAvailability()
    {
        return rewardedReady;
    }

    /// <summary>
    /// Raises GameManager's rewardedCompleted after the ready video, or rewardedClosed with none.
    /// </summary>
    public void Show_Rewarded_Video()
    {
        if (rewardedReady)
        {
            rewardedReady = false;
            Debug.Log("Rewarded video watched");
            GameManager.instance.rewardedCompleted = true;
        }
        else
        {
            GameManager.instance.rewardedClosed = true;
        }
    }

    public void ShowInterstitial_SE()
    {
        Debug.Log("Interstitial shown");
    }

    public void checkToShowAddOrNot()
    {
        ShowInterstitial_SE();
    }
}
