/*
 * SinglePlayer launches the app and spawns an offline player. Tests steer it with "look pitch
 * yaw", "stick" and "trigger" lines and advance simulated frames. They then check the transform,
 * the animator's Speed, the footstep audio, the score, the player list, the GUI labels and the
 * console output. MushroomAhead moves the only mushroom into the walking path. Several tests wait
 * a second or two before acting, because a mushroom touched earlier scores nothing.
 */
using UnityEngine;
using static Phone;

public class PlayTests
{
	/// <summary>
	/// Walking is judged only by whether the player's AudioSource is playing.
	/// </summary>
	static bool Walking(GameObject me) => me.GetComponent<AudioSource>().isPlaying;

	static MushroomCollectable MushroomAhead(GameObject me)
	{
		var mushroom = Mushrooms.Single();
		// Two units along +z lie straight ahead at yaw 0, which is reached within a second at the
		// three units a second measured below.
		mushroom.transform.position = me.transform.position + new Vector3(0, 0, 2);
		return mushroom;
	}

	[Fact]
	public void SinglePlayerSpawnsAtASpawnPointHidesTheMenuAndAddsAMushroom()
	{
		var me = SinglePlayer();
		Assert.Contains(me.transform.position, Object.FindObjectsOfType<SpawnPoint>().Select(s => s.transform.position));
		Assert.Null(Find("UI"));
		Assert.Single(Mushrooms);
	}

	[Fact]
	public void StickMovesAlongTheHeadDirection()
	{
		var me = SinglePlayer();
		var start = me.transform.position;
		me.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
		// With the body turned to 90 and the head at yaw 0, stick -1 for 30 frames must cover
		// about 5 units along +x and none along z, roughly ten units a second.
		Do("look 0 0", "stick -1");
		Seconds(0.5f);
		Assert.InRange(me.transform.position.x - start.x, 4.5f, 5.5f);
		Assert.Equal(start.z, me.transform.position.z, 3);
	}

	[Fact]
	public void TriggerTogglesWalkingWithItsSoundAndSpeed()
	{
		var me = SinglePlayer();
		var start = me.transform.position;
		Do("trigger");
		Seconds(1);
		Assert.True(Walking(me));
		Assert.Equal(0.2f, Speed(me));
		// Sixty frames of walking must cover about 3 units, so walking runs at three units a
		// second.
		Assert.InRange(me.transform.position.z - start.z, 2.9f, 3.1f);
		Do("trigger");
		Assert.False(Walking(me));
		Assert.Equal(0f, Speed(me));
	}

	[Fact]
	public void LookingDownWalksAloneOrWithAPull()
	{
		var me = SinglePlayer();
		var walk = me.GetComponent<Autowalk>();
		walk.walkWhenTriggered = false;
		walk.walkWhenLookDown = true;
		// Each look is sent twice, giving two frames. Pitch 30 counts as looking down and 10 does
		// not. Once walkWhenTriggered is on, looking down alone no longer starts walking, a
		// trigger does, and looking up to -10 stops it.
		Do("look 30 0", "look 30 0");
		Assert.True(Walking(me));
		Do("look 10 0", "look 10 0");
		Assert.False(Walking(me));
		walk.walkWhenTriggered = true;
		Do("look 30 0", "look 30 0");
		Assert.False(Walking(me));
		Do("trigger");
		Assert.True(Walking(me));
		Do("look -10 0", "look -10 0");
		Assert.False(Walking(me));
	}

	[Fact]
	public void HeightStaysFixedAndAFallBelowOneResetsThePlayer()
	{
		var me = SinglePlayer();
		Seconds(2);
		Assert.Equal(2f, me.transform.position.y);
		me.GetComponent<Autowalk>().freezeYPosition = false;
		me.transform.position = new Vector3(3, 0.5f, 3);
		Frames(1);
		// The expected height, 2 minus 1/60, is the reset spot at height 2 lowered by one frame of
		// falling, because freezing is off.
		Assert.Equal(new Vector3(0, 2 - 1 / 60f, 0), me.transform.position);
	}

	[Fact]
	public void HeadPitchTiltsTheBodyAndHeadYawTurnsTheModel()
	{
		var me = SinglePlayer();
		Do("look 30 45");
		var body = me.GetComponentInChildren<roatey>().transform;
		var model = me.GetComponentInChildren<rotatechar>().transform;
		// The body takes the head's pitch and no yaw, while the model takes the yaw in world
		// space.
		Assert.Equal(30, body.localEulerAngles.x, 2);
		Assert.Equal(0, body.localEulerAngles.y, 2);
		Assert.Equal(45, model.eulerAngles.y, 2);
	}

	[Fact]
	public void WalkingIntoTheMushroomScoresPlaysItsSoundAndReplacesIt()
	{
		var mushroom = MushroomAhead(SinglePlayer());
		// Waiting two seconds before the trigger lets the touch score; the next test triggers at
		// once and scores 0.
		Seconds(2);
		var output = Capture();
		Do("trigger");
		Seconds(1);
		Assert.Contains("Sound: MushroomImpact", output.ToString());
		Assert.Equal(1, PhotonNetwork.player.GetScore());
		Assert.EndsWith(" : 1\n", List);
		Assert.NotEqual(mushroom, Mushrooms.Single());
		// The replacement must stand at one of the MushroomSpawn positions.
		Assert.Contains(Mushrooms.Single().transform.position, Object.FindObjectsOfType<MushroomSpawn>().Select(s => s.transform.position));
	}

	[Fact]
	public void AMushroomTouchedWithinTwoSecondsScoresNothingAndAStaleIdSpawnsNoExtraOne()
	{
		var mushroom = MushroomAhead(SinglePlayer());
		Do("trigger");
		Seconds(1);
		Assert.Equal(0, PhotonNetwork.player.GetScore());
		var server = Find("_SCRIPTS").GetComponent<ServerClass>();
		server.MasterDestroyMushroom(mushroom.photonView.viewID);
		// The second call uses a view ID that no longer exists, and it must still leave exactly
		// one mushroom.
		server.MasterDestroyMushroom(mushroom.photonView.viewID);
		Assert.Single(Mushrooms);
	}

	[Fact]
	public void HealthComesBackTenASecondAndTheGUIShowsIt()
	{
		SinglePlayer();
		ShootingScript.health = 50;
		Seconds(2.1f);
		// Health rises from 50 by ten a second; 2.1 seconds hold two whole seconds, so the label
		// reads 70.
		Assert.Equal(new[] { "False", "70" }, Engine.labels);
	}

	[Fact]
	public void ATriggerWhileAimingAtAPlayerShootsOncePerOnePointThreeSecondsAndDoesNotWalk()
	{
		var me = SinglePlayer();
		Seconds(1.5f);
		// A second player stands 5 units straight ahead, so the trigger aims at a player instead
		// of walking.
		PhotonNetwork.Instantiate("CardboardMain0", me.transform.position + new Vector3(0, 0, 5), Quaternion.identity, 0);
		var output = Capture();
		Do("trigger");
		Seconds(1);
		Do("trigger");
		// The two triggers are one second apart, under the 1.3 s interval, so only one shot is
		// printed.
		Assert.Equal(new[] { "Melons100" }, output.ToString().Split('\n').Where(l => l.StartsWith("Melons")));
		Assert.False(Walking(me));
	}
}
