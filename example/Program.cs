// The game's start: a console host that builds a scene in code as the Unity scene would hold it,
// runs frames, turns typed commands into touches and button presses, and prints what the screen
// would show. Art is left out: objects are named boxes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DzLib;
using UnityEngine;

public class Host
{
	public GameManager game;
	public RecordManager record;
	public Player player;
	public ShopMenu shopMenu;
	public LineBlockManager blocks;
	public LineManager lanes;
	public PlayerDeadParticle effects;
	/// <summary>The dungeon's block prefabs, by name, to be handed to the LineBlockManager.</summary>
	public Dictionary<string, GameObject> blockPrefabs = new Dictionary<string, GameObject>();
	GameObject root, prefabs;

	/// <summary>Seconds of frames run after each command, long enough for a hop to land.</summary>
	public float settle = 0.4f;

	static readonly Vector3 center = new Vector3(360f, 640f, 0f);

	public static void Main(string[] args)
	{
		var host = new Host();
		host.Load(args.Length > 0 ? args[0] : "dungeon");
		Console.WriteLine(host.Status());
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			if (line.Trim() != "") Console.WriteLine(host.Run(line));
	}

	public string Run(string command)
	{
		var words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1] : "";
		bool titleShown = game.state == GAMESTATE.READY && game.title.gameObject.activeSelf;
		switch (words[0])
		{
			case "load":
				if (arg != "dungeon" && arg != "lanes") return "scenes: dungeon, lanes";
				Load(arg);
				break;
			case "play": if (!Press(titleShown, game.PlayGame)) return "no Play button is shown"; break;
			case "shop": if (!Press(titleShown, () => game.shop.SetActive(true))) return "no Shop button is shown"; break;
			case "prev": if (!Press(game.shop.activeSelf, shopMenu.LeftButton)) return "the shop is closed"; break;
			case "next": if (!Press(game.shop.activeSelf, shopMenu.RightButton)) return "the shop is closed"; break;
			case "buy": if (!Press(shopMenu.buyButton.activeInHierarchy, shopMenu.BuyCharacter)) return "no Buy button is shown"; break;
			case "select": if (!Press(shopMenu.selectButton.activeInHierarchy, shopMenu.UpdateCharacter)) return "no Select button is shown"; break;
			case "tap": Touch(0f, 0f); break;
			case "up": Touch(0f, 200f); break;
			case "back": Touch(0f, -200f); break;
			case "left": Touch(-200f, 0f); break;
			case "right": Touch(200f, 0f); break;
			case "wait":
				float seconds;
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "wait SECONDS";
				Frames(seconds);
				break;
			case "view": return View() + Status();
			default: return "commands: play shop prev next buy select tap up left right back wait view load quit";
		}
		Frames(settle);
		return Status();
	}

	/// <summary>A button press: the pointer goes down and up over the UI, and the button's handler runs.</summary>
	bool Press(bool shown, Action handler)
	{
		if (!shown) return false;
		UICamera.isOverUI = true;
		Input.Press(center);
		handler();
		Engine.RunFrame();
		Input.Release(center);
		Engine.RunFrame();
		UICamera.isOverUI = false;
		return true;
	}

	/// <summary>A touch at the screen's centre, released there or dx, dy pixels off.</summary>
	public void Touch(float dx, float dy)
	{
		Input.Press(center);
		Engine.RunFrame();
		Input.Release(center + new Vector3(dx, dy, 0f));
		Engine.RunFrame();
	}

	public void Frames(float seconds)
	{
		for (float t = 0f; t < seconds - 0.001f; t += Engine.step) Engine.RunFrame();
	}

	public string Status()
	{
		Vector3 p = player.transform.position;
		var shown = effects.particles.Concat(effects.destroyParticle).Where(e => e.activeSelf).Select(e => e.name);
		return string.Format(CultureInfo.InvariantCulture, "{0} at ({1:0.##}, {2:0.##}, {3:0.##}) score {4} best {5}{6} coins {7} character {8}{9}{10}",
			game.state, p.x, p.y, p.z, record.score, record.bestscore, record.bestScoreObj.activeSelf ? " (new best)" : "",
			record.coinLabel.text, record.characterIndex + 1, game.shop.activeSelf ? " shop " + shopMenu.textLabel.text : "",
			shown.Any() ? " effect " + string.Join(", ", shown) : "");
	}

	/// <summary>The rows around the player from above, columns 0 to 9: @ player, # obstacle,
	/// = moving floor, c coin, x kill zone, . floor, blank nothing.</summary>
	public string View()
	{
		var text = new StringBuilder();
		int px = Mathf.RoundToInt(player.transform.position.x), pz = Mathf.RoundToInt(player.transform.position.z);
		for (int z = pz + 6; z >= pz - 2; z--)
		{
			text.Append(z.ToString().PadLeft(4)).Append(" |");
			for (int x = 0; x < 10; x++) text.Append(x == px && z == pz ? '@' : Cell(x, z));
			text.Append("|\n");
		}
		return text.ToString();
	}

	static char Cell(int x, int z)
	{
		var found = Physics.OverlapSphere(new Vector3(x, 0f, z), 0.45f, ~0);
		Func<string, bool> layer = name => found.Any(c => c.gameObject.layer == LayerMask.NameToLayer(name));
		if (layer("StaticObstacle")) return '#';
		if (layer("MoveFloor")) return '=';
		if (found.Any(c => c.GetComponent<Coin>() != null)) return 'c';
		if (found.Any(c => c.GetComponent<PlayerDead>() != null || c.GetComponent<Saw>() != null)) return 'x';
		return layer("Line") ? '.' : ' ';
	}

	public void Load(string scene)
	{
		Engine.Clear();
		UICamera.isOverUI = false;
		root = new GameObject(scene);
		root.SetActive(false);
		prefabs = Make("prefabs", root.transform, Vector3.zero);
		prefabs.SetActive(false);
		BuildCommon();
		if (scene == "lanes") BuildLanes(); else BuildDungeon();
		root.SetActive(true);
		Frames(1f);
	}

	GameObject Make(string name, Transform parent, Vector3 local)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = local;
		return go;
	}

	static BoxCollider Box(GameObject go, string layer, Vector3 center, Vector3 size, bool trigger = false)
	{
		if (layer != null) go.layer = LayerMask.NameToLayer(layer);
		var box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static T Trigger<T>(GameObject go, Vector3 center, Vector3 size) where T : MonoBehaviour, new()
	{
		Box(go, null, center, size, true);
		return go.AddComponent<T>();
	}

	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	static readonly Material[] materials = { new Material { name = "stone" }, new Material { name = "moss" } };

	GameObject[] Children(Transform parent, string name, int count)
	{
		return Enumerable.Range(1, count).Select(i => Make(name + " " + i, parent, Vector3.zero)).ToArray();
	}

	void BuildCommon()
	{
		var camera = Make("camera", root.transform, Vector3.zero);
		camera.AddComponent<CameraManager>();
		var sound = Make("sound", camera.transform, Vector3.zero);
		var sounds = sound.AddComponent<SoundManager>();
		sounds.mainAudio = sound.AddComponent<AudioSource>();
		sounds.musics = new[] { Clip("GAME") };
		sounds.sfx = Enum.GetNames(typeof(SFX)).Select(Clip).ToArray();
		sounds.sfx2dObj = Make("sfx", sound.transform, Vector3.zero);
		for (int i = 0; i < 4; i++) sounds.sfx2dObj.AddComponent<AudioSource>();

		var ui = Make("ui", root.transform, Vector3.zero);
		record = ui.AddComponent<RecordManager>();
		record.scoreText = Make("score", ui.transform, Vector3.zero).AddComponent<UILabel>();
		record.bestScoreLabel = Make("best score", ui.transform, Vector3.zero).AddComponent<UILabel>();
		record.coinLabel = Make("coins", ui.transform, Vector3.zero).AddComponent<UILabel>();
		record.bestScoreObj = Make("new best marker", ui.transform, Vector3.zero);

		var effectsObj = Make("effects", root.transform, Vector3.zero);
		effects = effectsObj.AddComponent<PlayerDeadParticle>();
		effects.particles = new[] { "water", "magma", "burn" }.Select(n => Make(n, effectsObj.transform, Vector3.zero)).ToArray();
		effects.destroyParticle = Children(effectsObj.transform, "destroy", 7);

		game = Make("game", root.transform, Vector3.zero).AddComponent<GameManager>();
		game.startPos = new Vector3(4f, 0f, 0f);

		var playerObj = Make("player", root.transform, game.startPos);
		playerObj.tag = "Player";
		playerObj.AddComponent<Rigidbody>();
		Box(playerObj, null, new Vector3(0f, 0.5f, 0f), new Vector3(0.6f, 0.8f, 0.6f));
		player = playerObj.AddComponent<Player>();
		player.body = Make("body", playerObj.transform, Vector3.zero);
		player.playerMeshs = Children(player.body.transform, "mesh", 10);
		var spear = Make("spear", playerObj.transform, Vector3.up * 20f);
		spear.SetActive(false);
		player.sd = spear.AddComponent<SpeareDown>();

		var title = Make("title", root.transform, new Vector3(4.5f, 15f, 6f));
		game.title = title.AddComponent<MeshMove>();

		game.shop = Make("shop", root.transform, Vector3.zero);
		game.shop.SetActive(false);
		shopMenu = game.shop.AddComponent<ShopMenu>();
		shopMenu.textLabel = Make("shop label", game.shop.transform, Vector3.zero).AddComponent<UILabel>();
		shopMenu.buyButton = Make("buy", game.shop.transform, Vector3.zero);
		shopMenu.selectButton = Make("select", game.shop.transform, Vector3.zero);
		var models = Make("models", game.shop.transform, Vector3.zero);
		shopMenu.uiCharacter = models.AddComponent<UICharacterCamera>();
		shopMenu.uiCharacter.characters = Children(models.transform, "model", 10);
		foreach (var model in shopMenu.uiCharacter.characters) model.AddComponent<RotateCharacter>();

		foreach (float x in new[] { -1f, 10f })
		{
			var wall = Make("side wall", root.transform, new Vector3(x, 0f, 0f));
			Box(wall, "StaticObstacle", new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 3f));
			wall.AddComponent<SideBlock>();
		}
	}

	/// <summary>The dungeon: a LineBlockManager chaining block prefabs that hold every trap between them.</summary>
	void BuildDungeon()
	{
		var manager = Make("blocks", root.transform, Vector3.zero);
		blocks = manager.AddComponent<LineBlockManager>();
		blocks.offset = 20;
		blocks.normalMax = 5;
		blocks.startlines = Block("start", Enumerable.Repeat("..........", 10).ToArray());
		for (int x = 0; x < 10; x++)
			Cell(blocks.startlines, '#', new Vector3(x, 0f, -1f), null, null);
		blocks.startlines.GetComponent<LineBlock>().walls = blocks.startlines.transform.GetComponentsInChildren<WallUpdater>();
		blocks.tutorial = Block("tutorial", "..........", "..#....#..", "..........");
		blocks.lines = new[]
		{
			Block("rocks", "..........", ".o..#..o..", "..........", "..#....#..", ".........."),
			Block("fire", "..........", "...ff.....", ".........."),
			Block("water", "..........", "wwww=wwwww", "..........", "w=wwwwwwww", ".........."),
			Block("pits", "..........", "...mm.pp..", ".........."),
			Block("saw", "..........", "s.........", ".........."),
			Block("stones", "..........", "b.........", ".........."),
			Block("spears", "..........", "....t.....", ".........."),
		};
	}

	/// <summary>A block prefab from rows of ten cells, the first row nearest: . floor, o floor and
	/// coin spot, # rock, f fire, w water, = moving floor on water, m magma, p pit, s saw,
	/// b stone balls, t spear trap.</summary>
	GameObject Block(string name, params string[] rows)
	{
		var block = Make(name, prefabs.transform, Vector3.zero);
		var line = block.AddComponent<LineBlock>();
		var bricks = new List<BrickMaterial>();
		var spots = new List<Transform>();
		for (int r = 0; r < rows.Length; r++)
			for (int x = 0; x < 10; x++)
				Cell(block, rows[r][x], new Vector3(x, 0f, r), bricks, spots);
		var coin = Make("coin", block.transform, Vector3.zero);
		Trigger<Coin>(coin, Vector3.zero, Vector3.one * 0.5f);
		line.coin = coin.transform;
		line.lineCount = rows.Length;
		line.bricks = bricks.ToArray();
		line.walls = block.transform.GetComponentsInChildren<WallUpdater>();
		line.coinAble = spots.ToArray();
		blockPrefabs[name] = block;
		return block;
	}

	GameObject Cell(GameObject block, char kind, Vector3 at, List<BrickMaterial> bricks, List<Transform> spots)
	{
		var cell = Make(kind.ToString(), block.transform, at);
		if ("wm=p".IndexOf(kind) >= 0)
		{
			Box(cell, "Line", new Vector3(0f, -1f, 0f), Vector3.one);
			Trigger<PlayerDead>(Make("kill zone", cell.transform, Vector3.zero), new Vector3(0f, -0.65f, 0f), new Vector3(0.9f, 0.7f, 0.9f)).deadStyle =
				kind == 'm' ? DEADSTYLE.MAGMA : kind == 'p' ? DEADSTYLE.DESTROYLIKEWATER : DEADSTYLE.WATER;
			if (kind == '=') MovingFloor(block, at);
			return cell;
		}
		Box(cell, "Line", new Vector3(0f, -0.5f, 0f), Vector3.one);
		switch (kind)
		{
			case '.':
			case 'o':
				cell.AddComponent<Renderer>();
				var brick = cell.AddComponent<BrickMaterial>();
				brick.materials = materials;
				bricks.Add(brick);
				if (kind == 'o') spots.Add(cell.transform);
				break;
			case '#':
				var rock = Make("rock", cell.transform, Vector3.zero);
				Box(rock, "StaticObstacle", Vector3.up, new Vector3(0.8f, 2f, 0.8f));
				rock.AddComponent<Renderer>();
				rock.AddComponent<WallUpdater>().materials = materials;
				break;
			case 'f':
				var fire = Make("fire", cell.transform, Vector3.zero);
				Trigger<PlayerDead>(fire, new Vector3(0f, 0.5f, 0f), new Vector3(0.8f, 1f, 0.8f)).deadStyle = DEADSTYLE.BURN;
				fire.AddComponent<ParticleSystem>();
				break;
			case 's':
				var saw = Trigger<Saw>(Make("saw", block.transform, at + Vector3.up * 0.5f), Vector3.zero, Vector3.one * 0.8f);
				saw.sawInfo = new SawInfo { way = new[] { new Vector3(0f, 0.5f, at.z), new Vector3(9f, 0.5f, at.z) }, time = new[] { 0.5f, 0.5f }, speed = new[] { 0.5f, 0.5f } };
				Make("blade", saw.transform, Vector3.zero).AddComponent<RotateSaw>();
				break;
			case 'b':
				var balls = Make("stone balls", block.transform, Vector3.zero).AddComponent<StoneBall>();
				balls.startPos = Make("stone start", block.transform, new Vector3(-2f, 0f, at.z)).transform;
				balls.endPos = Make("stone end", block.transform, new Vector3(11f, 0f, at.z)).transform;
				balls.wayChange = new[] { cell.transform };
				balls.waitTime = 1f;
				balls.stone = Children(block.transform, "stone", 2).Select(stone =>
				{
					Trigger<PlayerDead>(stone, new Vector3(0f, 0.5f, 0f), Vector3.one * 0.8f).deadStyle = DEADSTYLE.DESTROY;
					stone.AddComponent<RotateStone>();
					return stone.transform;
				}).ToArray();
				break;
			case 't':
				var trap = Make("spear trap", cell.transform, Vector3.zero);
				Box(trap, null, new Vector3(0f, 0.5f, 0f), new Vector3(0.5f, 1f, 0.5f), true);
				var set = Make("spears", trap.transform, Vector3.zero).AddComponent<SpearSet>();
				set.spears = new[] { -0.2f, 0.2f }.Select(dx =>
				{
					var spear = Make("spear", set.transform, new Vector3(dx, 0f, 0f));
					Trigger<PlayerDead>(spear, Vector3.zero, new Vector3(0.2f, 2f, 0.2f)).deadStyle = DEADSTYLE.DESTROY;
					return spear.transform;
				}).ToArray();
				trap.AddComponent<SpearTrap>().spearSet = set;
				break;
		}
		return cell;
	}

	void MovingFloor(GameObject block, Vector3 at)
	{
		var from = Make("floor from", block.transform, new Vector3(at.x, -1.25f, at.z));
		var to = Make("floor to", block.transform, new Vector3(at.x < 5f ? 9f : 0f, -1.25f, at.z));
		var floor = Make("moving floor", block.transform, from.transform.localPosition);
		Box(floor, "MoveFloor", Vector3.up, new Vector3(0.9f, 0.6f, 0.9f));
		Box(Make("floor top", floor.transform, Vector3.zero), "Line", new Vector3(0f, 0.75f, 0f), new Vector3(0.9f, 0.5f, 0.9f));
		var move = floor.AddComponent<MoveFloor>();
		move.movePos = new[] { from.transform, to.transform };
		move.speed = 1f;
	}

	/// <summary>The lane track: a LineManager building rows of grass and trees, roads with cars, and water.</summary>
	void BuildLanes()
	{
		Func<string, float, GameObject> brick = (name, top) =>
		{
			var b = Make(name, prefabs.transform, Vector3.zero);
			Box(b, "Line", new Vector3(0f, top - 0.5f, 0f), Vector3.one);
			return b;
		};
		var water = brick("water", -0.3f);
		Trigger<PlayerDead>(Make("kill zone", water.transform, Vector3.zero), new Vector3(0f, -0.45f, 0f), new Vector3(0.9f, 0.7f, 0.9f)).deadStyle = DEADSTYLE.WATER;
		var db = Make("brick db", root.transform, Vector3.zero).AddComponent<BrickDB>();
		db.bricks = new[]
		{
			new BrickSet { game = new[] { brick("grass", 0f) }, bg = new[] { brick("grass bg", 0f) } },
			new BrickSet { game = new[] { brick("dark grass", 0f) }, bg = new[] { brick("dark grass bg", 0f) } },
			new BrickSet { game = new[] { brick("street", 0f), brick("street line", 0f) }, bg = new[] { brick("street bg", 0f), brick("street line bg", 0f) } },
			new BrickSet { game = new[] { water }, bg = new[] { water } },
		};
		var tree = Make("tree", prefabs.transform, Vector3.zero);
		Box(tree, "StaticObstacle", Vector3.up, new Vector3(0.8f, 2f, 0.8f));
		var decos = Make("deco db", root.transform, Vector3.zero).AddComponent<DecoDB>();
		decos.decos = new[] { tree };

		var car = Make("car", prefabs.transform, Vector3.zero);
		Trigger<PlayerDead>(car, new Vector3(0f, 0.5f, 0f), new Vector3(0.9f, 0.8f, 0.8f)).deadStyle = DEADSTYLE.DESTROY;
		car.AddComponent<Car>();

		var row = Make("line", prefabs.transform, Vector3.zero);
		var line = row.AddComponent<Line>();
		line.brickDB = db;
		line.decoDB = decos;
		line.carObj = new[] { car };
		line.instanceTime = 3f;
		lanes = Make("lines", root.transform, Vector3.zero).AddComponent<LineManager>();
		lanes.lineObject = row;
	}
}
