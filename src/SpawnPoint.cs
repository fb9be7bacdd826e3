/*
 * Marks a position and rotation that ServerClass picks at random for spawning.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour {


	public int teamId;
}
