/*
 * Runs rounds of a same-screen game for one to six players. On awake it reads the player count and
 * timer setting from PlayerPrefs and creates one score label per player. Each round then moves
 * from STARTING to RUNNING to ENDED. PrepareToStartNewRound resets the scores and shows the start
 * dialog. StartNewRound starts the clock and subscribes the touch handlers, and EndRound
 * unsubscribes them, shows the result and, for one player, saves a highscore for each scene. A
 * multiplayer round ends either when the timer runs out or when a score reaches the target:
 * SetScore raises a flag and the next Update ends the round.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using I2.Loc;

using UnityEngine.SceneManagement;

using UnityEngine.UI;

[RequireComponent(typeof(Camera), typeof(TouchScreen), typeof(AudioSource))]
public abstract class GameSameScreenMultiplayer : Game {

	[AutoLink]
	private TouchScreen touchScreen;

	protected int[] playersScore;

	public Text scoreDisplayPlayer1;
	protected Text[] scoreDisplays;

	protected int highscore1Player;

	public const int MAX_PLAYERS = 6;

	public enum GameState { STARTING, RUNNING, ENDED };

	protected int numPlayers = 2;

	public float roundDurationSec = 60;
	protected float roundStartedAt;

	public int scoreForVictoryWithoutTimer = 100;
	/// <summary>
	/// Set by CheckIfAnyPlayerGotWinningScore when any score reaches the target; Update acts on it,
	/// so the round ends on the next frame rather than in the middle of a score change.
	/// </summary>
	private bool isVictoryScoreAchievedInThisTick = false;

	public GameObject roundEndDialog;
	public GameObject roundStartDialog;

	public Text txtVictoryMessage;

	public Text limitMessage;
	public Image limitImage;

	protected bool isTimerOn = true;

	private GameState gameState;

	public virtual bool IsGameInteractable() {
		return GameState.RUNNING == gameState;
	}

	protected void Earn1Point(int player) {
		EarnPoints(1, player);
	}

	protected void EarnPoints(int numPoints, int player) {
		// Scores never drop below zero: a score of 2 given -5 points becomes 0. A zero or negative
		// change plays the fail sound.
		SetScore(Mathf.Max(0, playersScore[player] + numPoints), player);

		if (numPoints > 0) {
			PlayScoreEarnedSound(player);
		} else {
			AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioPlayerFail);
		}
	}

	protected void PlayScoreEarnedSound(int player) {
		AudioClip[] successSounds = Assets.Instance.audioPlayerSuccess[player].variants;
		
		// The integer Random.Range excludes its upper bound, so any variant index from 0 to
		// Length-1 can be picked.
		AudioUtils.PlaySound(GetComponent<AudioSource>(), successSounds[UnityEngine.Random.Range(0, successSounds.Length)]);
	}

	protected void SetScore(int score, int player) {
		playersScore[player] = score;
		UpdateScoreDisplay();

		// The target check runs only in multiplayer without a timer, and is skipped once the flag
		// is already set for this frame.
		if (numPlayers > 1 && !isTimerOn && !isVictoryScoreAchievedInThisTick) {
			CheckIfAnyPlayerGotWinningScore();
		}
	}

	private void CheckIfAnyPlayerGotWinningScore() {
		for (int i = 0; i < numPlayers; i++) {
			if (playersScore[i] >= scoreForVictoryWithoutTimer) {
				isVictoryScoreAchievedInThisTick = true;
				break;
			}
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		numPlayers = PlayerPrefs.GetInt("num_players", 2);
		// Clamps the stored count to 1..MAX_PLAYERS; for example, a stored 0 becomes 1 and a
		// stored 9 becomes 6.
		numPlayers = Mathf.Max(1, Mathf.Min(numPlayers, MAX_PLAYERS));

		// With one player, the limit image and text show the highscore instead of the timer or
		// target score.
		if (numPlayers == 1) {
			UpdateHighscoreDisplay();
		} else {
			isTimerOn = (PlayerPrefs.GetInt("timer", 1) != 0);

			limitImage.sprite = isTimerOn ? Assets.Instance.sprTimer : Assets.Instance.sprScoreForVictory;

			if (!isTimerOn) {
				limitMessage.text = string.Empty + scoreForVictoryWithoutTimer;
			}
		}

		// Must run during awake, because SetScoreDisplayColors in Start and every
		// UpdateScoreDisplay index scoreDisplays by player.
		BuildScoreDisplays();
	}

	private void UpdateHighscoreDisplay() {
		highscore1Player = PlayerPrefs.GetInt("highscore_1_player_" + SceneManager.GetActiveScene().name, 0);
		limitImage.sprite = Assets.Instance.sprHighscore;
		limitMessage.text = string.Empty + highscore1Player;
	}

	private void BuildScoreDisplays() {

		scoreDisplays = new Text[numPlayers];
		scoreDisplays[0] = scoreDisplayPlayer1;
		
		for (int i = 1; i < numPlayers; ++i) {
			Text scoreDisplay = Instantiate(scoreDisplayPlayer1.gameObject, GameObject.Find("Canvas").transform).
				GetComponent<Text>();
			// Each copy is shifted 38 units right per index, so the third player's label (i = 2)
			// sits 76 units right of the first.
			scoreDisplay.rectTransform.localPosition = new Vector2(
				scoreDisplay.rectTransform.localPosition.x + 38 * i,
				scoreDisplay.rectTransform.localPosition.y);
			scoreDisplays[i] = scoreDisplay;
		}

	}

	protected override void Start() {
		base.Start();

		ApplyCurrentGUITheme();
		SetScoreDisplayColors();

		PrepareToStartNewRound();
	}

	protected virtual void ApplyCurrentGUITheme() {
		GetComponent<Camera>().backgroundColor = GUITheme.CurrentTheme.cameraBackgroundColor;

		GUITheme.ApplyToResources();

		// These objects are found by name, so renaming them in the scene breaks theming.
		GameObject.Find("StartingDialog").GetComponent<Image>().color = GUITheme.CurrentTheme.dialogColor;
		GameObject.Find("VictoryDialog").GetComponent<Image>().color = GUITheme.CurrentTheme.dialogColor;


		GameObject.Find("ButtonClose").transform.GetChild(0).GetComponent<Image>().color = GUITheme.CurrentTheme.btnImageColor;
		GameObject.Find("ButtonStart").transform.GetChild(0).GetComponent<Image>().color = GUITheme.CurrentTheme.btnImageColor;
		GameObject.Find("ButtonToMenu").transform.GetChild(0).GetComponent<Image>().color = GUITheme.CurrentTheme.btnImageColor;
		GameObject.Find("ButtonRateGame").transform.GetChild(0).GetComponent<Image>().color = GUITheme.CurrentTheme.btnImageColor;
		GameObject.Find("ButtonRestart").transform.GetChild(0).GetComponent<Image>().color = GUITheme.CurrentTheme.btnImageColor;

		GameObject.Find("LimitImage").GetComponent<Image>().color = GUITheme.CurrentTheme.fontColor;
	}

	private void SetScoreDisplayColors() {
		for (int i = 0; i < numPlayers; ++i) {
			scoreDisplays[i].color = PlayersColors.GetColorOfPlayer(i);
		}
	}

	public void PrepareToStartNewRound() {
		// A fresh array zeroes every score, and its length decides how many labels
		// UpdateScoreDisplay fills.
		playersScore = new int[numPlayers];

		gameState = GameState.STARTING;

		roundEndDialog.SetActive(false);
		roundStartDialog.SetActive(true);

		UpdateScoreDisplay();
		if (numPlayers == 1) {
			UpdateHighscoreDisplay();
		}

		OnNewRoundScheduled();

		AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioNewRound);
	}

	protected abstract void OnNewRoundScheduled();

	protected override void Update() {
		base.Update();

		if (numPlayers > 1) {
			if (isTimerOn) {
				UpdateTimer();

				// With a 60 s round started at time 10, the round ends on the first frame where
				// Time.time is 70 or more.
				if (gameState == GameState.RUNNING && (Time.time - roundStartedAt) >= roundDurationSec) {
					EndRound();
				}
			} else {
				if (isVictoryScoreAchievedInThisTick) {
					EndRound();
				}
			}
		}
	}

	private void UpdateTimer() {
		if (numPlayers > 1 && isTimerOn) {
			// Rounds up, so 0.3 s left still shows 1 and 0 appears only once time is up.
			limitMessage.text = string.Empty + Mathf.CeilToInt(GetSecsLeftTillRoundEnd());
		}
	}

	protected void SetScoreForVictoryWithoutTimer(int score) {
		if (numPlayers > 1 && !isTimerOn) {
			scoreForVictoryWithoutTimer = score;
			limitMessage.text = string.Empty + scoreForVictoryWithoutTimer;
		}
	}

	/// <summary>
	/// Gives the full duration before the round starts and 0 after it ends, so the timer text stays
	/// fixed outside a running round.
	/// </summary>
	private float GetSecsLeftTillRoundEnd() {
		if (gameState == GameState.STARTING) {
			return roundDurationSec;
		} else if (gameState == GameState.ENDED) {
			return 0;
		}
		return roundDurationSec - (Time.time - roundStartedAt);
	}

	public void StartNewRound() {
		gameState = GameState.RUNNING;
		roundStartedAt = Time.time;

		roundStartDialog.SetActive(false);

		OnRoundStarted();

		// Handlers are attached for each round and removed in EndRound, so touches are delivered
		// only while the round runs.
		touchScreen.OnTapEvent += HandleOnTapEvent;
		touchScreen.OnTouchDownEvent += HandleOnTouchDownEvent;

		AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioRoundStart);
	}

	protected abstract void OnRoundStarted();

	protected void EndRound() {
		// Cleared before the early return, so a pending victory flag cannot trigger again after
		// the round has already ended.
		isVictoryScoreAchievedInThisTick = false;

		// Makes repeated calls harmless; only the first call per round runs the end sequence.
		if (gameState == GameState.ENDED) {
			return;
		}

		gameState = GameState.ENDED;

		touchScreen.OnTapEvent -= HandleOnTapEvent;
		touchScreen.OnTouchDownEvent -= HandleOnTouchDownEvent;

		OnRoundEnded();

		// The message is built before UpdateHighscore stores the new score, so
		// Build1PlayerGameEndMessage still compares against the previous highscore.
		ShowRoundEndDialog();

		if (numPlayers == 1) {
			UpdateHighscore();
		}

		AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioRoundEnd);
	}

	private void ShowRoundEndDialog() {
		roundEndDialog.SetActive(true);

		txtVictoryMessage.text = BuildVictoryMessage();
	}

	private string BuildVictoryMessage() {
		if (numPlayers == 1) {
			return Build1PlayerGameEndMessage();
		} else {
			return BuildMultiplayerVictoryMessage();
		}
	}

	private string BuildMultiplayerVictoryMessage() {
		string message;
		
		List<int> playersWithMaxScore = GetPlayersWithMaxScore();
		if (playersWithMaxScore.Count == 1) {
			message = ScriptLocalization.Get("VICTORY_1_PLAYER")
				.Replace("$PLAYER_NUMBER", string.Empty + (playersWithMaxScore[0] + 1));
		} else if (playersWithMaxScore.Count == numPlayers) {
			message = ScriptLocalization.Get("DRAW");
		} else {
			string victors = string.Empty;
			for (int i = 0; i < playersWithMaxScore.Count; ++i) {
				// Player numbers shown are 1-based: players 0 and 2 tied gives "1, 3".
				victors += (playersWithMaxScore[i] + 1);
				if (i < playersWithMaxScore.Count - 1) {
					victors += ", ";
				}
			}
			message = ScriptLocalization.Get("VICTORY_MANY_PLAYERS")
				.Replace("$PLAYERS_NUMBERS", victors);
		}

		return message;
	}

	/// <summary>
	/// Keeps the indices that hold the running maximum in a single pass; scores [3, 5, 5] give [1,
	/// 2].
	/// </summary>
	private List<int> GetPlayersWithMaxScore() {
		List<int> playersWithMaxScore = new List<int>();
		playersWithMaxScore.Add(0);
		int maxScore = playersScore[0];
		for (int i = 1; i < numPlayers; ++i) {
			if (playersScore[i] == maxScore) {
				playersWithMaxScore.Add(i);
			} else if (playersScore[i] > maxScore) {
				maxScore = playersScore[i];
				playersWithMaxScore.Clear();
				playersWithMaxScore.Add(i);
			}
		}
		return playersWithMaxScore;
	}

	protected abstract void OnRoundEnded();

	private void UpdateScoreDisplay() {
		for (int i = 0; i < playersScore.Length; ++i) {
			scoreDisplays[i].text = string.Empty + playersScore[i];
		}
	}

	private string Build1PlayerGameEndMessage() {
		string message;
		// Strictly greater, so only beating the stored highscore counts as new, not matching it.
		if (playersScore[0] > highscore1Player) {
			message = ScriptLocalization.Get("NEW_HIGHSCORE")
				.Replace("$HIGHSCORE", string.Empty + playersScore[0]);
		} else {
			message = ScriptLocalization.Get("GAME_END_SCORE")
				.Replace("$SCORE", string.Empty + playersScore[0]);
		}
		return message;
	}

	private void UpdateHighscore() {
		if (playersScore[0] > highscore1Player) {
			highscore1Player = playersScore[0];
			// The key includes the active scene's name, so each game scene keeps its own
			// highscore.
			PlayerPrefs.SetInt("highscore_1_player_" + SceneManager.GetActiveScene().name, highscore1Player);
		}
	}

	/// <summary>
	/// Empty by default; subclasses override these to react to touches during a running round.
	/// </summary>
	protected virtual void HandleOnTapEvent(Vector3 tapPos) {
	}

	protected virtual void HandleOnTouchDownEvent(Vector3 tapPos) {
	}

}
