using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part: builds the scene that the editor would hold, then plays it from typed commands,
/// one a line (click NAME, press KEY, release KEY, wait SECONDS), printing the screen after each.
/// </summary>
public class Program {
	static game scene;

	public static void Main () {
		Load ();
		Console.Write (Play (""));
		string line;
		while ((line = Console.ReadLine ()) != null)
			Console.Write (Play (line));
	}

	public static game Load () {
		Engine.Load ();
		GameObject holder = new GameObject { name = "game" };
		scene = holder.AddComponent<game> ();
		foreach (var field in typeof (game).GetFields ())
			if (field.FieldType == typeof (Texture2D))
				field.SetValue (scene, new Texture2D { name = field.Name });
		scene.gameSkin = new GUISkin ();
		scene.boulet = Candy ("boulet", "Untagged");
		scene.boulet1 = Candy ("boulet1", "Untagged");
		scene.badBoulet = Candy ("badBoulet", "Finish");
		// Its local down points along +z; its box is a little larger than the top that monster.cs counts.
		GameObject creature = new GameObject { name = "creature", size = new Vector3 (2, 1, 1) };
		creature.transform.position = new Vector3 (0, 0.5f, 0);
		creature.transform.rotation = new Quaternion (-0.70710678f, 0, 0, 0.70710678f);
		scene.monster = creature.AddComponent<monster> ();
		Engine.objects.Add (holder);
		Engine.objects.Add (creature);
		return scene;
	}

	// A prefab, kept out of the scene so that only its copies fall.
	static GameObject Candy (string name, string tag) {
		GameObject candy = new GameObject { name = name, tag = tag, size = new Vector3 (0.3f, 0.3f, 0.3f), rigidbody = new Rigidbody { drag = 2 } };
		candy.AddComponent<fire> ();
		return candy;
	}

	public static string Play (string command) {
		string[] words = command.Split (' ');
		int frames = 3;
		switch (words[0]) {
		case "click":
			GUI.click = words[1];
			break;
		case "press":
			Input.down = Enum.Parse<KeyCode> (words[1]);
			break;
		case "release":
			Input.up = Enum.Parse<KeyCode> (words[1]);
			break;
		case "wait":
			frames = (int)(float.Parse (words[1], CultureInfo.InvariantCulture) / Time.deltaTime);
			break;
		}
		for (int i = 0; i < frames; i++)
			Engine.Frame ();
		StringBuilder screen = new StringBuilder ();
		foreach (string drawn in GUI.drawn)
			screen.AppendLine (drawn);
		foreach (GameObject o in Engine.objects)
			if (o != scene.gameObject)
				screen.AppendLine (o.name + " " + o.transform.position);
		return screen.ToString ();
	}
}
