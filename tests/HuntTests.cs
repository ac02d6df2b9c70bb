using System;
using System.IO;
using Hunt;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// One class, so that the tests, sharing the stand-in's static state, run one at a time. Birds escape
// within 9 s.
public class HuntTests {

	private readonly StringWriter output = new StringWriter();

	private GameHunt Load(int numPlayers, int timer = 1) {
		Array.ForEach(Directory.GetFiles(".", "PlayerPrefs.*"), File.Delete);
		Console.SetOut(output);
		GameHunt game = Program.LoadScene(numPlayers, timer);
		Program.Run(game, string.Empty);
		return game;
	}

	private static string Shoot(GameHunt game, int owner) {
		Array.Find(Object.FindObjectsOfType<Bird>(), bird => bird.owner == owner).transform.position = new Vector3(400, 200, 0);
		return Program.Run(game, "touch 400 200");
	}

	[Fact]
	public void SettingUpAMatchClampsThePlayersAndAppliesTheTheme() {
		GameHunt game = Load(9);
		Text[] scores = Array.FindAll(Object.FindObjectsOfType<Text>(), text => text.gameObject.name == "ScorePlayer1");
		Assert.Equal(scores[0].transform.localPosition.x + 38 * 5, scores[5].transform.localPosition.x);
		Assert.Equal(PlayersColors.GetColorOfPlayer(5), scores[5].color);
		GUITheme theme = GUITheme.CurrentTheme;
		Assert.Equal(theme.cameraBackgroundColor, game.GetComponent<Camera>().backgroundColor);
		Assert.Equal(theme.dialogColor, game.roundEndDialog.GetComponent<Image>().color);
		Assert.Equal(theme.btnImageColor, GameObject.Find("ButtonRestart").transform.GetChild(0).GetComponent<Image>().color);
		Assert.Equal(theme.fontColor, game.limitImage.color);
		Assert.Equal("scores 0 0 0 0 0 0 | timer 60", Program.Run(game, string.Empty));
		Assert.Equal("scores 0 0 | score_for_victory 100", Program.Run(Load(2, 0), string.Empty));
		Assert.Equal("scores 0 | highscore 0", Program.Run(Load(0), string.Empty));
	}

	[Fact]
	public void ARoundStartsOnStartAndRestartsAfterItsEnd() {
		GameHunt game = Load(2, 0);
		game.scoreForVictoryWithoutTimer = 1;
		Program.Run(game, "touch 400 200");
		Assert.Empty(Object.FindObjectsOfType<Bullet>());
		Program.Run(game, "start");
		Assert.False(game.roundStartDialog.activeSelf);
		Assert.Equal(2, Object.FindObjectsOfType<Bird>().Length);
		Assert.Contains("Player 2 wins!", Shoot(game, 1));
		Assert.Equal("scores 0 0 | score_for_victory 100", Program.Run(game, "restart"));
		Assert.True(game.roundStartDialog.activeSelf);
	}

	[Fact]
	public void AShotBirdEarnsItsOwnerOnePointOnce() {
		GameHunt game = Load(2);
		Program.Run(game, "start");
		Assert.StartsWith("scores 0 1 |", Shoot(game, 1));
		Assert.Contains("sound player_2_success", output.ToString());
		Assert.StartsWith("scores 0 1 |", Program.Run(game, "touch 700 20"));
		Object.FindObjectsOfType<Bird>()[0].transform.position = new Vector3(400, 200, 0);
		Assert.StartsWith("scores 1 1 |", Shoot(game, 1));
	}

	[Fact]
	public void AnEscapedBirdCostsItsOwnerAPoint() {
		GameHunt game = Load(2);
		Program.Run(game, "start");
		Shoot(game, 0);
		Assert.StartsWith("scores 0 0 |", Program.Run(game, "wait 9"));
		Assert.Contains("sound player_fail", output.ToString());
	}

	[Fact]
	public void ATimedRoundEndsAtItsDurationWithItsWinners() {
		GameHunt game = Load(3);
		game.roundDurationSec = 5;
		Program.Run(game, "start");
		Assert.Contains("| timer 4 |", Program.Run(game, "wait 1"));
		Assert.DoesNotContain("Draw", Program.Run(game, "wait 3.8"));
		Assert.Contains("| timer 0 | Draw!", Program.Run(game, "wait 0.2"));
		Program.Run(game, "restart");
		Program.Run(game, "start");
		Shoot(game, 0);
		Shoot(game, 2);
		Assert.Contains("Players 1, 3 win!", Program.Run(game, "wait 5"));
	}

	[Fact]
	public void ARoundWithoutTimerEndsAtTheTargetScore() {
		GameHunt game = Load(2, 0);
		game.scoreForVictoryWithoutTimer = 2;
		Program.Run(game, "start");
		Assert.DoesNotContain("wins", Shoot(game, 0));
		Assert.Contains("Player 1 wins!", Shoot(game, 0));
	}

	[Fact]
	public void ASoloRoundKeepsOnlyAHigherScore() {
		GameHunt game = Load(1);
		Program.Run(game, "start");
		Shoot(game, 0);
		Assert.Contains("New high score: 1!", Program.Run(game, "wait 9"));
		Assert.Equal("scores 0 | highscore 1", Program.Run(game, "restart"));
		Program.Run(game, "start");
		Shoot(game, 0);
		Assert.Contains("Your score: 1", Program.Run(game, "wait 9"));
		Assert.Equal(1, PlayerPrefs.GetInt("highscore_1_player_Hunt", 0));
	}

	[Fact]
	public void AnUnsetScenePartIsReportedOnWaking() {
		Console.SetOut(output);
		GameHunt game = Program.LoadScene(2, 1);
		game.txtVictoryMessage = null;
		Program.Run(game, string.Empty);
		Program.Run(game, "start");
		Assert.Contains("txtVictoryMessage is not set", output.ToString());
		Assert.DoesNotContain("owner", output.ToString());
	}

}
