/*
 * Drives the game only through Program.Play's typed commands and checks the screen text it
 * returns: drawn GUI lines, then each object's name and position. Each test gets a freshly loaded
 * scene, since Engine.Load resets time, objects, input and the random seed. Drop puts copies of
 * the scene's candy prefabs straight into the engine's object list above the creature, so they
 * fall onto it under the stub's physics.
 */
using UnityEngine;
using Xunit;

// One class, since the engine's state is static; each test loads the scene afresh and plays it
// through the start's commands.
public class GameTests {
	/// <summary>
	/// xUnit builds a new instance for each test, so this initializer reloads the scene before
	/// every test.
	/// </summary>
	game scene = Program.Load ();

	/// <summary>
	/// Only the screen after the last command is returned; with no commands it is the empty string.
	/// </summary>
	string Play (params string[] commands) {
		string screen = "";
		foreach (string command in commands)
			screen = Program.Play (command);
		return screen;
	}

	// A copy of the scene's own prefab, dropped over the creature's top.
	GameObject Drop (GameObject prefab, float dx) {
		Vector3 p = scene.monster.transform.position;
		// At height 2 the candy starts above the creature's box. The boxes overlap vertically once
		// |dy| * 2 < 1 + 0.3, that is, once the candy's centre is below y = 1.15.
		return (GameObject)Object.Instantiate (prefab, new Vector3 (p.x + dx, 2, p.z), Quaternion.identity);
	}

	[Fact]
	public void MenuShowsStartAndQuitAndQuitShowsTheTotal () {
		string menu = Play ("");
		Assert.Contains ("picture menu\n[boutonS]\n[boutonQ]\n", menu);
		Assert.Contains ("YOUR TOTAL SCORE IS: 0", Play ("click boutonQ"));
	}

	[Fact]
	public void StartShowsLevelOne () {
		Assert.Contains ("[boutonP]\n SCORE:0\n Time remaining: 29 s\n You need to eat: 5 candy\n", Play ("click boutonS"));
		Drags (2);
	}

	[Fact]
	public void ArrowsMoveTheCreatureUntilItsKeyIsReleasedOrTheEdge () {
		Transform creature = scene.monster.transform;
		// A wait of 0.5 s runs 0.5 / (1/128) = 64 frames. A press lasts one frame, so movement
		// here depends on the held key, not on the input state.
		Play ("click boutonS", "press RightArrow", "wait 0.5");
		Assert.InRange (creature.position.x, 3.0f, 3.3f);
		Play ("wait 1");
		Assert.InRange (creature.position.x, 4.0f, 4.1f);
		Play ("press UpArrow", "release RightArrow", "wait 0.5");
		Assert.InRange (creature.position.z, 3.0f, 3.3f);
		Play ("release UpArrow", "wait 0.5");
		Assert.InRange (creature.position.z, 3.0f, 3.3f);
		Play ("press DownArrow", "wait 0.5", "press LeftArrow", "wait 0.5");
		Assert.InRange (creature.position.z, -0.1f, 0.2f);
		Assert.InRange (creature.position.x, 0.8f, 1.1f);
		// The creature has no Rigidbody, so it never falls and its height stays exactly 0.5.
		Assert.Equal (0.5f, creature.position.y);
	}

	[Fact]
	public void CandyFallsAndOnlyALandingOnTheTopIsEaten () {
		Assert.Matches (@"boulet1?\(Clone\) \(-?\d\.\d\d, [78]\.\d\d, -?\d\.\d\d\)", Play ("click boutonS", "wait 1"));
		GameObject side = Drop (scene.boulet, -0.95f);
		// Both drops overlap the stub's box along x, because |dx| < (2 + 0.3) / 2 = 1.15. The test
		// expects exactly one point, yet both candies removed.
		GameObject top = Drop (scene.boulet1, 0.8f);
		Assert.Contains (" SCORE:1", Play ("wait 2"));
		Assert.DoesNotContain (top, Engine.objects);
		Assert.DoesNotContain (side, Engine.objects);
	}

