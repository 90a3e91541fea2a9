using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text; // Required to use StringBuilder
using System;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    public bool _isInitialized = false;
    public string _currentGeneratedTip = string.Empty;
    public string _currentGameLanguage = string.Empty;

    private static SteamManager s_instance;
    /// <summary>
    /// Creates a SteamManager object when none exists, so reading Initialized can spawn one. The
    /// new component's Awake sets s_instance.
    /// </summary>
    private static SteamManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                return new GameObject("SteamManager").AddComponent<SteamManager>();
            }
            else
            {
                return s_instance;
            }
        }
    }

    /// <summary>
    /// Static, so it lasts the whole session. It is set only after a successful Init, which means a
    /// new instance after a failed Init does not throw.
    /// </summary>
    private static bool s_EverInitialized = false;

    private bool m_bInitialized = false;
    public static bool Initialized
    {
        get
        {
            return Instance.m_bInitialized;
        }
    }

    private Steamworks.SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;
    private static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
    {
        Debug.LogWarning(pchDebugText);
    }

    private bool _gotStats = false;
    private Steamworks.CallResult<Steamworks.UserStatsReceived_t> _statsReceivedCallback;

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoadRegisterReference;
    }

    void OnSceneLoadRegisterReference(Scene scene, LoadSceneMode mode)
    {
        if(Camera.main != null && Camera.main.transform.GetComponent<CameraSteamManagerReference>() != null)
        {
            Camera.main.transform.GetComponent<CameraSteamManagerReference>()._manager = this;
        }
    }

    void Awake()
    {
        // A duplicate, for example one brought in by a reloaded scene, destroys itself so the
        // first persistent instance stays.
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;

        if (s_EverInitialized)
        {
            throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");
        }

        // Survives scene loads, so Init runs once and OnDestroy shuts Steam down once.
        DontDestroyOnLoad(gameObject);

        if (!Steamworks.Packsize.Test())
        {
            Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
        }

        if (!Steamworks.DllCheck.Test())
        {
            Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
        }

        try
        {
            // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the
            // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.

            // Once you get a Steam AppID assigned by Valve, you need to replace AppId_t.Invalid with it and
            // remove steam_appid.txt from the game depot.
            if (Steamworks.SteamAPI.RestartAppIfNecessary(Steamworks.AppId_t.Invalid))
            {
                // Steam relaunches the game through its client, so this copy quits.
                Application.Quit();
                return;
            }
        }
        catch(System.DllNotFoundException e) 
        { // We catch this exception here, as it will be the first occurrence of it.
            Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);

            Application.Quit();
            return;
        }

        // Initializes the Steamworks API.
        // If this returns false then this indicates one of the following conditions:
        // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
        // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
        // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
        // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
        // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
        // Valve's documentation for this is located here:
        // https://partner.steamgames.com/documentation/bootstrap_error
        m_bInitialized = Steamworks.SteamAPI.Init(); // this is required to use the Steamworks API
        if (!m_bInitialized)
        {
            Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);
            return;
        }

        
        // Language and stats are requested only after Init succeeded. _gotStats holds the return
        // of RequestCurrentStats, and both increase methods do nothing while it is false.
        _currentGameLanguage = Steamworks.SteamApps.GetCurrentGameLanguage();
       
        s_EverInitialized = true;

        _gotStats = Steamworks.SteamUserStats.RequestCurrentStats();
    }

    /// <summary>
    /// Counts each level once, keyed by the active scene name in PlayerPrefs, for example
    /// "Level1Mission". The count is capped at 14. A stored 13 becomes 14 and unlocks "Mission14",
    /// and a stored 14 stays at 14.
    /// </summary>
    public void IncreaseMissionsAccomplished(){
        if(m_bInitialized == true && _gotStats == true)
        {
            string levelName = SceneManager.GetActiveScene().name;
            
            int achievedNow = 0;
            Steamworks.SteamUserStats.GetStat("Missions Achieved", out achievedNow);
            // The PlayerPrefs key persists between runs. Once a level is counted, later calls send
            // nothing to Steam.
            if(PlayerPrefs.HasKey(levelName + "Mission") == false)
            {
                PlayerPrefs.SetInt(levelName + "Mission", 1);
                achievedNow++;

                if(achievedNow > 14)
                {
                    achievedNow = 14;
                }

                Steamworks.SteamUserStats.SetStat("Missions Achieved",achievedNow);
                Steamworks.SteamUserStats.SetAchievement("Mission" + achievedNow.ToString());
            }
        }
    }

    /// <summary>
    /// Same rule as missions, using the "Medallion" key suffix, stat and achievement names, with
    /// the cap also at 14.
    /// </summary>
    public void IncreasedMedallionsAccomplished(){
        if(m_bInitialized == true && _gotStats == true)
        {
            string levelName = SceneManager.GetActiveScene().name;
            
            int achievedNow = 0;
            Steamworks.SteamUserStats.GetStat("Medallions Achieved", out achievedNow);
            if(PlayerPrefs.HasKey(levelName + "Medallion") == false)
            {
                PlayerPrefs.SetInt(levelName + "Medallion", 1);
                achievedNow++;

                if(achievedNow > 14)
                {
                    achievedNow = 14;
                }

                Steamworks.SteamUserStats.SetStat("Medallions Achieved",achievedNow);
                Steamworks.SteamUserStats.SetAchievement("Medallion" + achievedNow.ToString());
            }
        }
    }

    void LoadStats()
    {
        
    }

    /// <summary>
    /// Awake runs before OnEnable, so m_bInitialized is already known here. The hook and the scene
    /// subscription are added only when Init succeeded.
    /// </summary>
    void OnEnable()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }

        if (!m_bInitialized)
        {
            return;
        }

        if (m_SteamAPIWarningMessageHook == null)
        {
            // Set up our callback to recieve warning messages from Steam.
            // You must launch with "-debug_steamapi" in the launch args to recieve warnings.
            m_SteamAPIWarningMessageHook = new Steamworks.SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
            Steamworks.SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
        }

        // Balanced by the unsubscribe in OnDisable, so disable and enable cycles do not stack
        // handlers.
        SceneManager.sceneLoaded += OnSceneLoadRegisterReference;
    }

    // OnApplicationQuit gets called too early to shutdown the SteamAPI.
    // Because the SteamManager should be persistent and never disabled or destroyed we can shutdown the SteamAPI here.
    // Thus it is not recommended to perform any Steamworks work in other OnDestroy functions as the order of execution can not be garenteed upon Shutdown. Prefer OnDisable().
    void OnDestroy()
    {
        // Destroyed duplicates return here; only the registered instance shuts Steam down.
        if (s_instance != this)
        {
            return;
        }

        s_instance = null;

        if (!m_bInitialized)
        {
            return;
        }

        Steamworks.SteamAPI.Shutdown();
    }

    void Update()
    {
        // Mirrors the private flag into a public field each frame.
        _isInitialized = m_bInitialized;

        if (!m_bInitialized)
        {
            return;
        }

        // Run Steam client callbacks
        Steamworks.SteamAPI.RunCallbacks();
    }
}
