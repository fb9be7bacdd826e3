using UnityEngine;

public class roatey : MonoBehaviour {


	// Update is called once per frame
	void Update () {
		
		// Keeps only head pitch, applied locally. Yaw is handled by rotatechar on the character.
		Quaternion q = Cardboard.SDK.HeadPose.Orientation;
		Vector3 euler = new Vector3 (q.eulerAngles.x, 0,0);
		transform.localEulerAngles = euler;
	}
}
