// Jobs 1 and 2: start and sign in, and the connection's upkeep.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : ClientTest
{
    /// <summary>
    /// Null when no notice popup exists.
    /// </summary>
    static string Notice => PopupNoticeScript.Instance != null ? PopupNoticeScript.Instance.textMessage.text : null;

    /// <summary>
    /// Polls the server's own player state for up to five seconds on the test thread without
    /// running engine frames, and gives false on timeout.
    /// </summary>
    bool Offline(string name) => SpinWait.SpinUntil(() => !Server.FindPlayer(name).Online, 5000);

    [Fact]
    public void GuestSignsInReachesLobbyAndComesBackAsTheSamePlayer()
    {
        var scenes = new List<string>();
        // Records every scene load in order to check the start-up path.
        SceneManager.sceneLoaded += (s, m) => scenes.Add(s.name);
        string name = ToLobby();
        Assert.Equal(new[] { "AwakeScene", "PreloadScene", "LobbyScene" }, scenes);
        int id = Server.FindPlayer(name).Id;
        Assert.Equal(id, LocalDataManager.Instance.UserProfile.userId);
        // Dropping every connection and resetting the engine simulates a fresh start of the
        // client.
        Server.DropAll();
        Assert.True(Offline(name));
        EngineHost.Reset();
        Scenes.Register();
        // Signing in again with the saved name must reach the same server player id.
        Assert.Equal(name, ToLobby(name));
        Assert.Equal(id, LocalDataManager.Instance.UserProfile.userId);
    }

    [Theory]
    [InlineData(true, "User aungaung is already logged in")]
    [InlineData(false, "Cannot connect to the server. Please try again later.")]
    public void RefusedLoginOrUnreachableServerLeavesANoticeOnTheStartScene(bool refused, string notice)
    {
        if (refused)
        {
            // Marking the player online makes the server refuse the login as a second session.
            Server.FindPlayer("aungaung").Online = true;
        }
        else
        {
            // Port 0 lets the system pick a free port; stopping the listener leaves that port
            // closed, so the client, pointed at it through GAME_SERVER_PORT, cannot connect.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER_PORT", ((IPEndPoint)closed.LocalEndpoint).Port.ToString());
            closed.Stop();
        }
        StartClient("aungaung");
        Assert.True(Until(() => Notice == notice));
        // Two more seconds must not move the client off the start scene.
        EngineHost.Run(2);
        Assert.Equal(LocalDataManager.SCENE_AWAKE, ActiveScene);
    }

    [Fact]
    public void PongsKeepTheConnectionAndWithoutThemTheClientGoesToAwakeSceneAndSignsInAgain()
    {
        string name = ToLobby();
        var sfs = ServerConnection.Instance.sfs;
        int pongs = 0;
        // Counts ping-pong events on the connection in use before pings stop.
        sfs.AddEventListener(SFSEvent.PING_PONG, e => pongs++);
        Assert.True(Until(() => pongs > 0, 60));
        EngineHost.Run(34, 0.1f, 6.5f);
        Assert.True(pongs >= 2);
        Assert.Equal(LocalDataManager.SCENE_LOBBY, ActiveScene);
        // With pings unanswered, the client is expected to give up within 31 seconds, go back to
        // the awake scene and build a new SmartFox instance.
        Server.AnswerPings = false;
        Assert.True(EngineHost.RunUntil(() => ActiveScene == LocalDataManager.SCENE_AWAKE, 31, 0.5f));
        Assert.NotSame(sfs, ServerConnection.Instance.sfs);
        Server.AnswerPings = true;
        Assert.True(Until(() => ActiveScene == LocalDataManager.SCENE_LOBBY && Server.FindPlayer(name).Online));
    }

    [Fact]
    public void LostConnectionGoesToLoginSceneWhichReconnectsAndSignsInAgain()
    {
        string name = ToLobby();
        Server.DropAll();
        Assert.True(Offline(name));
        // Marking the player still online makes the automatic sign-in fail with the
        // already-logged-in notice on the login scene.
        Server.FindPlayer(name).Online = true;
        Assert.True(Until(() => ActiveScene == LocalDataManager.SCENE_LOGIN && Notice == "User " + name + " is already logged in"));
        // Clearing the flag and dropping again lets the next attempt succeed.
        Server.FindPlayer(name).Online = false;
        Server.DropAll();
        Assert.True(Until(() => ActiveScene == LocalDataManager.SCENE_LOBBY && Server.FindPlayer(name).Online));
        EngineHost.Frame();
        int pongs = 0;
        ServerConnection.Instance.sfs.AddEventListener(SFSEvent.PING_PONG, e => pongs++);
        Assert.True(Until(() => pongs > 0, 60));
        // With the server gone, the client must stay on the login scene with the cannot-connect
        // notice for 31 seconds.
        Server.Dispose();
        Assert.True(Until(() => ActiveScene == LocalDataManager.SCENE_LOGIN && Notice == "Cannot connect to the server. Please try again later."));
        EngineHost.Run(31, 0.5f);
        Assert.Equal(LocalDataManager.SCENE_LOGIN, ActiveScene);
    }

    [Fact]
    public void UserVariableUpdatesReachTheProfileAndTheGuiEvents()
    {
        string name = ToLobby();
        var seen = new Dictionary<string, object>();
        foreach (string e in new[] { GUIEvent.GUI_USER_VARIABLE_UPDATE_MONEY, GUIEvent.GUI_USER_VARIABLE_UPDATE_NAME, GUIEvent.GUI_USER_VARIABLE_UPDATE_INBOX,
            GUIEvent.GUI_USER_VARIABLE_UPDATE_REWARDS, GUIEvent.GUI_USER_VARIABLE_UPDATE_VIP, GUIEvent.GUI_USER_VARIABLE_UPDATE_ISMAU })
        {
            // Each handler keeps the latest data per event name, so six entries means every event
            // fired.
            GUIManager.Instance.AddGUIEventListener(e, (t, d) => seen[t] = d);
        }
        var p = Server.FindPlayer(name);
        (p.Money, p.FullName, p.Vip, p.AvatarType, p.IsFreeUpdateName, p.IsMau, p.IsKMMau) = (70000, "Ko Ko", 3, 5, false, false, false);
        p.Inbox.Add(new GameServer.Mail());
        // Pushes the changed fields to the client as user variables.
        Server.SendVars(name, "money", "fullName", "totalAvailableInboxs", "totalAvailableRewards", "vip", "avatarType", "isFreeUpdateName", "isMau", "isKMMau");
        Assert.True(Until(() => seen.Count == 6));
        var u = LocalDataManager.Instance.UserProfile;
        Assert.Equal((70000.0, "Ko Ko", 2, 2, 3, 5, false, false, false),
            (u.money, u.fullName, u.inboxNumber, u.rewardsNumber, u.vip, u.avatarType, u.isFreeUpdateName, u.isMau, u.isKMMau));
        // The last event is expected to carry no data.
        Assert.Equal(new object[] { 70000.0, "Ko Ko", 2, 2, 3, null }, new List<object>(seen.Values));
    }
}
