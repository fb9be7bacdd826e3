using UnityEngine;

public class rotatechar : MonoBehaviour {


	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {

		// Keeps only head yaw, in world space, so the character turns without tilting.
		Quaternion q = Cardboard.SDK.HeadPose.Orientation;
		Vector3 euler = new Vector3 (0, q.eulerAngles.y, 0);
		transform.rotation = Quaternion.Euler (euler);
	}
}
