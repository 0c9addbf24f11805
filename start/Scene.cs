// The host's scene, in place of the scene file: the objects the game looks up by name, their
// components with public fields filled by child objects named after the fields, and the prefabs
// handed out through Resources.provider (arena panels and blank placeholder levels).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Scene
{
	public static List<GameObject> roots = new List<GameObject>();
	static Dictionary<Type, Component> singles = new Dictionary<Type, Component>();
	static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	static GameObject spawnPrefab, bulletPrefab;
	// Arrays that callers index by a fixed count; the others get 6 elements.
	static Dictionary<string, int> arrayLengths = new Dictionary<string, int> { { "titlePoints", 5 }, { "pointsImage", 5 }, { "levelTimeText", 3 } };

	public static void Build(bool editMode)
	{
		// The project's DOTween settings: tweens run on unscaled time, as the game's fades must while it
		// is paused at timeScale 0 (pause dialog, no-lives dialogs, the exit to the menu from them).
		DG.Tweening.DOTween.defaultTimeScaleIndependent = true;
		Root("_GAME_", typeof(Game), typeof(Globals), typeof(GameMaster), typeof(Economy));
		Root("GameTimeKeeper", typeof(GameTimeKeeper));
		Root("Main Camera", typeof(Camera), typeof(OrbitCamera)).tag = "MainCamera";
		Root("EventSystem", typeof(EventSystem));
		Root("Audio", typeof(Audio));
		Root("Ball", typeof(Rigidbody), typeof(SphereCollider), typeof(BallBehaviour));
		Root("BallGiro", typeof(BallGiro));
		Root("ConfigParams", typeof(ConfigParams));
		Root("SpriteManager", typeof(SpriteManager));
		Root("FadeToBlack", typeof(MeshFilter), typeof(MeshRenderer), typeof(FadeToBlack)).GetComponent<MeshRenderer>().material = new Material();
		Root("UI", typeof(UserInterface));
		Root("Tutorial Canvas", typeof(TutorialInterface));
		GameObject share = Root("ShareScreenshot", typeof(Camera), typeof(ShareScreenshot));
		share.GetComponent<ShareScreenshot>().cam = share.GetComponent<Camera>();
		// Fields of a type that one scene object holds point at it; the rest get children.
		foreach (GameObject go in roots)
			foreach (Component c in go.GetComponents<Component>())
				if (!(c is Transform) && !singles.ContainsKey(c.GetType()))
					singles[c.GetType()] = c;
		foreach (GameObject go in roots)
			foreach (Component c in go.GetComponents<Component>())
				Fill(c, 0);
		// What the scene file sets by hand: which reward each notification item stands for.
		DialogNotifications notifications = Scene.Find("UI").GetComponent<UserInterface>().dialogNotifications;
		notifications.notificationLives.notificationName = NotificationsManager.NotificationName.DailyReward;
		notifications.notificationFacebook.notificationName = NotificationsManager.NotificationName.Facebook;
		notifications.notificationTwitter.notificationName = NotificationsManager.NotificationName.Twitter;
		notifications.notificationRewardedAd.notificationName = NotificationsManager.NotificationName.RewardedAd;
		// The loading image is hidden until a purchase, an ad or a share shows it.
		Scene.Find("UI").GetComponent<UserInterface>().loadingImage.gameObject.SetActive(false);
		Resources.provider = Provide;
		foreach (GameObject go in roots)
			go.SetActive(true);
		if (editMode)
		{
			GameObject level = (GameObject)Object.Instantiate(Provide("LevelPrefabs/Level.01/Level.01", typeof(GameObject)));
			level.name = "LEVEL";
			roots.Add(level);
		}
	}

	static GameObject Root(string name, params Type[] types)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type t in types)
			go.AddComponent(t);
		roots.Add(go);
		return go;
	}

	// Fills the null inspector fields of a game component that point at objects, recursively.
	static void Fill(Component c, int depth)
	{
		if (depth > 4 || c.GetType().Namespace != null)
			return;
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType, e = t.IsArray ? t.GetElementType() : t;
			object v = f.GetValue(c);
			if (f.IsInitOnly || f.IsDefined(typeof(HideInInspector), true) || (c is ScrollLevels && f.Name == "arenas")
				|| !(IsPart(e) || IsAsset(e)) || (v != null && !(t.IsArray && ((Array)v).Length == 0)))
				continue;
			if (!t.IsArray)
			{
				f.SetValue(c, Make(c, f.Name, t, depth));
				continue;
			}
			Array a = Array.CreateInstance(e, arrayLengths.ContainsKey(f.Name) ? arrayLengths[f.Name] : 6);
			for (int i = 0; i < a.Length; i++)
				a.SetValue(Make(c, f.Name + "[" + i + "]", e, depth), i);
			if (c is ScrollLevels && f.Name == "layers")
				foreach (RectTransform layer in (RectTransform[])a)
					layer.gameObject.AddComponent<CanvasGroup>();
			f.SetValue(c, a);
		}
	}

	static bool IsPart(Type t)
	{
		return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
	}

	static bool IsAsset(Type t)
	{
		return t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Material) || t == typeof(Texture) || t == typeof(Texture2D);
	}

	static object Make(Component owner, string name, Type t, int depth)
	{
		if (IsAsset(t))
		{
			Object asset = (Object)Activator.CreateInstance(t == typeof(Texture) ? typeof(Texture2D) : t);
			asset.name = name;
			return asset;
		}
		if (singles.ContainsKey(t))
			return singles[t];
		GameObject go = Child(owner.gameObject, name, null);
		// Dialogs start hidden, as in the scene.
		if (typeof(GenericDialog).IsAssignableFrom(t) && t != typeof(ButtonNotifications) && t != typeof(NotificationItem))
			go.SetActive(false);
		if (t == typeof(GameObject))
			return go;
		if (typeof(Transform).IsAssignableFrom(t))
			return go.transform;
		Component c = go.AddComponent(t);
		// What the scene's objects hold beside the component a field names.
		if (c is Button)
		{
			go.AddComponent<Image>();
			Child(go, "icon", null).AddComponent<Image>();
		}
		else if (c is ScrollRectController)
		{
			go.AddComponent<Image>();
			go.AddComponent<ScrollRect>().content = Child(go, "content", null).AddComponent<Image>().rectTransform;
		}
		Fill(c, depth + 1);
		return c;
	}

	// Resources.provider: the prefabs the project holds under Resources/.
	static Object Provide(string path, Type type)
	{
		GameObject go = null;
		if (prefabs.ContainsKey(path))
			go = prefabs[path];
		else if (path == "ArenaLevels" || path == "ArenaSoon")
		{
			go = new GameObject(path);
			go.SetActive(false);
			Fill(go.AddComponent(path == "ArenaSoon" ? typeof(ArenaSoon) : typeof(ArenaLevel)), 0);
			Asset(go);
		}
		else if (path.StartsWith("LevelPrefabs/"))
			go = LevelPrefab(path.Substring(path.LastIndexOf('/') + 1));
		if (go == null)
			return null;
		prefabs[path] = go;
		return type != null && typeof(Component).IsAssignableFrom(type) ? (Object)go.GetComponent(type) : go;
	}

	static void Asset(GameObject go)
	{
		EngineLoop.MakeAsset(go);
		go.SetActive(true);
	}

	// A blank level: start, finish with its LevelEnd trigger, a checkpoint controller and the other level parts.
	static GameObject LevelPrefab(string name)
	{
		if (spawnPrefab == null)
		{
			spawnPrefab = new GameObject("ControllerCheckPointSpawn");
			spawnPrefab.SetActive(false);
			spawnPrefab.AddComponent<ControllerCheckPointSpawn>();
			Asset(spawnPrefab);
		}
		GameObject level = new GameObject(name);
		level.SetActive(false);
		Child(level, "Level Start", Vector3.zero);
		GameObject finish = Child(level, "Level Finish", new Vector3(0, 0, 20));
		finish.AddComponent<LevelEnd>();
		finish.AddComponent<BoxCollider>().isTrigger = true;
		GameObject cp = Child(level, "CheckPoint 1", new Vector3(0, 0, 10));
		ControllerCheckPoint controller = cp.AddComponent<ControllerCheckPoint>();
		controller.checkPointNumber = 1;
		controller.controllerSpawnPrefab = spawnPrefab;
		controller.triggerBox = Child(cp, "triggerBox", Vector3.zero);
		controller.triggerBox.AddComponent<BoxCollider>().isTrigger = true;
		controller.triggerBox.AddComponent<CheckPointOnContact>();
		controller.spawnPoint = Child(cp, "spawnPoint", new Vector3(0, 0.5f, 0));
		LevelParts(level);
		Asset(level);
		return level;
	}

	// The other level controllers, with their fields as a saved level prefab holds them: a ball spawn
	// point, two bullet-ball spawners (the second with the handle it was saved with) and a
	// camera-view box.
	static void LevelParts(GameObject level)
	{
		if (bulletPrefab == null)
		{
			bulletPrefab = new GameObject("BulletBall");
			bulletPrefab.SetActive(false);
			bulletPrefab.AddComponent<SphereCollider>();
			bulletPrefab.AddComponent<BulletBall>();
			Asset(bulletPrefab);
		}
		Child(level, "BallSpawnPoint", new Vector3(0, 0.5f, 2)).AddComponent<ControllerBallSpawnPoint>();

		ControllerBulletBallSpawner spawner = Child(level, "BulletBallSpawner", new Vector3(3, 0.5f, 5)).AddComponent<ControllerBulletBallSpawner>();
		spawner.bulletBall = bulletPrefab;
		spawner.bulletSpeed = 5;
		spawner.bulletRange = 10;

		GameObject s2 = Child(level, "BulletBallSpawner2", new Vector3(-3, 0.5f, 5));
		ControllerBulletBallSpawner2 spawner2 = s2.AddComponent<ControllerBulletBallSpawner2>();
		spawner2.bulletBall = bulletPrefab;
		spawner2.bulletSpeed = 5;
		spawner2.bulletRange = 10;
		spawner2.spawner = Child(s2, "spawner", new Vector3(0, 0, -4.5f));
		spawner2.receiver = Child(s2, "receiver", new Vector3(0, 0, 4.5f));
		spawner2.startPortal = Child(s2, "startPortal", new Vector3(0, 0, -5));
		spawner2.endPortal = Child(s2, "endPortal", new Vector3(0, 0, 5));
		GameObject handle = Child(level, "RC BulletBallSpawner2", new Vector3(-3, 0.5f, 5));
		handle.transform.localScale = new Vector3(1, 1, 10);
		spawner2.remoteControl = handle.AddComponent<RemoteControl>();
		spawner2.remoteControl.controller = spawner2;
		spawner2.remoteControl.scale = new Vector3(1, 1, 10);
		handle.AddComponent<PresetsBulletBallSpawner2>().bulletSpeed = 5;

		GameObject view = Child(level, "CameraView", new Vector3(0, 0, 15));
		ControllerCameraView camera = view.AddComponent<ControllerCameraView>();
		camera.viewType = CameraHorizontalFollowMode.Follow;
		camera.width = camera.lenght = 4;
		camera.height = 2;
		camera.cube = Child(view, "cube", Vector3.zero);
		camera.cube.transform.localScale = new Vector3(4, 2, 4);
		camera.cube.AddComponent<MeshFilter>();
		camera.cube.AddComponent<MeshRenderer>();
		camera.cube.AddComponent<BoxCollider>().isTrigger = true;
	}

	static GameObject Child(GameObject parent, string name, Vector3? localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		if (localPosition.HasValue)
			go.transform.localPosition = localPosition.Value;
		return go;
	}

	// Finds an object by name or by a path of names ("dialogPause/title"): active ones first.
	public static GameObject Find(string path)
	{
		string[] parts = path.Split('/');
		GameObject inactive = null;
		foreach (Transform t in All())
		{
			Transform found = t.name == parts[0] ? t : null;
			for (int i = 1; i < parts.Length && found != null; i++)
				found = found.Find(parts[i]);
			if (found != null && found.gameObject.activeInHierarchy)
				return found.gameObject;
			if (found != null && inactive == null)
				inactive = found.gameObject;
		}
		return inactive;
	}

	// Every transform of the scene in hierarchy order, inactive ones included.
	static List<Transform> All()
	{
		List<Transform> top = new List<Transform>(), all = new List<Transform>();
		foreach (GameObject go in roots)
			if (go && !top.Contains(go.transform))
				top.Add(go.transform);
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
			if (!top.Contains(t.root))
				top.Add(t.root);
		foreach (Transform t in top)
			Collect(t, all);
		return all;
	}

	static void Collect(Transform t, List<Transform> all)
	{
		all.Add(t);
		foreach (Transform c in t)
			Collect(c, all);
	}
}
