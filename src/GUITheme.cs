using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The interface's colours; one default theme.
/// </summary>
public class GUITheme {

	public static GUITheme CurrentTheme = new GUITheme();

	public Color cameraBackgroundColor = new Color(0.1f, 0.1f, 0.2f);
	public Color dialogColor = new Color(0.2f, 0.2f, 0.3f);
	public Color btnImageColor = new Color(0.9f, 0.9f, 0.9f);
	public Color fontColor = new Color(1, 1, 1);

	public static void ApplyToResources() {
		foreach (Text text in Object.FindObjectsOfType<Text>()) {
			text.color = CurrentTheme.fontColor;
		}
	}

}
