using UnityEngine;

/// <summary>
/// The scene's sounds and sprites, reached through Instance.
/// </summary>
public class Assets : CheckedMonoBehaviour {

	public class SoundVariants {
		public AudioClip[] variants;
	}

	public static Assets Instance;

	public AudioClip audioNewRound, audioRoundStart, audioRoundEnd, audioPlayerFail;

	// An entry per player.
	public SoundVariants[] audioPlayerSuccess;

	public Sprite sprTimer, sprScoreForVictory, sprHighscore;

	protected override void OnAwake() {
		base.OnAwake();
		Instance = this;
	}

}
