/*
 * Every frame, builds one "name : score" line per Photon player and shows the list on this
 * object's TextMesh.
 */
using UnityEngine;

public class PlayerList : MonoBehaviour
{
    private TextMesh text;
    private string tempString;

	void Start () {
        text = GetComponent<TextMesh>();
	}
	void Update () {
        newPlayer();
        text.text = tempString;
	}
    public void newPlayer()
    {
        // Cleared first so each frame's list replaces the previous one rather than appending to
        // it.
        tempString = string.Empty;
        foreach (var player in PhotonNetwork.playerList)
        {
            tempString += player.name;
            tempString += " : ";
            tempString += player.GetScore();
            tempString += "\n";
        }
    }
}
