using UnityEngine;

/// <summary>
/// The tank of one player. The local player moves by its bean's moving action and writes its state
/// back; any other player's tank follows its bean.
/// </summary>
public class Player : MonoBehaviour
{
	private int playerId = -1;
	private Damage damage;

	public void setPlayerId (int playerId)
	{
		this.playerId = playerId;
	}

	public int getPlayerId ()
	{
		return playerId;
	}

	void Start ()
	{
		damage = GetComponent<Damage> ();
		damage.isActive = true;
		if (playerId == GameVariables.playerId) {
			damage.setDamageAfterEffect (ScreenEffects.showHeroDamageEffect);
		}
	}

	void Update ()
	{
		PlayerBean playerBean = SharedData.getSharedData ().getPlayerBean (playerId);
		if (playerBean == null || playerBean.isDead) {
			Destroy (gameObject);
			return;
		}
		if (playerId == GameVariables.playerId) {
			Vector2 movingAction = playerBean.getMovingAction ();
			if (movingAction.sqrMagnitude != 0) {
				// The moving action lies on the ground plane: x stays x and y becomes z.
				Vector3 direction = new Vector3 (movingAction.x, 0, movingAction.y);
				transform.position += direction * Settings.generalSpeed * Time.deltaTime;
				transform.LookAt (transform.position + direction);
			}
			playerBean.setPosition (transform.position);
			playerBean.setHealthRatio (damage.healthRatio);
			MainGUI.healtRatio = damage.healthRatio;
			GameVariables.playerScore = playerBean.getScore ();
		} else {
			transform.position = playerBean.getPosition ();
		}
	}

	/// <summary>
	/// Only a death ends the game: when the scene unloads the health is still above zero.
	/// </summary>
	void OnDestroy ()
	{
		if (playerId == GameVariables.playerId && damage != null && damage.health <= 0) {
			MainGUI.healtRatio = 0;
			Level.playerState = Level.PlayerState.Dead;
			Level.gameState = Level.GameState.Ended;
			if (GameVariables.gameMode == GameVariables.GameMode.ClientGame) {
				ClientInterfaces.getClientInterfaces ().iAmDead ();
			}
		}
	}
}
