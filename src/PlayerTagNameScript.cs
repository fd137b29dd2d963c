/*
 * Each GUI pass labels a point height units above this object with the message set, or else the
 * name from this player's bean, and draws nothing without a bean or a main camera.
 */
using UnityEngine;

/// <summary>
/// Draws the player's name above the tank, or an important message in its place.
/// </summary>
public class PlayerTagNameScript : MonoBehaviour
{
	public float height;

	private string importantMessage;

	public void setImportantMessage (string message)
	{
		importantMessage = message;
	}

	public void backToTheDefualt ()
	{
		importantMessage = null;
	}

	void OnGUI ()
	{
		Player player = GetComponent<Player> ();
		PlayerBean playerBean = SharedData.getSharedData ().getPlayerBean (player.getPlayerId ());
		if (playerBean == null || Camera.main == null) {
			return;
		}
		string text = importantMessage != null ? importantMessage : playerBean.getPlayerName ();
		Vector3 point = Camera.main.WorldToScreenPoint (transform.position + Vector3.up * height);
		GUI.color = Color.white;
		// GUI rectangles count y from the top and WorldToScreenPoint counts it from the bottom, so
		// y is flipped; the offsets of 100 and 15 centre the 200 by 30 box on the point.
		GUI.Label (new Rect ((int)point.x - 100, Screen.height - (int)point.y - 15, 200, 30), text);
	}
}
