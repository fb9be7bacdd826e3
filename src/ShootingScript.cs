/*
 * Each frame this regenerates health, aims along the model's forward axis and fires when the
 * trigger is pulled while a player is in sight. A hit sends GotShot to the owner of the target,
 * who loses health and respawns through ServerClass at zero.
 */
using UnityEngine;

public class ShootingScript : Photon.MonoBehaviour {

	//ReyCast
	public RaycastHit raycastHit;
	public GameObject player;
	public GameObject model;
	/// <summary>
	/// Static, so every ShootingScript in the process shares this one value.
	/// </summary>
	public static int health = 100;
	public float healthRegenTimer = 0f;

	public float shootRegenTimer = 0f;

	Vector3 direction;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
		direction = model.transform.forward;

		healthRegenTimer += Time.deltaTime;
		// Adds 10 each second while health is at most 90, so it never passes 100.
		if (healthRegenTimer >= 1 && health <= 90) {
			healthRegenTimer = 0;
			health += 10;
			
		}

		shootRegenTimer += Time.deltaTime;
		// Fires at most once every 1.3 seconds, and the timer resets only when a shot is made.
		if (Cardboard.SDK.Triggered && AmILookingAtPlayer () && shootRegenTimer >= 1.3f) {
			shootRegenTimer = 0;
			Shoot ();
		}


		Debug.DrawRay (transform.position, direction * 1000f);
	}

	public bool AmILookingAtPlayer()
	{
		if (Physics.Raycast(transform.position, direction, out raycastHit, 1000f))
		{
			if (raycastHit.collider.tag == "Player")
			{
				return true;
			}
		}

		else
		{
			return false;
		}
		return false;
	}

	public void Shoot()
	{
        // Relies on raycastHit being filled by the AmILookingAtPlayer call in the same condition;
        // the RPC runs only on the owner of the hit object's parent.
        photonView.RPC ("GotShot", raycastHit.collider.transform.parent.gameObject.GetPhotonView ().owner);
	}

	[PunRPC]
	public void GotShot(PhotonMessageInfo info)
	{
		Debug.Log ("Melons" + health);
		// Without regeneration in between, two hits take health from 100 to 0.
		health -= 50;
		if (health <= 0) {
			GameObject.Find("_SCRIPTS").GetComponent<ServerClass>().killandrespawn(PhotonNetwork.player);
		}
    }

	void OnGUI()
	{
		GUILayout.Label (AmILookingAtPlayer ().ToString());
		GUILayout.Label (health.ToString());
	}
}
