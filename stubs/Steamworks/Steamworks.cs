// Stands in for the Steamworks C# wrapper (namespace Steamworks) that SteamManager.cs and
// CanvasTranslatorSelectionScreen.cs call. No Steam client runs here: Init and
// RestartAppIfNecessary return false, and the calls that need a running client throw.
using System;
using System.Text;

namespace Steamworks
{
    /// <summary>
    /// A Steam application id; Invalid (0) is the id of a game that has none.
    /// </summary>
    public struct AppId_t
    {
        public static readonly AppId_t Invalid = new AppId_t(0);

        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    /// <summary>
    /// Result of a request for the current user's stats.
    /// </summary>
    public struct UserStatsReceived_t
    {
    }

    /// <summary>
    /// Receives the warning messages of the Steam client.
    /// </summary>
    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

    /// <summary>
    /// Holds the answer to one asynchronous call of type T.
    /// </summary>
    public sealed class CallResult<T>
    {
    }

    /// <summary>
    /// Checks that the structures have the layout the native library expects. There is no native
    /// library here, so there is nothing that can disagree.
    /// </summary>
    public static class Packsize
    {
        public static bool Test()
        {
            return true;
        }
    }

    /// <summary>
    /// Checks the versions of the native binaries. None are loaded here, so none can be wrong.
    /// </summary>
    public static class DllCheck
    {
        public static bool Test()
        {
            return true;
        }
    }

    public static class SteamAPI
    {
        /// <summary>
        /// There is no client to relaunch the game through, so the game goes on in this process.
        /// </summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            return false;
        }

        /// <summary>
        /// Fails: the Steam client is not running.
        /// </summary>
        public static bool Init()
        {
            return false;
        }

        /// <summary>
        /// No client means no callbacks are waiting.
        /// </summary>
        public static void RunCallbacks()
        {
        }

        public static void Shutdown()
        {
        }

        /// <summary>
        /// What every call that needs the client throws, since Init never succeeds here.
        /// </summary>
        internal static Exception ClientNotRunning()
        {
            return new InvalidOperationException("The Steam API is not initialized: the Steam client is not running.");
        }
    }

    public static class SteamClient
    {
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
        {
            throw SteamAPI.ClientNotRunning();
        }
    }

    public static class SteamApps
    {
        public static string GetCurrentGameLanguage()
        {
            throw SteamAPI.ClientNotRunning();
        }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            throw SteamAPI.ClientNotRunning();
        }

        public static bool GetStat(string pchName, out int pData)
        {
            throw SteamAPI.ClientNotRunning();
        }

        public static bool SetStat(string pchName, int nData)
        {
            throw SteamAPI.ClientNotRunning();
        }

        public static bool SetAchievement(string pchName)
        {
            throw SteamAPI.ClientNotRunning();
        }
    }
}
