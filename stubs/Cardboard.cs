// Stand-in for the Cardboard SDK and the phone's sensors: the example sets the trigger and the head
// pose from typed lines; the enabled Cardboard component (or an idle one) reports them.
using UnityEngine;

public class Cardboard : MonoBehaviour
{
	public static bool trigger;
	public static Quaternion orientation = Quaternion.identity;
	static Cardboard idle = new();

	public static Cardboard SDK => FindObjectsOfType<Cardboard>().FirstOrDefault(c => c.enabled) ?? idle;
	public bool VRModeEnabled;
	public bool Triggered => trigger;
	public Pose3D HeadPose => new() { Orientation = orientation };
}

public class Pose3D
{
	public Quaternion Orientation;
}

// Head tracking: turns its transform to the head pose each frame.
public class CardboardHead : MonoBehaviour
{
	void Update() => transform.localRotation = Cardboard.SDK.HeadPose.Orientation;
}

public class StereoController : MonoBehaviour
{
	public CardboardHead Head => GetComponent<CardboardHead>();
}
