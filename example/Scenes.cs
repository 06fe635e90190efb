/*
 * Builds, for a scene index passed through Host.Build, the GameObjects that the game scripts
 * expect, setting each script's public fields by hand. Index 0 gives the main menu, 1 the level
 * menu, and any other index the same level layout. The Child and Button helpers make parented
 * objects. Every new GameObject joins Host.Scene through its constructor, so the host's next
 * frames start and update whatever is built here. Placeholder sprites and one shared click clip
 * stand in for art and sound.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code, as the game's scenes would hold them: 0 main menu, 1 level
/// menu, 2..21 levels 1..20. Art is blank placeholders.
/// </summary>
public static class Scenes
{
	static AudioClip click = new AudioClip { name = "click" };

	public static void Build(int scene)
	{
		if (scene == 0)
			MainMenu();
		else if (scene == 1)
			LevelMenu();
		else
			Level();
	}

	static void MainMenu()
	{
		var menu = new GameObject("MainMenu");
		menu.AddComponent<AudioSource>();
		var m = menu.AddComponent<MainMenuSystem>();
		m.audioClip = click;
		m.MoreGamesString = "Example+Games";
		m.VoteGameIDString = "com.example.drive";
		new GameObject("BG_Music").AddComponent<AudioSource>();
	}

	static void LevelMenu()
	{
		var menu = new GameObject("LevelMenu");
		menu.AddComponent<AudioSource>();
		var m = menu.AddComponent<LevelMenuSystem>();
		m.audioClip = click;
		m.LevelPanel = new GameObject("LevelPanel");
		m.LevelPanel.AddComponent<Image>();
		// Eight buttons make one page, so the tests page through twenty levels as 8, 8 and 4.
		m.LevelButtons = new Button[8];
		for (int i = 0; i < m.LevelButtons.Length; i++)
			m.LevelButtons[i] = Button("Level" + (i + 1), m.LevelPanel);
		m.LeftButton = Button("Left", m.LevelPanel);
		m.RightButton = Button("Right", m.LevelPanel);
		m.LvlPanelBg = new Sprite { name = "LvlPanelBg" };
		m.LvlBtnActiveBg = new Sprite { name = "LvlBtnActiveBg" };
		m.LvlBtnPlayedBg = new Sprite { name = "LvlBtnPlayedBg" };
		m.LvlBtnDisableBg = new Sprite { name = "LvlBtnDisableBg" };
		m.btnLeft = new Sprite { name = "btnLeft" };
		m.btnRight = new Sprite { name = "btnRight" };
		new GameObject("BG_Music").AddComponent<AudioSource>();
	}

	static void Level()
	{
		var s = new GameObject("GameSettings").AddComponent<GameSettings>();
		s.GUI_object = new GameObject("GUI");
		s.UI_TimeText = Child("Time", s.GUI_object).AddComponent<Text>();
		s.StudentsCount = Button("StudentsCount", s.GUI_object);
		// A null parent leaves these panels at top level, so hiding the GUI object does not hide
		// them; the loop below starts them all inactive.
		s.UI_GameOverPanel = Child("GameOverPanel", null);
		s.UI_GameWinPanel = Child("GameWinPanel", null);
		s.UI_Pause = s.UI_pause = Child("PausePanel", null);
		s.Popup = Child("Popup", null);
		s.Popup.AddComponent<DurationClose>().Duration = 3;
		Child("PopupText", s.Popup).AddComponent<Text>();
		foreach (var panel in new[] { s.UI_GameOverPanel, s.UI_GameWinPanel, s.UI_Pause, s.Popup })
			panel.SetActive(false);
		s.PlayCars = new[] { new GameObject("Car"), new GameObject("Bus") };
		foreach (var car in s.PlayCars)
		{
			car.tag = "Car";
			car.AddComponent<Collider>();
			// Taken back out of Host.Scene, the car templates are missed by Find, tag searches,
			// frames and the scene wipe. After loading, the only Car-tagged object the tests find
			// is a clone.
			Host.Scene.Remove(car);
		}
		s.MoreGamesString = "Example+Games";

		new GameObject("StartPoint").transform.position = new Vector3(0, 0, -20);
		new GameObject("BG_Music").AddComponent<AudioSource>();
		new GameObject("WarningSign").AddComponent<Image>();
		var stop = new GameObject("Stop");
		stop.AddComponent<Collider>();
		var walk = stop.AddComponent<WalkToTarget>();
		walk.TargetTag = "Target";
		walk.speed = 2;
		walk.Students = new GameObject[3];
		for (int i = 0; i < walk.Students.Length; i++)
		{
			var student = new GameObject("Student" + (i + 1)) { tag = "Student" };
			// Students stand at x 6, 7 and 8. Student1, at (6, 0, 3), is 5 units from the target
			// at (2, 0, 0), the distance the walking test relies on.
			student.transform.position = new Vector3(6 + i, 0, 3);
			student.AddComponent<Collider>();
			student.AddComponent<Student>();
			student.AddComponent<Animator>();
			walk.Students[i] = student;
		}
		new GameObject("Target").transform.position = new Vector3(2, 0, 0);
	}

	static GameObject Child(string name, GameObject parent)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent?.transform);
		return child;
	}

	static Button Button(string name, GameObject parent)
	{
		var button = Child(name, parent);
		button.AddComponent<Image>();
		Child(name + "Text", button).AddComponent<Text>();
		return button.AddComponent<Button>();
	}
}
