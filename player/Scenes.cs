// The scenes that Unity would load, built in code: only the objects that the scripts look up, with
// blank placeholders for art and sound.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// These are built once and shared by every scene: GameManager gets all of them and the place
	/// command copies them. Each enum value has exactly one prefab.
	/// </summary>
	public static readonly Dictionary<ReusableObjectType, GameObject> Prefabs = MakePrefabs();

	/// <summary>
	/// Any name other than the three known scenes builds the editor scene.
	/// </summary>
	public static void Build(string scene)
	{
		switch (scene)
		{
			case "start": Start(); break;
			case "menu": Menu(); break;
			case "gameplay": Gameplay(); break;
			default: Editor(); break;
		}
	}

	private static GameObject Obj(string name, GameObject parent = null)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}

	private static T Add<T>(string name, GameObject parent = null) where T : Component, new()
	{
		return Obj(name, parent).AddComponent<T>();
	}

	private static GameObject Label(string name, GameObject parent)
	{
		return Add<SpriteText>(name, parent).gameObject;
	}

	/// <summary>
	/// The button stores only a script and a method name, and a tap invokes that method through
	/// Engine.Call.
	/// </summary>
	private static T Button<T>(string name, GameObject parent, MonoBehaviour script, string method) where T : UIButton, new()
	{
		var button = Add<T>(name, parent);
		button.scriptWithMethodToInvoke = script;
		button.methodToInvoke = method;
		return button;
	}

	private static UIButton Button(string name, GameObject parent, MonoBehaviour script, string method)
	{
		return Button<UIButton>(name, parent, script, method);
	}

	private static void Button(string name, GameObject parent, MonoBehaviour script, string method, StringsKeys key)
	{
		// The label is named after the button minus its first four characters, so "btn_Play" gets
		// "label_Play". AutoSetString with the given key goes on that label.
		Label("label_" + name.Substring(4), Button(name, parent, script, method).gameObject).AddComponent<AutoSetString>()._key = key;
	}

	/// <summary>
	/// Prefabs are made as assets first, so that their scripts never wake.
	/// </summary>
	private static GameObject Prefab(string name)
	{
		return Engine.Asset(new GameObject(name));
	}

	private static GameObject Prefab<T>(string name) where T : Component, new()
	{
		var prefab = Prefab(name);
		prefab.AddComponent<T>();
		return prefab;
	}

	private static Dictionary<ReusableObjectType, GameObject> MakePrefabs()
	{
		var prefabs = new Dictionary<ReusableObjectType, GameObject>();
		// Every prefab gets a Collider. The type then picks one of three setups: ball, star, or
		// other reusable object.
		foreach (ReusableObjectType type in Enum.GetValues(typeof(ReusableObjectType)))
		{
			var prefab = Prefab(type.ToString());
			var collider = prefab.AddComponent<Collider>();
			if (type == ReusableObjectType.BallPool || type == ReusableObjectType.BallStreet)
			{
				// The Ball tag is how Player's Touch and Show find the ball. Show also needs the
				// Rigidbody to read its velocity.
				prefab.tag = "Ball";
				prefab.AddComponent<Rigidbody>();
				prefab.AddComponent<Ball>();
			}
			else if (type == ReusableObjectType.Star)
			{
				collider.isTrigger = true;
				prefab.AddComponent<Star>();
			}
			else
			{
				// Every type other than the balls and the star records its type on a
				// BasicReusableObject.
				prefab.AddComponent<BasicReusableObject>()._reusableObjectType = type;
				// Holes are triggers with a child EndCollider trigger. The child is tagged
				// EndStreet for HoleStreet and EndPool for Hole and HolePool.
				if (type == ReusableObjectType.Hole || type == ReusableObjectType.HolePool || type == ReusableObjectType.HoleStreet)
				{
					collider.isTrigger = true;
					prefab.AddComponent<TerrainHole>();
					var end = Obj("EndCollider", prefab);
					end.tag = type == ReusableObjectType.HoleStreet ? "EndStreet" : "EndPool";
					end.AddComponent<Collider>().isTrigger = true;
				}
				else
				{
					// Every remaining type is tagged Block.
					prefab.tag = "Block";
				}
			}
			prefabs[type] = prefab;
		}
		return prefabs;
	}

	private static void Start()
	{
		var manager = Obj("GameManager");
		// One child is made per GameManager field whose name starts with FX_. These children exist
		// before the GameManager component is added, so its Awake can find each one by that name.
		foreach (var fx in typeof(GameManager).GetFields().Where(f => f.Name.StartsWith("FX_")))
		{
			var sound = Obj(fx.Name, manager);
			sound.AddComponent<AudioSource>();
			// Each sound holds a single blank clip.
			sound.AddComponent<DefaultFX>()._fxs = new[] { new AudioClip { name = "blank" } };
		}
		// GameManager receives every prefab, which it later hands to the reusable-object factory.
		manager.AddComponent<GameManager>()._prefabs = Prefabs.Values.ToArray();
		Add<GoToMenuScript>("GoToMenuScript");
	}

	private static void Menu()
	{
		var panels = Obj("PanelManager");
		panels.AddComponent<UIPanelManager>();

		var main = Obj("MainPanel", panels);
		var script = Add<MainScript>("MainScript", main);
		// Only CallJavaCode, IABAndroidManager and Music carry a script. The other prefabs are
		// bare objects.
		script._callJavaCode = Prefab<CallJavaCode>("CallJavaCode");
		script._tapjoyPlugin = Prefab("TapjoyPlugin");
		script._chartBoostAndroidManager = Prefab("ChartBoostManager");
		script._adMobManager = Prefab("AdMobManager");
		script._iABAndroidManager = Prefab<IABAndroidManager>("IABAndroidManager");
		script._googleAnalytics = Prefab("GoogleAnalytics");
		script._facebookManager = Prefab("FacebookManager");
		script._twitterAndroidManager = Prefab("TwitterManager");
		script._musicPrefab = Prefab<Imortal>("Music");

		var panel = Obj("ps_Panel", main);
		Button<UIStateToggleBtn>("tb_Sounds", panel, script, "SoundEvent");
		Label("label_MissionsDone", panel);
		Label("label_LevelsDone", panel);
		Label("label_Coins", panel);
		// Each ranking object gets its own child named lbl_Value.
		foreach (var rank in new[] { "lbl_LevelRanking", "lbl_MissionRanking", "lbl_StarRanking" }) Label("lbl_Value", Obj(rank, main));
		Add<PackedSprite>("ps_Logo", main);
		Button("btn_Play", main, script, "PlayEvent", StringsKeys.PlayButton);
		Button("btn_MoreGames", main, script, "MoreGamesEvent", StringsKeys.MoreGamesButton);
		Button("btn_Credits", main, script, "CreditsEvent", StringsKeys.CreditsButton);
		Button("btn_RemoveAds", main, script, "RemoveAdsEvent", StringsKeys.RemoveAdsButton);

		var credits = Obj("Credits", panels);
		var creditsScript = Add<CreditsScript>("CreditsScript", credits);
		Button("btn_Back", credits, creditsScript, "BackEvent");
		Button("btn_Facebook", credits, creditsScript, "FacebookEvent");
		Button("btn_Twitter", credits, creditsScript, "TwitterEvent");

		// Leaving the loading panel goes to the gameplay scene.
		Add<LoadingScript>("LoadingScript", Obj("Loading", panels))._goTo = "gameplay";

		// The menu and gameplay scenes both get the popup and the UI manager.
		Popup();
		UI();
	}

	private static void Popup()
	{
		var root = Obj("Popup");
		var script = Add<PopupScript>("PopupScript", root);
		Label("TitleLabel", root);
		Label("ContentLabel", root);
		// Each side gets a button that calls the PopupScript method named after it, such as
		// LeftClick, plus a child label. Player's Frame reads these exact names when printing a
		// popup.
		foreach (var side in new[] { "Left", "Center", "Right" }) Label(side + "Label", Button(side + "Button", root, script, side + "Click").gameObject);
		Obj("PopupCamera", root);
		Add<PackedSprite>("BlackBackground", root);
	}

	private static void UI()
	{
		// GameManager's ScreenWidth reads the camera of the first entry, UICamera.
		Add<UIManager>("UIManager").uiCameras = new[] { "UICamera", "PopupUICamera" }.Select(c => new EZCameraSettings { camera = Add<Camera>(c) }).ToArray();
	}

	private static void Records(GameObject panel)
	{
		Label("label_Name", panel);
		// This makes label_Mission01 to label_Mission03, each with its own check sprite named
		// ps_Check01 to ps_Check03.
		for (var i = 1; i <= 3; i++) Add<PackedSprite>("ps_Check0" + i, Label("label_Mission0" + i, panel));
		Label("label_Time", panel);
		Label("label_Hits", panel);
		Label("label_Stars", panel);
	}

	private static void Gameplay()
	{
		var hud = Obj("HUD");
		hud.AddComponent<UIPanelManager>();

		var play = Obj("GamePlay", hud);
		var hudScript = Add<HUDScript>("HUDScript", play);
		Label("label_Clock", play);
		Label("label_Hits", play);
		Label("label_Stars", Add<PackedSprite>("ps_Star", play).gameObject);
		Button("btn_Pause", play, hudScript, "PauseEvent");

		var start = Obj("LevelStart", hud);
		var startScript = Add<LevelStartScript>("LevelStartScript", start);
		// The level start and level clear panels share this set of labels.
		Records(start);
		Button("btn_Play", start, startScript, "PlayEvent");
		Button("btn_Menu", start, startScript, "MenuEvent");

		var clear = Obj("LevelClear", hud);
		var clearScript = Add<LevelClearScript>("LevelClearScript", clear);
		Records(clear);
		Label("lbl_Tip", clear);
		Label("label_TimeRecord", clear);
		Label("label_HitsRecord", clear);
		Label("label_StarsRecord", clear);
		Button("btn_Next", clear, clearScript, "NextEvent");
		Button("btn_Retry", clear, clearScript, "RetryEvent");
		Button("btn_Menu", clear, clearScript, "MenuEvent");

		var pause = Obj("Pause", hud);
		var pauseScript = Add<PauseScript>("PauseScript", pause);
		Button("btn_Resume", pause, pauseScript, "ResumeEvent");
		Button("btn_Retry", pause, pauseScript, "RetryEvent");
		Button("btn_Menu", pause, pauseScript, "MenuEvent");
		// The pause panel's sound toggle calls SoundEvent on HUDScript, not on PauseScript.
		Button<UIStateToggleBtn>("tb_Sound", pause, hudScript, "SoundEvent");

		Popup();
		UI();
		Add<GamePlayCamera>("Main Camera");
		Obj("Level");
		Add<Collider>("Floor3D");
		Add<ParticleSystem>("ParticleSystem");
		Add<GUIText>("LevelText");
	}

	/// <summary>
	/// This is the level-editor scene: a camera, a light, an empty Level and the CreateLevelButton
	/// script.
	/// </summary>
	private static void Editor()
	{
		Add<Camera>("Main Camera");
		Obj("DirectionalLight");
		Obj("Level");
		Add<CreateLevelButton>("CreateLevelButton");
	}
}
