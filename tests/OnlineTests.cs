/*
 * Alice plays in this process and Bob plays in a Remote process, both reaching each other through
 * the Relay fixture that the whole class shares. Meet brings Alice online, starts Bob and waits
 * for exactly one other player. Tests then drive Bob with Send, read his screen with Show, and
 * poll this phone with Until. The using on each Remote ends a test only after Bob's player has
 * left.
 */
using UnityEngine;
using static Phone;

public class OnlineTests : IClassFixture<Relay>
{
	/// <summary>
	/// Splitting on the name plus a space gives one piece more than there are matches; "a X b X "
	/// split on "X " gives three pieces, so the count is 2.
	/// </summary>
	static int Count(string screen, string name) => screen.Split(name + " ").Length - 1;
	static string Nametag(GameObject player) => player.GetComponentInChildren<Nametag>().GetComponent<TextMesh>().text;
	/// <summary>
	/// Atan2(x, z) turns a direction into a yaw in degrees with +z as 0 and +x as 90, so (1, 0, 1)
	/// gives 45; the pitch is always 0.
	/// </summary>
	static string Look(Vector3 way) => $"look 0 {MathF.Atan2(way.x, way.z) * 180 / MathF.PI}";

	static Remote Meet()
	{
		Online("Alice");
		var bob = new Remote("Bob");
		Until(() => Others.Length == 1);
		return bob;
	}

	[Fact]
	public void ConnectShowsTheAdThenTheStatusGoesThroughConnecting()
	{
		Launch();
		var output = Capture();
		Do("press _SCRIPTS Connect");
		Assert.Contains("Ads: no ad service here", output.ToString());
		Assert.Equal("Connecting", Text("Stats"));
		Until(() => Text("Stats") == "Connected");
	}

	[Fact]
	public void ASecondPhoneJoinsTheSameRoomAndOnlyTheMasterAddsAMushroom()
	{
		using var bob = Meet();
		var screen = bob.Show("\"Alice\"");
		// Alice must have spawned at x -4, 0 or 4 at height 2. Bob's screen must list two players,
		// a single mushroom because only the master adds one, and no UI object.
		Assert.Matches(@"\nCardboardMain0 \((-4|0|4)\.00, 2\.00, 0\.00\)", screen);
		Assert.Equal(2, Count(screen, "CardboardMain0"));
		Assert.Equal(1, Count(screen, "MushroomCollectable"));
		Assert.Equal(0, Count(screen, "\nUI"));
		Assert.Single(Mushrooms);
	}

	[Fact]
	public void RemotePlayersFollowTheirOwnersMovesAndSpeed()
	{
		using var bob = Meet();
		var start = Others[0].transform.position;
		bob.Send("trigger");
		// The first trigger must show up on Alice's copy of Bob as speed 0.2 and more than one
		// unit of travel along z; the second must bring the speed back to 0.
		Until(() => Speed(Others[0]) == 0.2f && Others[0].transform.position.z > start.z + 1);
		bob.Send("trigger");
		Until(() => Speed(Others[0]) == 0);
	}

	[Fact]
	public void NametagsShowTheOwnersNames()
	{
		using var bob = Meet();
		Until(() => Nametag(Others[0]) == "Bob");
		bob.Show("\"Alice\"");
	}

	[Fact]
	public void BothPlayerListsShowBothNamesAndScores()
	{
		using var bob = Meet();
		Until(() => List == "Alice : 0\nBob : 0\n");
		bob.Show("\"Alice : 0 | Bob : 0\"");
	}

	[Fact]
	public void ANonMasterWalkingIntoTheMushroomScoresOnBothListsAndTheMasterReplacesIt()
	{
		using var bob = Meet();
		// Two real seconds pass first, since PlayTests show that a mushroom touched sooner scores
		// nothing.
		Live(2);
		var mushroom = Mushrooms.Single();
		bob.Send(Look(mushroom.transform.position - Others[0].transform.position), "trigger");
		Until(() => List == "Alice : 0\nBob : 1\n");
		Until(() => Mushrooms.Length == 1 && Mushrooms[0] != mushroom);
		bob.Show("\"Alice : 0 | Bob : 1\"");
	}

	[Fact]
	public void ShotsTakeFiftyAndAtZeroTheVictimRejoinsWithoutDoubledObjects()
	{
		using var bob = Meet();
		// Bob faces +x and holds the stick for about 0.3 s, then stops. The 0.5 s wait lets his
		// new position reach Alice before she aims.
		bob.Send("look 0 90", "stick -1");
		Live(0.3f);
		bob.Send("stick 0");
		Live(0.5f);
		var victim = Others[0];
		Do(Look(victim.transform.position - Me.transform.position));
		Frames(2);
		// The shots are 1.4 s apart, longer than the 1.3 s shot interval, and stop as soon as the
		// victim's object is gone; at 50 per shot, 100 health needs two hits.
		for (int shot = 0; shot < 8 && Others.Contains(victim); shot++)
		{
			Do("trigger");
			Live(1.4f);
		}
		Assert.Contains("Melons100", bob.Output);
		// After rejoining, Bob is a new object, so the wait is for a different object that carries
		// his nametag.
		Until(() => Others.Length == 1 && Others[0] != victim && Nametag(Others[0]) == "Bob");
		var screen = bob.Show("\"Alice\"");
		Assert.Equal(2, Count(screen, "CardboardMain0"));
		Assert.Equal(1, Count(screen, "MushroomCollectable"));
		Assert.Single(Mushrooms);
	}
}
