using UnityEngine;

/// <summary>
/// Moves the local player from the stick and from walk toggles driven by the Cardboard trigger,
/// head pitch or both. It also sets the animator's Speed value, which NetworkCharactar sends to
/// other clients.
/// </summary>
public class Autowalk : Photon.MonoBehaviour
{
	private const int RIGHT_ANGLE = 90;
	private AudioSource audiosound;
	public GameObject shooting;
	private bool isWalking = false;
	private Animator anim;
	private CardboardHead head;
	private ShootingScript shoot;

	[Tooltip("With this speed the player will move.")]
	public float speed;

	[Tooltip("Activate this checkbox if the player shall move when the Cardboard trigger is pulled.")]
	public bool walkWhenTriggered;

	[Tooltip("Activate this checkbox if the player shall move when he looks below the threshold.")]
	public bool walkWhenLookDown;

	[Tooltip("This has to be an angle from 0° to 90°")]
	public double thresholdAngle;

	[Tooltip("Activate this Checkbox if you want to freeze the y-coordiante for the player. For example in the case of you have no collider attached to your CardboardMain-GameObjectand you want to stay in a fixed level.")]
	public bool freezeYPosition;

	[Tooltip("This is the fixed y-coordinate.")]
	public float yOffset;

	//If the player is falling
	public float gravity = 1F;

	private void Start()
	{
		shoot = shooting.GetComponent<ShootingScript> ();
		audiosound = GetComponent<AudioSource> ();
		audiosound.volume = 0.4f;
		anim = GetComponentInChildren<Animator> ();
		// Needs a main camera with a StereoController. Every movement check below reads this head.
		head = Camera.main.GetComponent<StereoController>().Head;
	}

    void OnGUI()
    {
    }

	private void Update()
	{

		//Prevents the player from falling.
		if (transform.position.y < 1f) {
			// A drop below y 1 puts the player at (0, 2, 0), and x and z are reset too.
			transform.position = new Vector3 (0f, 2f, 0f);
		}

		//Saves the character controller component to move the player.
		CharacterController controller =  GetComponent<CharacterController>();

		//Let the player move. Direction are on the move-axis in Unity.
		Vector3 forward = new Vector3(head.transform.forward.x, 0, head.transform.forward.z).normalized * -(Input.GetAxis("Vertical") * 10) * Time.deltaTime;

		// This is a constant sink per second, not an accelerating fall. It keeps the controller
		// pressed down every frame.
		forward.y -= gravity * Time.deltaTime;

		controller.Move (forward);

		//Only change walking state when not aiming at another player
		if(shoot.AmILookingAtPlayer() == false){

			//Case: Move only when the cardboard trigger is pressed. This button will be activated in Unity as an Inspector-Parameter.
			if (walkWhenTriggered && !walkWhenLookDown && !isWalking) {
				if (Cardboard.SDK.Triggered) {
					audiosound.Play ();
					isWalking = true;
				}
			} else if (walkWhenTriggered && !walkWhenLookDown && isWalking) {
				if (Cardboard.SDK.Triggered) {
					audiosound.Stop ();
					isWalking = false;
				}
			}

			//Case: Move only when the player looks down.
			if (walkWhenLookDown && !walkWhenTriggered) {
				if (!isWalking) {
					// eulerAngles.x runs from 0 to 360 and grows as the head tips down. With
					// thresholdAngle 20, a pitch of 30 starts walking. Looking up gives values
					// near 360, which fall outside the window.
					if (head.transform.eulerAngles.x >= thresholdAngle && head.transform.eulerAngles.x <= RIGHT_ANGLE) {
						audiosound.Play ();
						isWalking = true;
					}
				} else if (isWalking) {
					if (head.transform.eulerAngles.x <= thresholdAngle || head.transform.eulerAngles.x >= RIGHT_ANGLE) {
						audiosound.Stop ();
						isWalking = false;
					}
				}
			}

			//Case: Move only when the player looks down and the trigger is pressed.
			if (walkWhenLookDown && walkWhenTriggered && !isWalking) {
				// Walking starts only on a trigger pull made while the pitch is inside the window.
				if (head.transform.eulerAngles.x >= thresholdAngle && Cardboard.SDK.Triggered && head.transform.eulerAngles.x <= RIGHT_ANGLE) {
					audiosound.Play ();
					isWalking = true;
				}
			} else if (walkWhenLookDown && walkWhenTriggered && isWalking) {
				// Looking up gives pitch values near 360, which pass both tests here. That stops
				// walking even without a pull.
				if (head.transform.eulerAngles.x >= thresholdAngle && (Cardboard.SDK.Triggered || head.transform.eulerAngles.x >= RIGHT_ANGLE)) {
					audiosound.Stop ();
					isWalking = false;
				}
			}
		}

		//If the player walks.
		if (isWalking) {
			anim.SetFloat ("Speed", 0.2f);

			Vector3 forward2 = new Vector3 (head.transform.forward.x, 0, head.transform.forward.z).normalized * speed * Time.deltaTime;

			// Translate works in local space. Rotating the world-space head direction by the
			// inverse body yaw expresses it in local axes, as long as the body only has yaw.
			Quaternion rot = Quaternion.Euler (new Vector3 (0, -transform.rotation.eulerAngles.y, 0));

			transform.Translate (rot * forward2);
		} else {
			anim.SetFloat ("Speed", 0f);
		}

		//Freezes the y-position to a fixed position when you have no collider at the game-character but you want to stay at a fixed y level.
		if (freezeYPosition == true) {

			// This runs after all movement, so the fixed height overrides gravity and the fall
			// reset.
			transform.position = new Vector3 (transform.position.x, yOffset, transform.position.z);
		
		} 
	}
}
