using System.Collections.Generic;
using UnityEngine;

namespace Hunt {

	/// <summary>
	/// A touch fires a bullet; a bullet that hits a bird earns the bird's owner a point.
	/// </summary>
	public class GameHunt : GameSameScreenMultiplayer {

		private const float BULLET_LIFETIME_SEC = 0.2f;

		public Bird birdPrefab;
		public Bullet bulletPrefab;
		public float birdSpeed = 100;

		private List<Bird> birds = new List<Bird>();

		// One bullet scores at most once, even over two birds.
		private HashSet<Bullet> spentBullets = new HashSet<Bullet>();

		protected override void OnRoundStarted() {
			for (int i = 0; i < numPlayers; ++i) {
				LaunchBird(i);
			}
		}

		private void LaunchBird(int owner) {
			Bird bird = Instantiate(birdPrefab);
			bird.owner = owner;
			bird.GetComponent<SpriteRenderer>().color = PlayersColors.GetColorOfPlayer(owner);
			bird.transform.position = new Vector3(0, Random.Range(0, Screen.height), 0);
			bird.curVelocity = new Vector3(birdSpeed, 0, 0);
			birds.Add(bird);
		}

		protected override void Update() {
			base.Update();

			if (!IsGameInteractable()) {
				return;
			}
			foreach (Bird bird in birds.ToArray()) {
				bird.transform.position += bird.curVelocity * Time.deltaTime;
				if (bird.transform.position.x > Screen.width) {
					// Alone, an escaped bird ends the round; otherwise its owner loses a point.
					if (numPlayers == 1) {
						EndRound();
						return;
					}
					ReplaceBird(bird, -1);
				}
			}
		}

		protected override void HandleOnTouchDownEvent(Vector3 tapPos) {
			// One world unit is one pixel.
			Bullet bullet = Instantiate(bulletPrefab);
			bullet.transform.position = tapPos;
			bullet.BindToGame(this);
			Destroy(bullet.gameObject, BULLET_LIFETIME_SEC);
		}

		public void OnBulletEnteredCollisionWith(Bullet bullet, Collider2D collider) {
			Bird bird = collider.GetComponent<Bird>();
			if (!IsGameInteractable() || spentBullets.Contains(bullet) || !birds.Remove(bird)) {
				return;
			}
			spentBullets.Add(bullet);
			Destroy(bullet.gameObject);
			ReplaceBird(bird, 1);
		}

		// The bird goes, and a new one of its owner starts.
		private void ReplaceBird(Bird bird, int points) {
			birds.Remove(bird);
			Destroy(bird.gameObject);
			EarnPoints(points, bird.owner);
			LaunchBird(bird.owner);
		}

		protected override void OnNewRoundScheduled() {
			foreach (Bird bird in birds) {
				Destroy(bird.gameObject);
			}
			birds.Clear();
			spentBullets.Clear();
		}

		protected override void OnRoundEnded() {
		}

	}

}
