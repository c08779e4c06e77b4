/*
 * Drives the game's scripts through the stub engine and checks what they do. Each test starts from
 * Program.Build and one frame, steers the game with Host.Send messages, held keys, touches and
 * frames, then reads positions, velocities, HP, tags, time scale and the menu texts. Match sets up
 * a round with the opponent placed beside the player, and Part reaches a fighter's Head, Body or
 * Fist. Dispose ends the scene so its objects are gone before the next constructor builds another,
 * and clears the Quit flag that Play may have set.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests of this one class run one at a time, each in a new scene.
public class GameTests : IDisposable {
	MENU_GAME menu;
	StringWriter output = new StringWriter();

	public GameTests() {
		// A fresh prefs file per test keeps a best score saved by one test out of the next.
		Host.PrefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
		// Captured so the "sound" lines that the stub's AudioSource prints can be checked.
		Console.SetOut(output);
		menu = Program.Build();
		Host.Frame();
	}

	public void Dispose() {
		Host.End();
		Host.Quit = false;
	}

	static GameObject[] All(string tag) => GameObject.FindGameObjectsWithTag(tag);
	/// <summary>
	/// Child indexes follow Fighter's order: 0 Head, 1 Body, 2 Fist.
	/// </summary>
	static Transform Part(string tag, int i) => All(tag)[0].transform.GetChild(i);
	static Rigidbody2D Head(string tag) => Part(tag, 0).rigidbody2D;
	static float HP(Transform part) => part.GetComponent<Element>().HP;
	static void Hit(Transform part, float damage) => part.gameObject.SendMessage("AddDamage", damage);

	/// <summary>
	/// Unlike Program.Frames, this leaves touches for the caller to clear.
	/// </summary>
	static void Frames(int n, params string[] keys) {
		Host.Keys.UnionWith(keys);
		for (int i = 0; i < n; i++) Host.Frame();
		Host.Keys.Clear();
	}

	// A match with the opponent dx to the right of the player, its pull switched off.
	static void Match(float dx = 10, float pull = 0) {
		Host.Send("Restart", null);
		var f = All("Frag")[0].transform;
		// All three parts move by one vector, so their spacing stays as it was; the opponent's
		// Head ends level with the player's Head.
		var shift = Part("Player", 0).position + new Vector3(dx, 0, 0) - f.GetChild(0).position;
		for (int i = 0; i < 3; i++) f.GetChild(i).position += shift;
		f.GetChild(0).GetComponent<AI>().force = pull;
	}

	[Fact]
	public void LaunchShowsMainMenuWithTimeFrozen() {
		Assert.True(menu.Menu[0].activeSelf);
		Assert.False(menu.Menu[1].activeSelf || menu.Menu[2].activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("0", menu.ScoreText.text);
		Assert.Equal("0", menu.BestScoreText.text);
	}

	[Fact]
	public void RestartSavesBestAndClearsLastMatch() {
		Match();
		Hit(Part("Frag", 0), 100);
		Host.Send("Restart", null);
		Assert.Equal(("1", "0"), (menu.BestScoreText.text, menu.ScoreText.text));
		Assert.Empty(All("temp"));
		Assert.Single(All("Player"));
		Assert.Single(All("Frag"));
		Assert.True(menu.Menu[1].activeSelf);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void CameraGlidesToMenuPosOrPlayer() {
		Camera.main.transform.position = new Vector3(5, 5, -10);
		Host.Frame();
		// The camera moves a fifth of the way per frame toward MenuPos[0]: 5 + (0 - 5) * 0.2 = 4
		// on both x and y.
		Assert.Equal(new Vector3(4, 4, -10), Camera.main.transform.position);
		Match();
		var c = Camera.main.transform.position;
		Host.Frame();
		var t = Part("Player", 1).position;
		Assert.Equal(Vector3.Lerp(c, new Vector3(t.x, t.y, -10), 0.2f), Camera.main.transform.position);
	}

	[Fact]
	public void KeysMovePlayerOneAndArrowsTheOther() {
		Match();
		Frames(1, "d");
		Frames(1, "w");
		Assert.Equal(new Vector2(10, 10), Head("Player").velocity);
		Frames(1, "left");
		Assert.Equal(new Vector2(10, 10), Head("Player").velocity);
		Assert.Equal(-10, Head("Frag").velocity.x);
	}

	[Fact]
	public void TouchSetsClampedVelocityAndSetSpeedScalesIt() {
		Match();
		Host.Send("SetSpeed", 2f);
		Host.Touches.Add(new Touch { deltaPosition = new Vector2(-30, 3) });
		Host.Frame();
		// Each axis is doubled and then clamped to ±10: (-30, 3) gives (-60, 6) and then (-10, 6);
		// (3, 30) gives (6, 60) and then (6, 10).
		Assert.Equal(new Vector2(-10, 6), Head("Player").velocity);
		Host.Touches[0] = new Touch { deltaPosition = new Vector2(3, 30) };
		Host.Frame();
		Host.Touches.Clear();
		Assert.Equal(new Vector2(6, 10), Head("Player").velocity);
	}

	[Fact]
	public void AIPullsTowardPlayerBodyIdlesAndStopsWhenTemp() {
		Match(10, 10);
		var ai = Head("Frag");
		// IntervalAI 0 lets the AI act every frame; the heads are level, so the player's Body, 0.9
		// below, lies down and to the left.
		ai.GetComponent<AI>().IntervalAI = 0;
		Host.Frame();
		Assert.Equal(0, ai.velocity.magnitude);
		Host.Frame();
		Assert.True(ai.velocity.x < 0 && ai.velocity.y < 0);
		ai.tag = "temp";
		ai.velocity = new Vector2(0, 0);
		Host.Frame();
		Assert.Equal(0, ai.velocity.magnitude);
	}

	[Fact]
	public void OnlyTheFasterPartOfAnotherBodyHits() {
		Match(2);
		var body = Part("Player", 1);
		body.rigidbody2D.velocity = new Vector2(5, 0);
		// A collision with its own Head comes first; the test expects parts of one fighter not to
		// hurt each other.
		body.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = Part("Player", 0).gameObject });
		Frames(8, "d");
		Assert.All(Enumerable.Range(0, 3), i => Assert.Equal(100, HP(Part("Player", i))));
		Assert.True(HP(Part("Frag", 0)) < 100);
	}

	[Fact]
	public void DamageBlocksReddensAndBreaksParts() {
		Match();
		var fist = Part("Frag", 2);
		var body = Part("Frag", 1);
		Hit(fist, 10);
		Assert.Equal(100, HP(fist));
		// A Fist takes no damage, yet the hit still slows time to 0.2 and plays Block.
		Assert.Equal(0.2f, Time.timeScale);
		Assert.Contains("sound Block", output.ToString());
		Hit(body, 40);
		Assert.Equal(60, HP(body));
		Assert.Equal(1.4f, body.GetComponent<SpriteRenderer>().color.r, 3);
		Assert.Contains("sound Kick", output.ToString());
		Assert.Single(All("temp"));
		Hit(body, 60);
		// The frame runs Flush, since Destroy only queues the joint.
		Host.Frame();
		Assert.Equal("temp", body.tag);
		Assert.Null(body.GetComponent<HingeJoint2D>());
	}

	[Fact]
	public void DeadHeadKillsBodyAndPlayerDeathShowsDeathScreen() {
		Match();
		var frag = All("Frag")[0].transform;
		Hit(frag.GetChild(0), 100);
		Host.Frame();
		Assert.All(Enumerable.Range(0, 3), i => Assert.Equal("temp", frag.GetChild(i).tag));
		Assert.Null(frag.GetChild(0).GetComponent<ControlPlayer2>());
		Assert.Equal("1", menu.ScoreText.text);
		Hit(Part("Player", 0), 100);
		Host.Frame();
		Assert.Equal("1", menu.ScoreText.text);
		Assert.True(menu.Menu[2].activeSelf);
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void ScoreAddsOpponentsInWavesAndClearsTempObjects() {
		Match();
		for (int i = 0; i < 12; i++) menu.AddBlood(new Vector3(0, 0, 0));
		menu.AddScore(1);
		Host.Frame();
		Assert.Equal(10, All("temp").Length);
		Assert.Single(All("Frag"));
		menu.AddScore(3);
		Assert.Equal(1, menu.FragCount);
		// The score of 1 + 3 = 4 becomes 5 with this kill, and the test expects the next wave to
		// bring two opponents.
		Hit(Part("Frag", 0), 100);
		Assert.Equal("5", menu.ScoreText.text);
		Assert.Equal(2, All("Frag").Length);
	}

	[Fact]
	public void BestScoreIsOnlyRaised() {
		PlayerPrefs.SetInt("BestScore", 3);
		menu.AddScore(2);
		menu.SetParam();
		Assert.Equal("3", menu.BestScoreText.text);
		menu.AddScore(2);
		menu.SetParam();
		Assert.Equal("4", menu.BestScoreText.text);
	}

	[Fact]
	public void SlowMotionEndsAfterItsInterval() {
		menu.SetMode(1);
		menu.Slow(0.5f);
		// At scale 0.2 each frame adds 0.004 s of game time: 100 frames make 0.4 s, still slow,
		// and 130 make 0.52 s, past the 0.5 s the test waits for.
		Frames(100);
		Assert.Equal((0.2f, true), (Time.timeScale, Camera.main.GetComponent<MotionBlur>().enabled));
		Frames(30);
		Assert.Equal((1f, false), (Time.timeScale, Camera.main.GetComponent<MotionBlur>().enabled));
	}

	[Fact]
	public void PlaysEachSound() {
		foreach (var s in new[] { "Kick", "Block", "Button" }) Host.Send("Play", s);
		Assert.Contains("sound Kick\nsound Block\nsound Button", output.ToString());
	}

	[Fact]
	public void BloodLandsAtTheHitBehindWithRandomSize() {
		menu.AddBlood(new Vector3(1, 2, 3));
		var blood = All("temp")[0].transform;
		Assert.Equal(new Vector3(1, 2, -0.5f), blood.position);
		Assert.InRange(blood.localScale.x, 0.1f, 1);
	}

	[Fact]
	public void EffectLivesIntervalGameSeconds() {
		// In the main menu time is frozen, so 40 frames add no game time; after SetMode(1), at
		// scale 1, 24 frames make 0.48 s and 26 frames make 0.52 s.
		var e = (GameObject)UnityEngine.Object.Instantiate(Part("Player", 0).GetComponent<Element>().effect, new Vector3(0, 0, 0), Quaternion.identity);
		Frames(40);
		Assert.True(e);
		menu.SetMode(1);
		Frames(24);
		Assert.True(e);
		Frames(2);
		Assert.False(e);
	}

	[Fact]
	public void QuitEndsTheLoopAndKeepsTheBestScore() {
		menu.AddScore(2);
		// Quit stops the loop before "1" is read, so one status line is printed; the Host.End that
		// Play runs leaves the best score saved.
		Program.Play(menu, new StringReader("Quit\n1\n"));
		Assert.Single(output.ToString().Split("menu ").Skip(1));
		Assert.Equal(2, PlayerPrefs.GetInt("BestScore"));
	}
}
