using System;
using UnityEngine;

/// <summary>
/// Touch down as the pointer's button goes down, tap as it comes up.
/// </summary>
public class TouchScreen : CheckedMonoBehaviour {

	public event Action<Vector3> OnTouchDownEvent;
	public event Action<Vector3> OnTapEvent;

	private void Update() {
		if (Input.GetMouseButtonDown(0)) {
			OnTouchDownEvent?.Invoke(Input.mousePosition);
		}
		if (Input.GetMouseButtonUp(0)) {
			OnTapEvent?.Invoke(Input.mousePosition);
		}
	}

}
