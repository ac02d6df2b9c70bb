// Example host: does the engine's part for the Hunt scene through the stand-in in stubs/: builds the
// scene, runs its frames and passes in a player's commands.
using System;
using Hunt;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program {

	// Arguments: the player count, and the timer on (1) or off (0).
	public static void Main(string[] args) {
		GameHunt game = LoadScene(int.Parse(args[0]), int.Parse(args[1]));
		for (string line = string.Empty; line != null; line = Console.ReadLine()) {
			Console.WriteLine(Run(game, line));
		}
	}

	// Stores the settings as the menu would, then builds the scene; the first frame wakes it.
	public static GameHunt LoadScene(int numPlayers, int timer) {
		PlayerPrefs.SetInt("num_players", numPlayers);
		PlayerPrefs.SetInt("timer", timer);
		SceneManager.LoadScene("Hunt");
		Transform canvas = new GameObject("Canvas").transform;
		foreach (string button in new string[] { "ButtonClose", "ButtonStart", "ButtonToMenu", "ButtonRateGame", "ButtonRestart" }) {
			Add<Image>("Icon", Add<Image>(button, canvas).transform);
		}

		Assets assets = Add<Assets>("Assets", null);
		assets.audioNewRound = Blank<AudioClip>("new_round");
		assets.audioRoundStart = Blank<AudioClip>("round_start");
		assets.audioRoundEnd = Blank<AudioClip>("round_end");
		assets.audioPlayerFail = Blank<AudioClip>("player_fail");
		assets.audioPlayerSuccess = new Assets.SoundVariants[GameSameScreenMultiplayer.MAX_PLAYERS];
		for (int i = 0; i < assets.audioPlayerSuccess.Length; ++i) {
			assets.audioPlayerSuccess[i] = new Assets.SoundVariants { variants = new AudioClip[] { Blank<AudioClip>("player_" + (i + 1) + "_success") } };
		}
		assets.sprTimer = Blank<Sprite>("timer");
		assets.sprScoreForVictory = Blank<Sprite>("score_for_victory");
		assets.sprHighscore = Blank<Sprite>("highscore");

		// The prefabs stay inactive; the game plays with their copies.
		GameObject bird = new GameObject("Bird");
		bird.AddComponent<SpriteRenderer>();
		bird.AddComponent<Collider2D>().radius = 30;
		bird.SetActive(false);
		GameObject bullet = new GameObject("Bullet");
		bullet.AddComponent<Collider2D>().radius = 5;
		bullet.SetActive(false);

		GameObject gameObject = new GameObject("Game");
		gameObject.AddComponent<Camera>();
		gameObject.AddComponent<TouchScreen>();
		gameObject.AddComponent<AudioSource>();
		GameHunt game = gameObject.AddComponent<GameHunt>();
		game.birdPrefab = bird.AddComponent<Bird>();
		game.bulletPrefab = bullet.AddComponent<Bullet>();
		game.scoreDisplayPlayer1 = Add<Text>("ScorePlayer1", canvas);
		game.roundStartDialog = Add<Image>("StartingDialog", canvas).gameObject;
		game.roundEndDialog = Add<Image>("VictoryDialog", canvas).gameObject;
		game.txtVictoryMessage = Add<Text>("VictoryMessage", game.roundEndDialog.transform);
		game.limitImage = Add<Image>("LimitImage", canvas);
		game.limitMessage = Add<Text>("LimitText", canvas);
		return game;
	}

	// Runs a command's frames, 0.1 s each, and returns the state. Start and restart, buttons of the
	// starting and the victory dialog, work only while it shows.
	public static string Run(GameHunt game, string command) {
		string[] words = command.Split(' ');
		int frames = 1;
		if (words[0] == "start" && game.roundStartDialog.activeSelf) {
			game.StartNewRound();
		} else if (words[0] == "restart" && game.roundEndDialog.activeSelf) {
			game.PrepareToStartNewRound();
		} else if (words[0] == "touch") {
			Input.Press(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0));
			frames = 2;
		} else if (words[0] == "wait") {
			frames = (int)Math.Round(float.Parse(words[1]) * 10);
		}
		for (int i = 0; i < frames; ++i) {
			Host.Step(0.1f);
		}

		string state = "scores";
		foreach (Text text in Object.FindObjectsOfType<Text>()) {
			state += text.gameObject.name == "ScorePlayer1" ? " " + text.text : string.Empty;
		}
		state += " | " + game.limitImage.sprite.name + " " + game.limitMessage.text;
		if (game.roundEndDialog.activeSelf) {
			state += " | " + game.txtVictoryMessage.text;
		}
		foreach (Bird bird in Object.FindObjectsOfType<Bird>()) {
			state += " | bird " + (bird.owner + 1) + " at " + (int)bird.transform.position.x + " " + (int)bird.transform.position.y;
		}
		return state;
	}

	private static T Add<T>(string name, Transform parent) where T : Component, new() {
		GameObject part = new GameObject(name);
		part.transform.parent = parent;
		return part.AddComponent<T>();
	}

	private static T Blank<T>(string name) where T : Object, new() {
		return new T { name = name };
	}

}
