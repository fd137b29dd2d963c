/*
 * Runs a boss enemy's repeating electric attack and feeds its icon and health to the main GUI.
 * Update adds frame time to a waiting timer. When that timer passes superAttackWaiting an attack
 * starts, and a second timer drives its phases on the child TeddyWalkAI, LightingBallController
 * and TeddyElectricGun components. Start and OnDestroy report creation and removal to EnemyEmitter
 * as a pair.
 */
using UnityEngine;

public class TeddyAI : MonoBehaviour {
    public Texture2D icon;
    private Damage damage;
    public float superAttackWaiting;
    public float electrityChargingTime;
    public AudioClip teddyDieSound;
    private float superAttackTime;
    private bool attackWithSuperAttack;
    private float timeElectrityCharging;
	// Use this for initialization
	void Start () {
        damage = gameObject.GetComponent<Damage>();
        EnemyEmitter.specialEnemyCreated();
	}
	
	// Update is called once per frame
	void Update () {
        if (damage != null)
        {
            // Written every frame so the GUI bar follows this boss while it lives; OnDestroy
            // clears both values.
            MainGUI.enemyIcon = icon;
            MainGUI.mainEnemyRatio = damage.healthRatio;
        }

        //electricity attack
        if (attackWithSuperAttack)
        {
            TeddyWalkAI walkAI = gameObject.GetComponentInChildren<TeddyWalkAI>();
            timeElectrityCharging += Time.deltaTime;
            LightingBallController eyes = gameObject.GetComponentInChildren<LightingBallController>();
            if (eyes != null)
            {
                eyes.setSize(100, 80);
                eyes.setEnergy(0.6f,0.4f);
                eyes.setColor(Color.yellow);
            }

            // With electrityChargingTime 4, the eyes glow yellow at once, the walk switches to the
            // electric attack after 2 s, the guns turn on after 4 s and everything resets after 8
            // s.
            if (timeElectrityCharging > electrityChargingTime /2)
            {
                walkAI.setElectricityAttack();
            }
            if (timeElectrityCharging > electrityChargingTime )
            {
                TeddyElectricGun[] guns = gameObject.GetComponentsInChildren<TeddyElectricGun>();
                if (guns != null)
                {
                    for (int i = 0; i < guns.Length; i++)
                    {
                        // active() only acts on its first call, so repeating it every frame of
                        // this phase changes nothing.
                        guns[i].active();
                    }
                }
            }
            if (timeElectrityCharging > electrityChargingTime * 2)
            {
                attackWithSuperAttack = false;
                timeElectrityCharging = 0;
                eyes.setColor(new Color(0.8f, 0.8f, 1.0f, 1.0f));
                walkAI.setNormalMood();
                TeddyElectricGun[] guns = gameObject.GetComponentsInChildren<TeddyElectricGun>();
                if (guns != null)
                {
                    for(int i=0;i<guns.Length;i++){
                        guns[i].disActive();
                    }
                }
            }
            
        }
        // The waiting timer keeps running during an attack, so the wait is measured from the start
        // of one attack to the start of the next.
        if (superAttackTime > superAttackWaiting)
        {
            attackWithSuperAttack = true;
            superAttackTime = 0;
        }
        superAttackTime +=Time.deltaTime ;
	}

    void OnDestroy()
    {
		if (teddyDieSound != null)
		{
			SoundManager.PlaySoundSimultaneously(teddyDieSound);
		}

        MainGUI.enemyIcon = null;
        MainGUI.mainEnemyRatio = 0;
        EnemyEmitter.specialEnemyDestroyed();
    }
}
