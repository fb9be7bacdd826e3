using UnityEngine;

/// <summary>
/// Holds no behaviour yet; both Start and Update are empty.
/// </summary>
public class MushroomSpawn : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
