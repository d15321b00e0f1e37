/*
 * Keeps one persistent component alive across scene loads that, on Awake, works out the runtime
 * platform, loads two encrypted preferences and, on Android only, measures the screen to label the
 * device as phone or tablet. It then starts a coroutine that pings a server for up to five seconds
 * and sets the connectivity flag. The static instance accessor returns an existing component or
 * builds one on a new GameObject. savePlayerPrefs writes the public pp fields back, and both
 * loading and saving assign the encryption key list before any read or write.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// persistent game manager
public class GameManager : MonoBehaviour {

	// variables
	public float displayWidthInches;
	public float displayHeightInches;
	public float displaySize;	
	public bool connectedToInternet;
	public bool inappPurchasesReady;

	public string gameName = "Moon Explorer";
	public string gameVersion = "1.0";
	public string gameMode = "SinglePlayer";
	public string gameLevel = "menu";
	public string deviceType = "unknown";
	public string platform = "editor";
	public static string masterServerAddress = "203.0.113.24";
	
	// photon network
	public string roomNameCreateNew = "new game...";
	public string photonIntent = "no photon";
	public string photonJoinRoomName = "no photon room name";
	
	// google play public key
	public string googlePublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	// other customer prefs
	public int ppTest = 1;
	
	public string ppHudAnimationStyle = "alphaFade";
	
	// singleton
	private static GameManager s_Instance = null;
    /// <summary>
    /// Lazily resolves the shared instance: it first searches the loaded scene for any GameManager,
    /// and only if none exists creates a GameObject and adds one, which runs that component's
    /// Awake.
    /// </summary>
    public static GameManager instance {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType (typeof(GameManager)) as GameManager;
            }
 
            if (s_Instance == null) {
                GameObject obj = new GameObject("AManager");
                s_Instance = obj.AddComponent(typeof(GameManager)) as GameManager;
                Debug.Log ("Could not locate an AManager object.  AManager was Generated Automaticly.");
            }
 
            return s_Instance;
        }
    }
	
	// Awake (build-in function) in playscreen
	public void Awake() {
		// debug
		Debug.Log(">>>>>> Start game " + gameName + " " + gameVersion);		

		// do not destroy
		DontDestroyOnLoad(transform.gameObject);
		
		// define variables
		getPlatform();
		getPlayerPrefs();
	
		// Read device specific variables
		if(platform == "android") {
			// Needs getPlatform to have run first, because platform starts as "editor". The
			// Android Java bridge calls in getDisplay are only reached when running on Android.
			getDisplay();
		}
		
		// Runs as a coroutine so Awake returns at once; connectedToInternet keeps its false
		// default until the ping finishes or times out.
		StartCoroutine(CheckConnectionToMasterServer());
	}
		
	IEnumerator CheckConnectionToMasterServer() {
		UnityEngine.Ping pingMasterServer = new UnityEngine.Ping(masterServerAddress);
		Debug.Log(pingMasterServer.ip);
        float startTime = Time.time;
        // Polls every 0.1 s until the ping completes or 5 seconds of game time pass. Only isDone
        // decides the result, so a reply that arrives after the deadline still counts as not
        // connected.
        while (!pingMasterServer.isDone && Time.time < startTime + 5.0f) {
            yield return new WaitForSeconds(0.1f);
        }
        if(pingMasterServer.isDone) {
        	connectedToInternet = true;
        	Debug.Log("CONNECTED!");
        }
        else {
        	connectedToInternet = false;
        	Debug.Log("NOT CONNECTED!");
        }
	}
	
	// Platform
	void getPlatform() {
        // Platforms other than these three leave platform at whatever value it already holds.
        switch (Application.platform) {
        	case RuntimePlatform.WindowsPlayer:
            	platform = "windows";
            	break;
        	case RuntimePlatform.Android:
            	platform = "android";
            	break;
	        case RuntimePlatform.WindowsEditor:
	            platform = "editor";
	            break;
        }
	}

	// Quit game
	void OnApplicationQuit() {
		Debug.Log(">>>>>> Quit game on level: " + gameLevel);
		// Clearing the static reference makes the next instance access search or create again
		// instead of returning a destroyed object.
		s_Instance = null; // reset singleton for next start
	}
	
	// Player prefs
	void getPlayerPrefs() {
		Debug.Log(">>>>>> get player prefs");
		// The same key list must be set before every EncryptedPlayerPrefs read or write, which is
		// why savePlayerPrefs assigns it again.
		EncryptedPlayerPrefs.keys = new string[]{"KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4", "KEY_PLACEHOLDER_5"};
		// Checks plain PlayerPrefs for "Test". When it is missing, both defaults are written so
		// the reads below find stored values.
		if (!PlayerPrefs.HasKey("Test")) {
			EncryptedPlayerPrefs.SetInt("Test", 1);
			EncryptedPlayerPrefs.SetString("HudAnimationStyle", "alphaFade");
		}
		ppTest = EncryptedPlayerPrefs.GetInt("Test", 1);
		ppHudAnimationStyle = EncryptedPlayerPrefs.GetString("HudAnimationStyle", "alphaFade");
	}
	
	public void savePlayerPrefs() {
		Debug.Log(">>>>>> save player prefs");
		EncryptedPlayerPrefs.keys = new string[]{"KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4", "KEY_PLACEHOLDER_5"};
		EncryptedPlayerPrefs.SetInt("Test", ppTest);
		EncryptedPlayerPrefs.SetString("HudAnimationStyle", ppHudAnimationStyle);
	}
	
	// Device
    void getDisplay() {
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject DisplayMetricsObject = new AndroidJavaObject("android.util.DisplayMetrics");

        AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject windowManager = currentActivity.Call<AndroidJavaObject>("getWindowManager");
        AndroidJavaObject defaultDisplay = windowManager.Call<AndroidJavaObject>("getDefaultDisplay");
        defaultDisplay.Call("getMetrics", DisplayMetricsObject);
         
        // Only the pixel counts and xdpi/ydpi feed the size calculation; the other metrics are
        // read just for logging.
        float nDensity_new = DisplayMetricsObject.Get<float>("density");
        int nDensityDPI_new = DisplayMetricsObject.Get<int>("densityDpi");
        int nHeightPixels_new = DisplayMetricsObject.Get<int>("heightPixels");
        int nWidthPixels_new = DisplayMetricsObject.Get<int>("widthPixels");
        float nScaledDensity_new = DisplayMetricsObject.Get<float>("scaledDensity");
        float nXDPI_new = DisplayMetricsObject.Get<float>("xdpi");
        float nYDPI_new = DisplayMetricsObject.Get<float>("ydpi");
         
        // DPI measurement of display size.
        displayWidthInches = nWidthPixels_new / nXDPI_new;
        displayHeightInches = nHeightPixels_new / nYDPI_new;
       
        // The size of the display (result: tablet or phone)
        float diagonalInchesSquared = displayWidthInches * displayWidthInches + displayHeightInches * displayHeightInches;
        // The diagonal comes from Pythagoras: 1080x1920 at 420 dpi gives 2.57 by 4.57 in, so
        // sqrt(6.61 + 20.90) ≈ 5.24 in.
        displaySize = Mathf.Sqrt(diagonalInchesSquared);
        
        // Debug
        Debug.Log("android.util.DisplayMetrics:");
        Debug.Log("nDensity: " + nDensity_new);
        Debug.Log("nDensityDPI: " + nDensityDPI_new);
        Debug.Log("nHeightPixels: " + nHeightPixels_new);
        Debug.Log("nWidthPixels: " + nWidthPixels_new);
        Debug.Log("nScaledDensity: " + nScaledDensity_new);
        Debug.Log("nXDPI: " + nXDPI_new);
        Debug.Log("nYDPI: " + nYDPI_new);
		Debug.Log("width inches: " + displayWidthInches);
		Debug.Log("height inches: " + displayHeightInches);
		Debug.Log("size: " + displaySize);
		  
		// A diagonal of 6 inches or more counts as a tablet, so the 5.24-inch example above
		// becomes "phone".
		if(displaySize >= 6.0f) {
        	deviceType = "tablet";
		}
		else {
			deviceType = "phone";
		}
	}
}
