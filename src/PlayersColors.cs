using UnityEngine;

public static class PlayersColors {

	/// <summary>
	/// The red, green and blue bits of a zero-based player's colour spell player + 1, so each of the six
	/// players has a distinct one.
	/// </summary>
	public static Color GetColorOfPlayer(int player) {
		return new Color((player + 1) >> 2 & 1, (player + 1) >> 1 & 1, (player + 1) & 1);
	}

}