	[Fact]
	public void PauseKeepsTheTimeLeftAndQuitShowsTheTotal () {
		Drop (scene.boulet, 0);
		Assert.Contains (" Time remaining: 27 s", Play ("click boutonS", "wait 2.5"));
		Assert.Contains ("picture menu\n[boutonC]\n[boutonQ]\n", Play ("click boutonP"));
		// Ten seconds pass while paused, and the time left must not change.
		Assert.Contains (" Time remaining: 27 s", Play ("wait 10", "click boutonC"));
		Assert.Contains ("YOUR TOTAL SCORE IS: 1", Play ("click boutonP", "click boutonQ"));
	}

	[Fact]
	public void TimeOutWithTooFewIsLostAndRestartPlaysLevelOneAgain () {
		Play ("click boutonS");
		// That is 31 one-second waits, past the level's time, and no bad candy may appear during
		// them.
		for (int second = 0; second < 31; second++)
			Assert.DoesNotContain ("badBoulet", Play ("wait 1"));
		Assert.Contains ("picture menuL\n[boutonR]\n[boutonQ]\n", Play (""));
		Assert.Contains (" Time remaining: 29 s", Play ("click boutonR"));
		Drop (scene.badBoulet, 0);
		Assert.Contains ("picture menuL", Play ("wait 1.5"));
	}

	// Six candies dropped on the creature, then the time-out.
	string Win () {
		for (int eaten = 0; eaten < 6; eaten++) {
			Drop (scene.boulet, 0);
			Play ("wait 1.5");
		}
		Assert.Contains (" You need to eat: 0 candy", Play (""));
		return Play ("wait 22");
	}

	void Drags (float drag) {
		foreach (GameObject prefab in new[] { scene.boulet, scene.boulet1, scene.badBoulet })
			Assert.Equal (drag, prefab.rigidbody.drag);
	}

	[Fact]
	public void TimeOutWithFiveEatenIsWon () {
		Play ("click boutonS");
		Assert.Contains ("picture menuW\n[boutonR]\n[boutonN]\n[boutonQ]\n", Win ());
	}

	[Fact]
	public void NextPlaysLevelTwoWithBadCandyAndRestartAfterItPlaysLevelOneAfresh () {
		Play ("click boutonS");
		Win ();
		Assert.Contains (" SCORE:0\n", Play ("click boutonN"));
		// oldSocre must hold the six candies eaten in level one.
		Assert.Equal (6, scene.oldSocre);
		Drags (1);
		string falling = "";
		for (int second = 0; second < 8; second++)
			falling += Play ("wait 1");
		Assert.Contains ("badBoulet(Clone)", falling);
		Assert.Contains ("picture menuW\n[boutonR]\n[boutonQ]\n", Win ());
		Drop (scene.badBoulet, 0);
		Assert.Contains (" Time remaining: 28 s", Play ("wait 1.5", "click boutonR", "wait 1"));
		Drags (2);
		for (int second = 0; second < 30; second++)
			Assert.DoesNotContain ("badBoulet", Play ("wait 1"));
	}

	[Fact]
	public void BadCandyLosesLevelTwoWhoseRestartKeepsTheCarriedScoreForTheTotal () {
		Play ("click boutonS");
		Win ();
		Drop (scene.boulet, 0);
		Play ("click boutonN", "wait 1");
		Drop (scene.badBoulet, 0);
		Assert.Contains ("picture menuL\n[boutonR]\n[boutonQ]\n", Play ("wait 1"));
		Assert.Contains (" SCORE:0\n", Play ("click boutonR"));
		Drop (scene.boulet, 0);
		// Total is 6 carried from level one plus the candy eaten after the restart.
		Assert.Contains ("YOUR TOTAL SCORE IS: 7", Play ("wait 1", "click boutonP", "click boutonQ"));
	}
}
