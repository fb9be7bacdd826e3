/*
 * Keeps a networked character in step across players. The owner streams its position, rotation and
 * animator Speed, and every other copy eases toward the last values it received.
 */
using UnityEngine;

public class NetworkCharactar : Photon.MonoBehaviour {
	private Animator anim;
	private Vector3 realPosition = Vector3.zero;
	private Quaternion realRotation = Quaternion.identity;

	// Use this for initialization
	void Start () {
		anim = GetComponentInChildren<Animator>();
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!photonView.isMine)
		{
			// Each frame closes a tenth of the remaining gap, so a gap of 10 units becomes 9, then
			// 8.1.
			transform.position = Vector3.Lerp(transform.position, realPosition, 0.1f);
			transform.rotation = Quaternion.Lerp(transform.rotation, realRotation, 0.1f);
		}
	}
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if(stream.isWriting)
		{
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);

			if(anim != null)
			{
				stream.SendNext(anim.GetFloat("Speed"));
			}
		}
		else
		{
			// Reads must follow the write order: position, then rotation, then Speed.
			realPosition = (Vector3)stream.ReceiveNext();
			realRotation = (Quaternion)stream.ReceiveNext();

			if(anim != null)
			{
				anim.SetFloat("Speed", (float)stream.ReceiveNext());
			}
		}
	}
}
