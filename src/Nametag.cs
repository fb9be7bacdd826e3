using UnityEngine;

public class Nametag : Photon.MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// The owner's name is read once, so a later rename does not update the tag.
		GetComponent<TextMesh> ().text = photonView.owner.name;
	}
}
