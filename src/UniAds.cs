using UnityEngine;
using UnityEngine.Advertisements;

public class UniAds : MonoBehaviour
{
	[SerializeField] private string _appIDAndroid = "YOUR_ANDROID_GAME_ID";
	[SerializeField] private string _appIDIOS = "YOUR_IOS_GAME_ID";

	public static string GAME_OVER = "defaultZone";
	public static string ITEM_OFFER = "rewardedVideoZone";

	public void Initialize()
	{
		string appId = string.Empty;

#if UNITY_ANDROID
		appId = _appIDAndroid;
#elif UNITY_IOS
        appId = _appIDIOS;
#endif
		Advertisement.Initialize(appId);
	}

	// Update is called once per frame
	void Update()
	{

	}


}
