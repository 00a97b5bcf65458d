/*
 * Shows a fixed 800x600 splash screen with banners and the product version and, while the session
 * is online, a button that loads the product's menu level. Awake fills in a default platform and
 * product info before they are read, and Update quits on any platform other than the two accepted
 * ones.
 */
using UnityEngine;

public class TTSplash : MonoBehaviour {
	
	// Colors and fonts, filled in through the Inspector
	public GUIStyle backgroundStyle;
	public GUIStyle descriptionTextStyle, versionTextStyle;
	public GUIStyle buttonSinglePlayer, buttonMultiPlayer;
	public GUIStyle smallWhiteTextStyle;
	
	public Texture2D RVWBanner;
	public Texture2D gameNameBanner;
	public Texture2D splashImage;
	
	public Rect RectToolTipSingle;

	void Awake()
	{
		if (PlatformInfo.current.id == TPlatformType.None)
		{
			PlatformInfo.current = PlatformInfo.Find(TPlatformType.LearningSuite);
		}
		if (ProductInfo.current == null)
		{
			ProductInfo.current = ProductInfo.ReadFromResource ("totallyTubular");
		}
	}
	
	void Update()
	{
		if (PlatformInfo.current.id != TPlatformType.LearningSuite && PlatformInfo.current.id != TPlatformType.IPad )
		{
			Debug.LogError("Wrong platform");
			Application.Quit();
		}
	}
	
	void OnGUI () {
		
		GUILayout.BeginArea(new Rect(0,0,800,600), backgroundStyle); // the entire screen
			
			GUI.Label( new Rect(10, 10, 296, 291), RVWBanner);
			GUI.Label( new Rect(4,  1, 800,600), splashImage);
			// The game name banner is drawn only while offline, because `!x == true` reads as "not
			// online".
			if (!Session.current.IsOnline() == true)
				GUI.Label( new Rect(12, 512, 531, 82), gameNameBanner);
			
			GUILayout.Label("VERSION: " + ProductInfo.current.version, versionTextStyle);
		GUILayout.EndArea();
		
		if (Session.current.IsOnline() == true) {
			if (GUI.Button( new Rect( 586, 175, 206, 56), GUIContent.none, buttonSinglePlayer)) 
			{
				Application.LoadLevel(ProductInfo.current.menuLevel);
			}
		}
		
	}
}  // class TTSplash
