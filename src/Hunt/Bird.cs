/*
 * Holds a bird's owning player index and its current velocity.
 */
using UnityEngine;

namespace Hunt {

	[RequireComponent(typeof(SpriteRenderer), typeof(Collider2D))]
	public class Bird : CheckedMonoBehaviour {

		[CanBeZero]
		public int owner;

		public Vector3 curVelocity;

	}

}
