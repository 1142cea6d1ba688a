/*
 * Sets up Appodeal interstitials once and keeps this object across scene loads. Start caches an
 * interstitial only when none is loaded or precaching, and ShowInterstitialAd displays one on
 * request.
 */
using UnityEngine;
using AppodealAds.Unity.Api;

public class MidatorAppoDeal : MonoBehaviour
{

    void Awake()
    {
        DontDestroyOnLoad(this);

        Appodeal.disableLocationPermissionCheck();
        Appodeal.initialize("YOUR_APPODEAL_APP_KEY", Appodeal.INTERSTITIAL);
    }

	void Start () 
    {
        if(!Appodeal.isLoaded( Appodeal.INTERSTITIAL) && !Appodeal.isPrecache(Appodeal.INTERSTITIAL))
        {
            Appodeal.cache(Appodeal.INTERSTITIAL);
        }
	}

    public void ShowInterstitialAd()
    {
        Appodeal.show(Appodeal.INTERSTITIAL);
    }
}
