// The example host: it does the engine's part. It builds the scene that is loaded, as the engine's scene loader
// would, steps the player loop and sends the input a player would give, one command a line from standard input.
using System.Collections;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Seconds per step; a wait becomes whole steps, so "wait 2.5" runs 125 steps and "wait 0.1"
	/// runs 5.
	/// </summary>
	public const float Frame = 0.02f;
	/// <summary>
	/// Lets commands reach private fields and static members such as Instance, as well as public
	/// ones.
	/// </summary>
	const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	/// <summary>How long each array or list field is made, as far as the scripts index it.</summary>
	static readonly Dictionary<string, int> Lengths = new Dictionary<string, int> {
		["Clips"] = 1, ["Prices"] = 7, ["Titles"] = 7, ["Discription"] = 7, ["BuyButtons"] = 4, ["GreenOk"] = 4,
		["AllArmorsImages"] = 5, ["AllStatusImage"] = 3, ["AllScalersElements"] = 2, ["Items"] = 3, ["Bots"] = 3,
	};

	/// <summary>
	/// Hooks Build to every scene load; a static constructor runs before Main or before a test's
	/// first Program.Run.
	/// </summary>
	static Program()
	{
		SceneManager.sceneLoaded += scene => Build(scene.name);
	}

	public static void Main()
	{
		string line;
		// Reads to the end of input; a failing command prints "cannot", the line and the message,
		// and the loop goes on.
		while ((line = Console.ReadLine()) != null) {
			try {
				Run(line);
			} catch (Exception e) {
				Console.WriteLine("cannot " + line + ": " + e.Message);
			}
		}
	}

	public static void Run(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines whose first word starts with # are skipped.
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		switch (words[0]) {
		case "load":
			SceneManager.LoadScene(words[1]);
			break;
		case "call":
			// Chosen by name and by parameter count, which is the number of words after the third:
			// "call GlobalStats SetPlayerHp 80" needs one parameter; Send then matches the parsed
			// arguments' types.
			var (target, method) = Member(words[1], words[2], m => m is MethodInfo mi && mi.GetParameters().Length == words.Length - 3);
			var parameters = ((MethodInfo)method).GetParameters();
			Engine.Send(target, words[2], words.Skip(3).Select((w, i) => Parse(w, parameters[i].ParameterType)).ToArray());
			break;
		// The slider's setter runs onValueChanged, but only when the value differs.
		case "slide":
			((Slider)Field(words[1], words[2], out target).GetValue(target)).value = float.Parse(words[3], CultureInfo.InvariantCulture);
			break;
		case "set":
			// A bare field write with no callback; the following step's Update sees it.
			var field = Field(words[1], words[2], out target);
			field.SetValue(target, Parse(words[3], field.FieldType));
			break;
		case "pref":
			// A whole number is stored as an int and anything else, "0.5" included, as a string;
			// no step follows.
			string value = string.Join(' ', words.Skip(2));
			if (int.TryParse(value, out int number))
				PlayerPrefs.SetInt(words[1], number);
			else
				PlayerPrefs.SetString(words[1], value);
			return;
		case "net":
			// Any word but "on" turns the network off.
			Application.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			return;
		case "wait":
			// Rounded to whole steps, with no extra step after them.
			for (int i = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) / Frame); i > 0; i--)
				Engine.Step(Frame);
			return;
		case "show":
			// With no prefix every object is printed.
			foreach (var g in Engine.Objects.Where(g => g.name.StartsWith(words.Length > 1 ? words[1] : "")))
				Console.WriteLine(Describe(g));
			return;
		default:
			Console.WriteLine("unknown command: " + line);
			return;
		}
		// One frame after load, call, slide and set, so new objects get Awake and Start and Update
		// reacts at once.
		Engine.Step(Frame);
	}

	/// <summary>
	/// Exact name; no match throws.
	/// </summary>
	public static GameObject Find(string name) => Engine.Objects.First(g => g.name == name);

	/// <summary>One line: the name, on or off, then the text, colour, sprite, slider value and alpha it has.</summary>
	public static string Describe(GameObject g)
	{
		var parts = new List<string> { g.name, g.activeSelf ? "on" : "off" };
		foreach (var c in g.GetComponents<Component>()) {
			if (c is Text t) parts.Add($"text=\"{t.text}\"");
			if (c is Image i) parts.Add($"color={i.color} sprite={i.sprite?.name}");
			if (c is Slider s) parts.Add($"value={s.value.ToString(CultureInfo.InvariantCulture)}");
			if (c is CanvasGroup cg) parts.Add($"alpha={cg.alpha.ToString("0.00", CultureInfo.InvariantCulture)}");
		}
		return string.Join(' ', parts);
	}

	/// <summary>The member of a component of the named object or, where no object has that name, of the class of that name.</summary>
	static (object, MemberInfo) Member(string owner, string name, Func<MemberInfo, bool> fits)
	{
		// Components of every object with exactly that name; the first one with a fitting member
		// wins.
		var targets = Engine.Objects.Where(g => g.name == owner).SelectMany(g => g.GetComponents<Component>()).Cast<object>().ToList();
		var type = typeof(GameMenuControl).Assembly.GetType(owner);
		if (targets.Count == 0 && type != null)
			targets.Add(type.GetField("Instance", Members)?.GetValue(null) ?? type);
		foreach (var target in targets) {
			var member = (target as Type ?? target.GetType()).GetMember(name, Members).FirstOrDefault(fits);
			if (member != null)
				return (target is Type ? null : target, member);
		}
		throw new ArgumentException($"no {name} on {owner}");
	}

	static FieldInfo Field(string owner, string name, out object target)
	{
		var (found, field) = Member(owner, name, m => m is FieldInfo);
		target = found;
		return (FieldInfo)field;
	}

	/// <summary>
	/// Enums parse by member name; other types go through Convert with the invariant culture, so
	/// "0.4" becomes 0.4f.
	/// </summary>
	static object Parse(string text, Type type) => type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

	static T Add<T>(string name) where T : Component
	{
		var component = new GameObject(name).AddComponent<T>();
		Wire(component, name);
		return component;
	}

	/// <summary>Gives each public field that holds an object, a component, art or shop items its own new object, named owner.field.</summary>
	static void Wire(object owner, string prefix)
	{
		// Declared fields only, so inherited ones such as enabled and gameObject are not replaced.
		foreach (var field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
			string name = prefix + "." + field.Name;
			var type = field.FieldType;
			// Matched by field name alone; for example, HealthMenu.AllArmorsImages becomes five
			// elements named HealthMenu.AllArmorsImages[0] to [4].
			if (Lengths.TryGetValue(field.Name, out int length)) {
				var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = Enumerable.Range(0, length).Select(i => Make(element, $"{name}[{i}]")).ToArray();
				var array = Array.CreateInstance(element, length);
				items.CopyTo(array, 0);
				// A list gets the typed array through its constructor.
				field.SetValue(owner, type.IsArray ? array : Activator.CreateInstance(type, array));
			} else if (Make(type, name) is object made) {
				field.SetValue(owner, made);
			}
		}
	}

	static object Make(Type type, string name)
	{
		if (type == typeof(GameObject)) {
			var g = new GameObject(name);
			// These also get an Image, whose colour the shop tests read.
			if (name.EndsWith("EquipedImage"))
				g.AddComponent<Image>();
			return g;
		}
		if (typeof(Component).IsAssignableFrom(type))
			return new GameObject(name).AddComponent(type);
		// Art is a named Object, not a GameObject, so it never appears in Engine.Objects.
		if (type == typeof(Sprite) || type == typeof(AudioClip)) {
			var art = (UnityEngine.Object)Activator.CreateInstance(type);
			art.name = name;
			return art;
		}
		if (type == typeof(ItemsShop.Variant)) {
			var item = new ItemsShop.Variant();
			// Wired in turn, giving names such as ArmorShop.Items[1].PriceText.
			Wire(item, name);
			return item;
		}
		return null;
	}

	static void Build(string scene)
	{
		// Runs after LoadScene has destroyed every object; shared objects come first, and a scene
		// other than game2 or menu gets only those.
		Add<GlobalStats>("GlobalStats");
		// Named so that Play("click") finds it.
		Add<MySoundPlayer>("MySoundPlayer").Clips[0].name = "click";
		Add<AdController>("AdController");
		var settings = Add<GameSettingPanel>("GameSettingPanel");
		settings.Music.onValueChanged = value => settings.SetMusicVolume();
		settings.Sound.onValueChanged = value => settings.SetSoundVolume();
		Add<InappController>("InappController").NoNet.SetActive(false);
		if (scene == "game2") {
			// Nine texts, indexes 0 to 8, which the tests compare by index.
			Add<GameMenuControl>("GameMenuControl").Manual = new[] {
				"Drag the joystick to drive", "Great, the joystick steers your bot", "Drive up to the enemy bot", "Press attack to hit the bot",
				"Now smash the box", "Now smash the balloon", "Well done!", "Touch the screen to steer", "Hold the pedal to drive",
			};
			Add<NGameMenu>("NGameMenu");
			Add<WinLost>("WinLost");
			Add<LoadEnemys>("LoadEnemys").TutorBot.SetActive(false);
			Add<JoystickTutor>("JoystickTutor");
			Add<GUIControl>("GUIControl");
			Add<tutorColliderBot>("tutorColliderBot");
			Add<TutorLight>("TutorLight");
			Add<TutorBotHP>("TutorBotHP");
		} else if (scene == "menu") {
			Add<MenuController>("MenuController");
			Add<BotSelector>("BotSelector");
			var names = new Dictionary<string, string[]> {
				["Armor"] = new[] { "Plate", "Steel", "Titan" }, ["Weapon"] = new[] { "Saw", "Hammer", "Laser" }, ["Bots"] = new[] { "Rex", "Bolt", "Tank" },
			};
			foreach (var (type, items) in names) {
				var shop = Add<ItemsShop>(type + "Shop");
				shop.ItemType = type;
				shop.BuyStatusColor = new Color32(255, 255, 255, 255);
				shop.EquipStatusColor = new Color32(0, 200, 0, 255);
				for (int i = 0; i < items.Length; i++) {
					shop.Items[i].Name = items[i];
					// 100, 200 and 300 for items 0, 1 and 2.
					shop.Items[i].PaidPrice = 100 * (i + 1);
					shop.Items[i].SelectedWindow.SetActive(false);
				}
			}
			var health = Add<HealthMenu>("HealthMenu");
			health.Green = new Color32(0, 200, 0, 255);
			health.NormalColor = new Color32(255, 255, 255, 255);
			health.Yellow = new Color32(255, 200, 0, 255);
			health.Red = new Color32(220, 0, 0, 255);
		}
	}
}
