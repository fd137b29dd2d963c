/*
 * A pickup zone that switches a player's gun after that player stays inside it for loadingTime
 * seconds. The first collider carrying a GunSwitcher becomes the target; while it stays, progress
 * shows on its tag and a charging sound plays, and leaving resets the count. On completion it
 * plays effects, switches the gun only for the local player, reports the new gun through the
 * server or client interface by game mode and destroys itself; otherwise lifeTime destroys it
 * unused.
 */
using UnityEngine;

public class WeaponZoneSwitcher : MonoBehaviour {
 
	public string gunName;

	
	GameObject targetCustomer;
	
	public float loadingTime;
	/// <summary>
	/// Copy of the inspector loadingTime taken in Start, because loadingTime itself is reused as
	/// the progress counter.
	/// </summary>
	float initialLoadingTime;
	
	public float lifeTime;
	
	public AudioSource chragingAudioSource;
	public AudioClip switchingAudioClip;
	
	// Use this for initialization
	void Start () {
		initialLoadingTime = loadingTime;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(lifeTime < 0)
			Destroy(gameObject);
		
		lifeTime -= Time.deltaTime;
	}
	
	void OnTriggerEnter (Collider collider)
	{
		GunSwitcher gunSwitcher = collider.gameObject.GetComponentInChildren<GunSwitcher>();
		// Only one target at a time; later colliders are ignored until the target leaves or
		// finishes.
		if(targetCustomer == null && gunSwitcher != null){
			loadingTime = 0;
			targetCustomer = collider.gameObject;
		}
	}
	
	void OnTriggerStay (Collider collider)
	{
		if(targetCustomer != null && collider.gameObject == targetCustomer)
		{
			loadingTime += Time.deltaTime;
			
			PlayerTagNameScript tagName = collider.gameObject.GetComponentInChildren<PlayerTagNameScript>();
			if(tagName != null)
			{
				// Progress as a whole percentage, e.g. 1.5 s of 3 s gives 50.
				int t = (int) ((loadingTime / initialLoadingTime) * 100);
				tagName.setImportantMessage("Loading %" + t);
			}
			
			if(chragingAudioSource.clip != null && !chragingAudioSource.isPlaying)
				chragingAudioSource.Play();

			if(loadingTime >= initialLoadingTime)
			{
				if(switchingAudioClip != null)
					SoundManager.PlaySoundSimultaneously(switchingAudioClip);
			
				Vector2 glowingPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
				// Flips y from bottom-origin screen coordinates to top-origin ones.
				glowingPoint.y = Screen.height - glowingPoint.y;
			
				Vector2 glowingSize = new Vector2(Screen.width * 0.1f, Screen.width * 0.1f);
				ScreenEffects.addGlowingPoint(glowingPoint, glowingSize * 3f, glowingSize, 1000f, 3f);
						
				GunSwitcher gunSwitcher = collider.gameObject.GetComponentInChildren<GunSwitcher>();
				Player player = collider.gameObject.GetComponent<Player>();
				
				if(tagName != null)
					tagName.backToTheDefualt();
				
				if(gunSwitcher != null && player != null && player.getPlayerId() == GameVariables.playerId)
				{
					
					gunSwitcher.switchGun(gunName);
					if(GameVariables.gameMode == GameVariables.GameMode.ServerGame)
					{
						ServerInterfaces.getServerInterfaces().updateOthersGun(player.getPlayerId(), gunName);
						
					}
					else if (GameVariables.gameMode == GameVariables.GameMode.ClientGame)
					{
						ClientInterfaces.getClientInterfaces().updateMyGun(gunName);
					}
				}
								
				Destroy(gameObject);
				
				targetCustomer = null;
			}
		}
	}
	
	void OnTriggerExit (Collider collider)
	{
		
		// Stops the charging sound when any collider leaves, not only the target.
		if(chragingAudioSource.clip != null)
			chragingAudioSource.Stop();
		
		if(targetCustomer != null && collider.gameObject == targetCustomer)
		{
			loadingTime = 0;
			
			GunSwitcher gunSwitcher = collider.gameObject.GetComponentInChildren<GunSwitcher>();
			if(gunSwitcher != null)
			{
				PlayerTagNameScript tagName = collider.gameObject.GetComponentInChildren<PlayerTagNameScript>();
				if(tagName != null)
				{
					tagName.backToTheDefualt();
				}
				targetCustomer = null;
			}
			
		}
		
	}
	
	void OnCollisionEnter(Collision collision)
	{
		
	}
}
