// The host for the tests: a stand-in game server in-process, the client pointed at it by its
// settings, a clean engine with the example's scene builders, and the steps a player takes.
using System;
using System.Reflection;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class ClientTest : IDisposable
{
    protected readonly StandInServer Server = new StandInServer();

    protected ClientTest()
    {
        Server.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1");
        Environment.SetEnvironmentVariable("GAME_SERVER_PORT", Server.TcpPort.ToString());
        Environment.SetEnvironmentVariable("CLIENT_WEB_BASE", Server.WebBase);
        EngineHost.Quiet = true;
        EngineHost.Reset();
        GUIManager.Instance.RemoveAllGUIEventListener();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
    }

    public virtual void Dispose()
    {
        // The store controller is static: no test's purchases may reach the next one.
        IAPManager.Instance.OnInitialized(null, null);
        EngineHost.Reset();
        Server.Dispose();
    }

    // The stand-in server's rules (config.json), which a test may change to provoke a refusal.
    protected JsonNode ServerConfig => (JsonNode)typeof(StandInServer).GetField("config", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Server);

    protected static string ActiveScene => SceneManager.GetActiveScene().name;

    protected static bool Until(Func<bool> done, float seconds = 20f) => EngineHost.RunUntil(done, seconds);

    // Starts the client as the engine does, with a stored login name ("" for a guest).
    protected void StartClient(string loginName = "")
    {
        PlayerPrefs.SetString(ConstantData.KEY_LOGIN_NAME, loginName);
        EngineHost.LoadScene(LocalDataManager.SCENE_AWAKE);
    }

    // Signs in and waits until the lobby shows its balance; returns the player's login name.
    protected string ToLobby(string loginName = "")
    {
        StartClient(loginName);
        Assert.True(Until(() => ActiveScene == LocalDataManager.SCENE_LOBBY && EngineHost.Find("TextCurrentChip") != null
            && EngineHost.Find("TextCurrentChip").GetComponent<TMPro.TextMeshProUGUI>().text != ""), "the lobby did not show");
        return PlayerPrefs.GetString(ConstantData.KEY_LOGIN_NAME);
    }
}
