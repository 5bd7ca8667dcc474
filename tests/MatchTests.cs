using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The match flow, in the map scenes as the host builds them, reached through the menu.
public class MatchTests
{
    static Hashtable Look(int team, int uid)
    {
        return new Hashtable { { "head", 0 }, { "body", 2 }, { "color", 1 }, { "exp", 0 }, { "team", team }, { "UID", uid } };
    }

    [Fact]
    public void G1_MatchStart()
    {
        World.Menu();
        World.Click("_CreateMenu_Button");
        World.Find<MainMenuEvents>().roomNameInput.text = "Match";
        World.Click("_CreateRoom_Button");
        EngineHost.Step(2);
        World.Click("_StartMatch");
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Map Two", 5f));
        EngineHost.Step(3);
        InGameTimeManager time = World.Find<InGameTimeManager>();
        Assert.StartsWith("Match Will Begain in : ", time.messageText.text);
        Assert.Null(World.LocalPlayer());
        Assert.True(EngineHost.RunUntil(() => World.LocalPlayer() != null, 16f));
        Assert.Equal("GO !", time.messageText.text);
        CharacterNetworkManager me = World.LocalPlayer();
        Assert.Equal(InfoContainer.MyUID, me.photonView.InstantiationData[5]);
        Assert.True(time.matchTimerText.gameObject.activeSelf);
        EngineHost.RunFor(3f);
        Assert.False(InGameOverlayManager.instance.begainTimerOverlayScreen.shouldVisible);
        Assert.Same(me.transform, World.Find<CameraController>().playerTransform);
        Assert.Equal("", World.Errors());
    }
}
