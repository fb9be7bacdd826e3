/*
 * Collisions arriving once the per-frame timer reaches two seconds restart that timer; player
 * collisions also play a sound and report the owner to ServerClass.
 */
using UnityEngine;

public class MushroomCollectable : Photon.MonoBehaviour
{
	public float regenTimer;
	public AudioClip impact;

	void Start ()
	{
	}

	void Update ()
	{
		regenTimer += Time.deltaTime;
	}

	void OnCollisionEnter (Collision collision)
	{
		Debug.Log ("Collide");
		if (regenTimer >= 2f)
		{
			// Resetting before the tag check means any collision, not only a player's, restarts
			// the two-second wait.
			regenTimer = 0f;
			if (collision.collider.tag == "Player")
			{
				PhotonPlayer player = collision.gameObject.GetPhotonView ().owner;
				AudioSource.PlayClipAtPoint (impact, transform.position);
				Debug.Log ("AHHH!!");
				GameObject.Find ("_SCRIPTS").GetComponent<ServerClass> ().mushroomcollected (player, photonView);
			}
		}
	}
}
