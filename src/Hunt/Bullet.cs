/*
 * Passes each 2D collision to the GameHunt set by BindToGame, which must be called first.
 */
using UnityEngine;

namespace Hunt {

	public class Bullet : CheckedMonoBehaviour {

		private GameHunt game;

		public void BindToGame(GameHunt game) {
			this.game = game;
		}

		public void OnCollisionEnter2D(Collision2D collision) {
			game.OnBulletEnteredCollisionWith(this, collision.collider);
		}

	}

}
