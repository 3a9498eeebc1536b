/*
 * Plays the dungeon and lanes scenes end to end through Host: each test starts with PlayerPrefs
 * deleted and the dungeon loaded, sends commands or touches, and checks the player's cell, the
 * game state, the record labels and the sound and effect lines printed to the console. Tests share
 * static state, such as the console, the Random generator, Engine.step and the prefs file, and the
 * assembly attribute keeps them from running side by side.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the game does, through the host's scenes and commands, each from empty PlayerPrefs.</summary>
public class GameTests
{
	protected Host host = new Host();

	public GameTests()
	{
		PlayerPrefs.DeleteAll();
		host.Load("dungeon");
	}

	/// <summary>Runs commands split by spaces ("wait 2" stays whole) and returns what they print.</summary>
	protected string Run(string commands)
	{
		var printed = new StringWriter();
		var screen = Console.Out;
		// Sounds and effects printed during a command, then the command's own result, all land in
		// printed in that order; the finally restores the real console even when a command throws.
		Console.SetOut(printed);
		try
		{
			// For "play wait 1 tap" this gives play, wait_1 and tap, and the underscore turns back
			// into a space; any other underscore in a command also becomes a space.
			foreach (var c in commands.Replace("wait ", "wait_").Split(' ', StringSplitOptions.RemoveEmptyEntries))
				printed.WriteLine(host.Run(c.Replace('_', ' ')));
		}
		finally { Console.SetOut(screen); }
		return printed.ToString();
	}

	/// <summary>Gives the LineBlockManager these block prefabs, as a designer would.</summary>
	protected void Blocks(params string[] names)
	{
		host.blocks.lines = names.Select(n => host.blockPrefabs[n]).ToArray();
		host.blocks.normalMax = names.Length - 1;
	}

	protected static Transform BlockAt(int z)
	{
		RaycastHit hit;
		// Casts down from height 3 over 10 units at x 0 on row z, Line layer only, and returns the
		// hit collider's parent; a row with no Line collider at x 0 gives null.
		return Physics.Raycast(new Ray(new Vector3(0f, 3f, z), Vector3.down), out hit, 10f, 1 << LayerMask.NameToLayer("Line")) ? hit.transform.parent : null;
	}

	/// <summary>The blocks after the tutorial, in the order they were built.</summary>
	IEnumerable<Transform> Built()
	{
		// Rows 5 to lastLineIndex minus one, e.g. 5 to 24 when it is 25; Distinct folds one
		// block's rows together in the order first met, and empty rows give a single null.
		return Enumerable.Range(5, host.blocks.lastLineIndex - 5).Select(BlockAt).Distinct();
	}

	Vector3 At { get { return host.player.transform.position; } }

	[Fact]
	public void PlayStartsARun()
	{
		string printed = Run("play wait 1");
		Assert.Equal(GAMESTATE.PLAYGAME, host.game.state);
		Assert.False(host.game.title.gameObject.activeSelf);
		Assert.Equal(new Vector3(4f, 0f, 0f), At);
		Assert.Contains("sound: GAME", printed);
		Assert.Equal("start(Clone)", BlockAt(-8).name);
		Assert.Equal("tutorial(Clone)", BlockAt(2).name);
		Assert.NotNull(BlockAt(12));
	}

	[Fact]
	public void HopsMoveQueueAndStopAtRocks()
	{
		Run("play up right right left back");
		Assert.Equal(new Vector3(5f, 0f, 0f), At);
		host.Touch(0f, 0f);
		host.Touch(0f, 0f);
		// Touches given with no frames between them are all carried out during the wait: two taps
		// take z to 2 and the (-200, 0) touch takes x back to 4.
		host.Touch(-200f, 0f);
		Run("wait 1");
		Assert.Equal(new Vector3(4f, 0f, 2f), At);
		Run("left left tap tap");
		// Two lefts reach x 2, but neither tap changes z: a hop into the blocked row ahead leaves
		// the player in place.
		Assert.Equal(new Vector3(2f, 0f, 2f), At);
	}

	[Fact]
	public void MovingFloorIsRidden()
	{
		Blocks("water", "water", "water", "water");
		Run("play tap tap tap tap tap");
		int floorLayer = 1 << LayerMask.NameToLayer("MoveFloor");
		while (Physics.OverlapSphere(new Vector3(4f, 0f, 6f), 0.2f, floorLayer).Length == 0) host.Frames(0.02f);
		Run("tap");
		float x = At.x;
		Assert.Equal(-0.25f, At.y, 3);
		Run("wait 0.5");
		Assert.NotEqual(x, At.x, 2);
		Assert.Equal(6f, At.z, 3);
		Assert.Equal(GAMESTATE.PLAYGAME, host.game.state);
		// A hop off the floor to a cell with no Line lands on that cell, and the camera follows.
		int line = 1 << LayerMask.NameToLayer("Line");
		// Turns off the first Line collider at the rounded x on row 7, so the next hop lands where
		// no Line is; indexing the empty array throws if none is found.
		Physics.OverlapSphere(new Vector3(Mathf.Round(At.x), -0.5f, 7f), 0.2f, line)[0].gameObject.SetActive(false);
		Run("tap");
		Assert.Equal(7f, At.z, 3);
		Assert.Equal(At + CameraManager.instance.offset, CameraManager.instance.transform.position);
	}

	[Fact]
	public void MovingFloorStartsBetweenItsPointsAndReachesThemAtLowFrameRates()
	{
		var floor = new GameObject("floor");
		floor.SetActive(false);
		var move = floor.AddComponent<MoveFloor>();
		move.movePos = new[] { new GameObject("from").transform, new GameObject("to").transform };
		// Only the first point is placed, at x 1.5; the second keeps a new object's position, so
		// the floor runs along x.
		move.movePos[0].position = new Vector3(1.5f, 0f, 0f);
		// The first point has the larger x: a random start still lies anywhere between the two.
		move.randomStart = true;
		move.speed = 0f;
		UnityEngine.Random.InitState(1);
		var starts = Enumerable.Range(0, 10).Select(i => { floor.SetActive(true); floor.SetActive(false); return floor.transform.position.x; }).ToList();
		Assert.Contains(starts, x => x < 1.4f);
		// The default speed at 30 frames a second takes steps longer than the arrival radius.
		move.randomStart = false;
		move.speed = 10f;
		// Engine.step is static, so the finally returns it to 0.02 for later tests.
		Engine.step = 1f / 30f;
		try
		{
			floor.SetActive(true);
			var xs = Enumerable.Range(0, 30).Select(i => { Engine.RunFrame(); return floor.transform.position.x; }).ToList();
			// At speed 10 and 1/30 s a frame, each step is about 0.33 units; some x after the
			// eighth frame must pass 1, toward the point at 1.5.
			Assert.Contains(xs.Skip(8), x => x > 1f);
		}
		finally { Engine.step = 0.02f; }
	}

	[Fact]
	public void ANewRunDropsTheLastRunsQueuedHopsAndSquash()
	{
		Blocks("fire", "fire", "fire", "fire");
		Run("play");
		for (int i = 0; i < 9; i++) host.Touch(0f, 0f);
		// (360, 640) is the middle of the 720 by 1280 Screen; the pointer stays held through the
		// death and is let go before the next play.
		Input.Press(new Vector3(360f, 640f, 0f));
		Assert.Contains("effect burn", Run("wait 3"));
		Input.Release(new Vector3(360f, 640f, 0f));
		Run("wait 1 play");
		Assert.Equal(new Vector3(4f, 0f, 0f), At);
		Assert.Equal(Vector3.one, host.player.transform.localScale);
	}

	[Fact]
	public void ScoreIsTheFurthestRowAndRaisesTheBest()
	{
		Blocks("tutorial", "tutorial", "tutorial", "tutorial");
		// Two taps reach row 2 and back returns to row 1, yet the score stays 2: the furthest row
		// counts.
		Run("play tap tap back");
		Assert.Equal(2, host.record.score);
		Assert.Equal(2, host.record.bestscore);
		Assert.True(host.record.bestScoreObj.activeSelf);
		Run("wait 12 play tap");
		Assert.Equal(1, host.record.score);
		Assert.Equal(2, host.record.bestscore);
		Assert.False(host.record.bestScoreObj.activeSelf);
		Run("tap tap");
		Assert.Equal("3", host.record.bestScoreLabel.text);
		Assert.True(host.record.bestScoreObj.activeSelf);
	}

	[Fact]
	public void BlocksComeWithEveryOtherCoinAndArePooled()
	{
		Blocks("rocks", "fire", "pits", "rocks");
		Run("play");
		var coins = Built().Select(b => b.GetComponent<LineBlock>().coin.gameObject.activeSelf).ToArray();
		Assert.True(coins.Length >= 4);
		// Block i shows its coin only when i is even and above 1: for six blocks, off, off, on,
		// off, on, off.
		Assert.All(coins.Select((c, i) => c == (i > 1 && i % 2 == 0)), Assert.True);
		var start = BlockAt(-5);
		int built = host.blocks.lastLineIndex;
		Run("left left left left tap tap tap tap tap tap tap tap");
		Assert.Null(BlockAt(-5));
		Assert.True(host.blocks.lastLineIndex > built);
		Run("wait 12 play");
		// Same checks identity: the next run puts the very start block back at row -5, and row 2
		// no longer holds the tutorial.
		Assert.Same(start, BlockAt(-5));
		Assert.NotEqual("tutorial(Clone)", BlockAt(2).name);
	}

	[Fact]
	public void WalkingIntoACoinAddsOne()
	{
		Blocks("tutorial", "tutorial", "tutorial", "tutorial");
		Run("play");
		var block = Built().ElementAt(2);
		var coin = block.GetComponent<LineBlock>().coin.position;
		// across is the row walked along before moving sideways: the row before the coin when the
		// coin lies one row past the block's z, else the coin's row; for a block at z 9 with its
		// coin at z 10, nine taps, the sideways moves, then one tap.
		int x = (int)coin.x, z = (int)coin.z, across = z - (int)block.position.z == 1 ? z - 1 : z;
		Run(string.Concat(Enumerable.Repeat("tap ", across)) + string.Concat(Enumerable.Repeat(x < 4 ? "left " : "right ", Math.Abs(x - 4))) + (across < z ? "tap" : ""));
		Assert.Equal("c1", host.record.coinLabel.text);
		Assert.False(block.GetComponent<LineBlock>().coin.gameObject.activeSelf);
	}

	[Fact]
	public void TimeLimitEndsTheRunAndGameOverShowsTheTitle()
	{
		string printed = Run("play wait 10.2 wait 0.5");
		Assert.Contains("sound: TRAP_10T", printed);
		Assert.Contains("WAITFORDEAD", printed);
		Assert.Contains("effect destroy 1", printed);
		printed = Run("wait 3");
		Assert.Equal(GAMESTATE.READY, host.game.state);
		Assert.Contains("sound: GAME stopped", printed);
		Assert.True(host.game.title.gameObject.activeSelf);
		Assert.Equal(3.5f, host.game.title.transform.position.y, 2);
		Run("play");
		Assert.Equal(GAMESTATE.PLAYGAME, host.game.state);
		Assert.True(host.player.body.activeSelf);
	}

	/// <summary>
	/// Each row fills all four block slots with one trap; the two pits rows differ only by two
	/// rights first, which turns the effect from magma into destroy 1.
	/// </summary>
	[Theory]
	[InlineData("fire", "tap tap tap tap tap tap", "DEATH_NORMAL", "burn")]
	[InlineData("pits", "tap tap tap tap tap tap", "DEATH_WATER", "magma")]
	[InlineData("pits", "right right tap tap tap tap tap tap", "DEATH_WATER", "destroy 1")]
	[InlineData("water", "left left left left tap tap tap tap tap tap", "DEATH_WATER", "water")]
	[InlineData("saw", "tap tap tap tap tap tap wait 1 wait 1 wait 1 wait 1 wait 1", "DEATH_NORMAL", "destroy 1")]
	[InlineData("stones", "tap tap tap tap tap tap wait 1 wait 1 wait 1 wait 1 wait 1 wait 1 wait 1", "DEATH_NORMAL", "destroy 1")]
	[InlineData("spears", "tap tap tap tap tap tap", "DEATH_NORMAL", "destroy 1")]
	public void EachTrapKills(string block, string moves, string sound, string effect)
	{
		Blocks(block, block, block, block);
		string printed = Run("play " + moves + " wait 0.5");
		Assert.Contains("sound: " + sound, printed);
		Assert.Contains("WAITFORDEAD", printed);
		Assert.Contains("effect " + effect, printed);
	}

	[Fact]
	public void SawSoundsOnlyNearTheCamera()
	{
		Blocks("saw", "saw", "saw", "saw");
		Assert.DoesNotContain("TRAP_SAWSTART", Run("play wait 3"));
		Assert.Contains("sound: TRAP_SAWSTART", Run("tap tap wait 5"));
	}

	[Fact]
	public void ShopWrapsBuysAndSelects()
	{
		Assert.Contains("shop 1/10", Run("shop"));
		Assert.Contains("shop 10/10", Run("prev"));
		Assert.Contains("shop 2/10", Run("next next"));
		Run("buy");
		Assert.False(host.record.HaveCharacter(1));
		Assert.Equal("no Select button is shown", Run("select").Trim());
		host.record.coin = 150;
		Run("buy");
		// c5c0 reads 50: the second character cost 100 of the 150 coins.
		Assert.Equal("c5c0", host.record.coinLabel.text);
		Run("select");
		Assert.Equal(GAMESTATE.PLAYGAME, host.game.state);
		Assert.False(host.game.shop.activeSelf);
		Assert.Equal(new[] { "mesh 2" }, host.player.playerMeshs.Where(m => m.activeSelf).Select(m => m.name));
	}

	[Fact]
	public void RecordsSurviveARestart()
	{
		host.record.coin = 120;
		string printed = Run("shop next buy select tap tap wait 12");
		Assert.Contains("effect destroy 2", printed);
		host = new Host();
		host.Load("dungeon");
		Assert.Equal(2, host.record.bestscore);
		// c2c0 reads 20 after the reload: the 120 given less the 100 the character cost.
		Assert.Equal("c2c0", host.record.coinLabel.text);
		Assert.Equal(1, (int)host.record.characterIndex);
		Assert.True(host.record.HaveCharacter(1));
	}

	[Fact]
	public void TitleAndShopModelsMove()
	{
		Assert.Equal(3.5f, host.game.title.transform.position.y, 2);
		Run("shop");
		var model = host.shopMenu.uiCharacter.characters[0].transform;
		float angle = model.localEulerAngles.z;
		Run("wait 0.5");
		Assert.NotEqual(angle, model.localEulerAngles.z, 1);
		Run("play");
		Assert.True(host.game.title.transform.position.y > 10f);
		Run("wait 1");
		Assert.False(host.game.title.gameObject.activeSelf);
	}

	[Fact]
	public void SideWallsKeepThePlayerOnTheStrip()
	{
		Run("play tap tap left left left left left left");
		// From (4, 0, 2) six lefts stop at x 0, and the eleven rights below stop at x 9: the strip
		// spans x 0 to 9.
		Assert.Equal(new Vector3(0f, 0f, 2f), At);
		Run("right right right right right right right right right right right");
		Assert.Equal(new Vector3(9f, 0f, 2f), At);
	}

	/// <summary>
	/// Each row starts at (4, 0, 2) after two taps; e.g. (30, 20) ends at (5, 0, 2), (0, -40) back
	/// at (4, 0, 1), and (1, 0) ahead like a tap.
	/// </summary>
	[Theory]
	[InlineData(0f, -20f, 4f, 3f)]
	[InlineData(0f, -40f, 4f, 1f)]
	[InlineData(30f, 20f, 5f, 2f)]
	[InlineData(-20f, 30f, 4f, 3f)]
	[InlineData(1f, 0f, 4f, 3f)]
	[InlineData(-2f, 0f, 3f, 2f)]
	public void SwipesAreClassedByTheirLargerTravel(float dx, float dy, float x, float z)
	{
		Run("play tap tap");
		host.Touch(dx, dy);
		Run("wait 0.5");
		Assert.Equal(new Vector3(x, 0f, z), At);
	}

	/// <summary>
	/// Each digit gets a c before it, leading zeros go and zero or less shows c0; seven digits put
	/// the top two in one group, so 1234567 shows c12 then c3 to c7.
	/// </summary>
	[Theory]
	[InlineData(0, "c0")]
	[InlineData(-5, "c0")]
	[InlineData(1203, "c1c2c0c3")]
	[InlineData(100000, "c1c0c0c0c0c0")]
	[InlineData(1234567, "c12c3c4c5c6c7")]
	public void CoinLabelDropsLeadingZeros(int coins, string label)
	{
		host.record.coin = coins;
		Assert.Equal(label, host.record.coinLabel.text);
	}

	[Fact]
	public void BlocksFollowThePassesAndTheOffset()
	{
		Blocks("rocks", "fire", "pits", "saw", "spears");
		host.blocks.normalMax = 3;
		host.blocks.offset = 5;
		Run("play");
		int last = host.blocks.lastLineIndex;
		// A call with last - 6 builds nothing, while each of the eight calls with lastLineIndex -
		// 5 adds a block, ten built in all.
		host.blocks.CreateNewLine(last - 6);
		Assert.Equal(last, host.blocks.lastLineIndex);
		for (int i = 0; i < 8; i++)
			host.blocks.CreateNewLine(host.blocks.lastLineIndex - 5);
		var names = Built().Select(b => b.name.Replace("(Clone)", "")).ToList();
		Assert.Equal(10, names.Count);
		Assert.Subset(new[] { "rocks", "fire", "pits" }.ToHashSet(), names.Take(3).ToHashSet());
		Assert.Equal(3, names.Take(3).Distinct().Count());
		Assert.Equal(5, names.Skip(3).Take(5).Distinct().Count());
		Assert.Equal(new[] { "saw", "spears" }, names.Skip(8).OrderBy(n => n));
	}

	[Fact]
	public void ContAngleTurnsByTheSideOfTheCross()
	{
		// Cross(right, up) is (0, 0, 1) and gives 90, Cross(right, down) is (0, 0, -1) and gives
		// 270; right and left cross to zero, and AngleDir gives 0.
		Assert.Equal(90f, host.player.ContAngle(Vector3.right, Vector3.up), 3);
		Assert.Equal(270f, host.player.ContAngle(Vector3.right, Vector3.down), 3);
		Assert.Equal(0, host.player.AngleDir(Vector3.right, Vector3.left, Vector3.forward));
	}

	[Fact]
	public void TestSitsOnTheArc()
	{
		var probe = new GameObject("arc probe").AddComponent<Test>();
		probe.t = 0.5f;
		host.Frames(0.02f);
		Assert.Equal(new Vector3(1f, 0.5f, 0f), probe.transform.position);
	}
	[Fact]
	public void LaneTrackBuildsRowsCarsWaterAndTrees()
	{
		// The layouts rest on the seeded generator, so these checks hold for seeds 4 and 2 with
		// System.Random's sequence.
		UnityEngine.Random.InitState(4);
		host.Load("lanes");
		Assert.NotNull(BlockAt(-10));
		Assert.NotNull(BlockAt(19));
		Assert.Null(BlockAt(20));
		Assert.All(Enumerable.Range(-10, 11), z => Assert.Equal(LINESTYLE.GREENLINE, BlockAt(z).GetComponent<Line>()._lineStyle));
		int obstacle = 1 << LayerMask.NameToLayer("StaticObstacle");
		Assert.Empty(Enumerable.Range(-2, 4).SelectMany(z => Enumerable.Range(0, 10).SelectMany(x => Physics.OverlapSphere(new Vector3(x, 1f, z), 0.3f, obstacle))));
		Run("play tap left left left tap");
		Assert.Equal(new Vector3(1f, 0f, 1f), At);
		Assert.Null(BlockAt(-10));
		Assert.NotNull(BlockAt(20));
		string printed = Run("right tap tap wait 0.5");
		Assert.Contains("effect water", printed);
		Assert.Null(BlockAt(-8));
		Assert.NotNull(BlockAt(22));

		var road = Enumerable.Range(-7, 30).First(z => BlockAt(z).GetComponent<Line>()._lineStyle == LINESTYLE.ROAD);
		var car = Enumerable.Range(-10, 30).SelectMany(x => Physics.OverlapSphere(new Vector3(x, 0f, road), 0.45f, ~0)).First(c => c.GetComponent<Car>() != null).transform;
		Vector3 from = car.position;
		Run("wait 0.5");
		Assert.NotEqual(from.x, car.position.x);
		Assert.Equal(from.z, car.position.z);
		// A destroyed car reads as false, so the loop ends once it is gone, after at most forty
		// one-second frames.
		for (int i = 0; i < 40 && car; i++)
			host.Frames(1f);
		Assert.False(car);

		UnityEngine.Random.InitState(2);
		host.Load("lanes");
		Assert.Contains("sound: DEATH_NORMAL", Run("play tap tap wait 1"));
	}

	[Fact]
	public void LaneStylesRunAtMostFiveAlike()
	{
		host.Load("lanes");
		var styles = Enumerable.Range(0, 3000).Select(i => host.lanes.GetStyle(false)).ToList();
		int run = 1, longest = 1;
		for (int i = 1; i < styles.Count; i++)
		{
			// A A B B B gives runs 1, 2, 1, 2, 3; the longest must be exactly 5 over 3000 unseeded
			// draws.
			run = styles[i] == styles[i - 1] ? run + 1 : 1;
			longest = Math.Max(longest, run);
		}
		Assert.Equal(5, longest);
		Assert.Equal(LINESTYLE.GREENLINE, host.lanes.GetStyle(true));
	}
}
