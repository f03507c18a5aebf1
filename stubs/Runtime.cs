// Stand-in for the Unity engine's runtime services (a host program, not rebuilt): time, keys,
// screen, saved preferences, platform, paths, logging, layers, scene loading and WWW. Settings:
// GAME_PERSISTENT_DATA_PATH (Application.persistentDataPath) and WWW_SERVER (sends every WWW
// request to that server, e.g. http://127.0.0.1:8080, keeping the path).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime;
        public static float time { get { return (float)Host.m_dTime; } }
    }

    public enum KeyCode { None, A, D, I, O, P, Space }

    /// <summary>A key is down or up for the one frame after the host's part presses or releases it.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode p_eKey) { return Host.m_setDown.Contains(p_eKey); }
        public static bool GetKeyUp(KeyCode p_eKey) { return Host.m_setUp.Contains(p_eKey); }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> m_dicInts = new Dictionary<string, int>();

        public static int GetInt(string p_sKey, int p_nDefault = 0) { return m_dicInts.TryGetValue(p_sKey, out int n) ? n : p_nDefault; }
        public static void SetInt(string p_sKey, int p_nValue) { m_dicInts[p_sKey] = p_nValue; }
        public static void DeleteAll() { m_dicInts.Clear(); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>For the host's part: the last address OpenURL was given.</summary>
        public static string openedURL;

        /// <summary>The platform the game runs on: Android unless the host's part sets it.</summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;

        public static string persistentDataPath
        {
            get { return Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "PersistentData"); }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static void OpenURL(string p_sURL)
        {
            openedURL = p_sURL;
            Console.WriteLine("OpenURL: " + p_sURL);
        }
    }

    /// <summary>The console: messages go to standard error.</summary>
    public static class Debug
    {
        public static void Log(object p_oMessage) { Console.Error.WriteLine(p_oMessage); }
    }

    public static class LayerMask
    {
        private static readonly string[] m_arLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Enemy", "ThroughPlayer" };

        public static int NameToLayer(string p_sName) { return Array.IndexOf(m_arLayers, p_sName); }
    }

    /// <summary>A scene load: progress rises to 0.9 over two frames and waits there while
    /// allowSceneActivation is false; then it is done and the scene is the active one.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string m_sScene;
        public float progress;
        public bool isDone;
        public bool allowSceneActivation = true;

        internal void Tick()
        {
            progress = Math.Min(0.9f, progress + 0.45f);
            if (progress >= 0.9f && allowSceneActivation)
            {
                progress = 1f;
                isDone = true;
                SceneManagement.SceneManager.m_sActiveScene = m_sScene;
                Host.m_lsOperations.Remove(this);
            }
        }
    }

    /// <summary>A real HTTP GET; header names upper-cased.</summary>
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient m_oClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private volatile bool m_bDone;
        public string error;
        public string text;
        public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();

        public WWW(string p_sURL)
        {
            string sServer = Environment.GetEnvironmentVariable("WWW_SERVER");
            if (!string.IsNullOrEmpty(sServer)) p_sURL = sServer.TrimEnd('/') + new Uri(p_sURL).PathAndQuery;
            Task.Run(() => Fetch(p_sURL));
        }

        public bool isDone { get { return m_bDone; } }
        public override bool keepWaiting { get { return !m_bDone; } }

        /// <summary>Nothing to release: the response is let go once read.</summary>
        public void Dispose() { }

        private async Task Fetch(string p_sURL)
        {
            try
            {
                using (HttpResponseMessage oResponse = await m_oClient.GetAsync(p_sURL))
                {
                    foreach (var kvp in oResponse.Headers.Concat(oResponse.Content.Headers))
                    {
                        responseHeaders[kvp.Key.ToUpperInvariant()] = string.Join(", ", kvp.Value);
                    }
                    text = await oResponse.Content.ReadAsStringAsync();
                    if (!oResponse.IsSuccessStatusCode) error = (int)oResponse.StatusCode + " " + oResponse.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            m_bDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static string m_sActiveScene = "";

        public static Scene GetActiveScene() { return new Scene { name = m_sActiveScene }; }

        public static AsyncOperation LoadSceneAsync(string p_sName)
        {
            AsyncOperation oOperation = new AsyncOperation { m_sScene = p_sName };
            Host.m_lsOperations.Add(oOperation);
            return oOperation;
        }
    }
}
