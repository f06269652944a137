/*
 * Falling object that, when destroyed, scatters short-lived pieces in a ring and stuns the player.
 * Start hooks the burst onto the object's own BoxDestroy event, which also gives that event a
 * subscriber, so the base class goes on to Kill the object. Start also looks up the player once.
 */
using UnityEngine;
using LansaDex.Attributes;
using LansaDex.Utility;

namespace SniperSquirrel.FallingObject
{
	public class FallingObjectExploding : FallingObjectBase
	{
		public GameObject particleSystemPrefab;
		public GameObject explosionPiecePrefab;
		public int NumberOfPieces = 8;
		public float ExplosionForce = 300f;
		public float TimeToStunPlayer = 1.0f;
        private PlayerBehaviour _player;

		private FallingObjectDestroyEventHandler _explodingDestroyHandler;

		void Start()
		{
			_explodingDestroyHandler = new FallingObjectDestroyEventHandler(explodingDestroyHandler);
			BoxDestroy += _explodingDestroyHandler;
            _player = (PlayerBehaviour)FindObjectOfType(typeof(PlayerBehaviour));
		}
		
		private void explodingDestroyHandler(object sender, FallingObjectEventArgs e)
		{
			GameObject explosionPiece = null;
			float fadeTimer = 0.5f;
			
            if (explosionPiecePrefab != null)
            {
                float tempAngle = 0.0f;
                // Angles step by 2π/NumberOfPieces radians, 45 degrees for the default 8, starting
                // at 0 along +x.
                while (tempAngle < 2 * Mathf.PI)
                {
                    explosionPiece = (GameObject)Instantiate(explosionPiecePrefab, transform.position, Quaternion.identity);
                    explosionPiece.transform.localScale = Vector3.Scale(explosionPiece.transform.localScale, 2.0f * Singleton<GameManager>.Instance.ObjectScale);
                    // Impulse size is ExplosionForce times ObjectScale.y: 300 at a scale of 0.5
                    // gives 150.
                    Vector2 force = ExplosionForce * Singleton<GameManager>.Instance.ObjectScale.y *
                        new Vector2(Mathf.Cos(tempAngle), Mathf.Sin(tempAngle));
                    explosionPiece.rigidbody2D.AddForce(force, ForceMode2D.Impulse);
                    Destroy(explosionPiece, fadeTimer); 
                    tempAngle += 2.0f * Mathf.PI / NumberOfPieces;
                }
            }

            // The stun applies even when no piece prefab is set.
            if(_player != null)
            {
                _player.Stun(TimeToStunPlayer);
            }
		}
	}
}
