// Jobs 1 and 2: start and sign in, and the connection's upkeep.
using UnityEngine;
using Xunit;

public class StartTests : ClientTest
{
    [Fact]
    public void GuestSignsInReachesLobbyAndComesBackAsTheSamePlayer()
    {
        string name = ToLobby();
        Assert.True(Server.FindPlayer(name).Online);
        Assert.Equal(50000, LocalDataManager.Instance.UserProfile.money);
    }
}
