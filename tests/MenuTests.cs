/*
 * Each test drives the menu through Phone: Launch builds the scene, Do applies typed lines one
 * frame apiece, and Find and Text read objects by name. Tests that check stored state launch a
 * second time with newPhone false, which keeps the PlayerPrefs from the first launch, so that
 * launch acts as a restart on the same phone.
 */
using UnityEngine;
using static Phone;

public class MenuTests
{
	[Fact]
	public void FirstLaunchShowsTheTutorialAndALaterLaunchConnects()
	{
		Launch();
		Assert.Equal("Disconnected", Text("Stats"));
		Do("press UI isitthefirstlaunch");
		Assert.True(Find("Tutorial1"));
		// GameObject.Find returns null when no active object has the name, so Assert.Null proves
		// the normal startup panel stays hidden.
		Assert.Null(Find("Normal Statup"));
		// The same phone keeps the first-launch record, so the same press now leads to loading
		// rather than the tutorial.
		Launch(newPhone: false);
		Do("press UI isitthefirstlaunch");
		Assert.True(Find("Loading..."));
	}

	[Fact]
	public void ClearDataMakesTheNextLaunchAFirstLaunch()
	{
		Launch();
		Do("press UI isitthefirstlaunch", "press UI clearAllData");
		Launch(newPhone: false);
		Do("press UI isitthefirstlaunch");
		Assert.True(Find("Tutorial1"));
	}

	[Theory]
	[InlineData(false, "Tutorial2b")]
	[InlineData(true, "Tutorial2a")]
	public void TutorialStepsFollowTheVRSetting(bool vr, string secondPanel)
	{
		Launch();
		// The toggle is pressed before the tutorial starts, so the second panel is Tutorial2a with
		// VR on and Tutorial2b with it off; each step also asserts the panel before it is gone.
		if (vr) Do("press VRToggle ChangeState");
		Do("press UI isitthefirstlaunch", "press Tutorial Stage2");
		Assert.True(Find(secondPanel));
		Assert.Null(Find("Tutorial1"));
		Do("press Tutorial Mushroom", "press Tutorial Enjoy");
		Assert.True(Find("Tutorial4"));
		Assert.Null(Find(secondPanel));
		Assert.Null(Find("Tutorial3"));
	}

	[Fact]
	public void VRToggleIsShownStoredAndSetOnTheSpawnedPlayer()
	{
		Launch();
		Assert.Equal("VR Mode: OFF", Text("VRToggle"));
		Do("press VRToggle ChangeState");
		Assert.Equal("VR Mode: ON", Text("VRToggle"));
		Do("press _SCRIPTS ConnectSingleplayer");
		Assert.True(Me.GetComponent<Cardboard>().VRModeEnabled);
	}

	[Fact]
	public void CharacterScreenKeepsTheModelFromOneToNineAndSpawnsIt()
	{
		Launch();
		// After TakeawayModel the model must be 1, the lower end of the range.
		Do("press UI backToCreate", "press UI TakeawayModel");
		Assert.True(Find("1"));
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerModel"));
		// Nine more presses from 1 would reach 10 with no cap, so reading 9 proves the upper limit
		// holds.
		for (int i = 0; i < 9; i++) Do("press UI AddModel");
		Assert.Equal(9, PlayerPrefs.GetInt("PlayerModel"));
		Assert.True(Find("9"));
		Assert.Null(Find("8"));
		Do("press UI backToMain");
		Assert.Null(Find("9"));
		Do("press _SCRIPTS ConnectSingleplayer");
		// The spawned player's name carries the model number, so model 9 spawns CardboardMain9.
		Assert.Equal("CardboardMain9", Me.name);
	}

	[Fact]
	public void TypedNameIsOnTheNametagAndLoadedAtTheNextStart()
	{
		Launch();
		Do("press UI backToCreate", "type Username Ann Lee", "press UI OnChangeName", "press _SCRIPTS ConnectSingleplayer");
		Assert.Equal("Ann Lee", Find("Nametag").GetComponent<TextMesh>().text);
		Launch(newPhone: false);
		Do("press UI backToCreate");
		Assert.Equal("Ann Lee", Find("Username").GetComponent<UnityEngine.UI.InputField>().text);
	}
}
