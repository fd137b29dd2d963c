/*
 * Drives one enemy in a networked game: the host chases the nearest player with a NavMeshAgent and
 * publishes its state to a shared EnemyBean, while a client only replays that bean. Start scales
 * speeds and strips the components that the current mode does not use. Each frame, Update looks up
 * the bean by the Enemy id. When the bean is gone or marked dead, the object is destroyed on every
 * side. EnemyFireScript on a child reads target to aim.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour {
    /// <summary>
    /// World point the host steers toward and the child fire script aims at; it keeps its last
    /// value on frames when no player is found.
    /// </summary>
    public Vector3 target;
    private Enemy enemy;
    private Damage damageScript;
    /// <summary>
    /// Base move speed. Start multiplies it by speedRatio only when a NavMeshAgent is present, so
    /// with ratio 1.5 a value of 4 becomes 6, and the client branch of Update uses the result as
    /// units per second.
    /// </summary>
    public float initialSpeed;
    public float speedRatio;
    void OnGUI()
    {
    }
    // Use this for initialization
    void Start() {
        enemy = GetComponent<Enemy>();
        damageScript = gameObject.GetComponent<Damage>();
        NavMeshAgent agent = gameObject.GetComponent<NavMeshAgent>();
        if (agent != null)
        {
            // The scaled value is also used as acceleration, so the agent reaches full speed in
            // about one second.
            initialSpeed *= speedRatio;
            agent.speed = initialSpeed;
            agent.acceleration = initialSpeed;
            Animation enemiesAnimations = GetComponentInChildren<Animation>();
            if (enemiesAnimations != null)
            {
                foreach (AnimationState state in enemiesAnimations)
                {
                    // Every animation state gets speedRatio as its playback speed, matching the
                    // scaled movement.
                    state.speed = speedRatio;
                }
            }
        }
        // Clients drop the agent and follow bean positions in Update instead; only the host
        // switches the damage script on.
        if (GameVariables.gameMode == GameVariables.GameMode.ClientGame)
        {
            if (agent != null)
            {
                Destroy(agent);
            }
        }
        else
        {
            if (damageScript != null)
            {
                damageScript.isActive = true;
            }
        }
        // The rigidbody is removed in every mode, so movement comes only from the agent or from
        // direct transform writes.
        Destroy(rigidbody);
    }
	
	// Update is called once per frame
	void Update () {
        float deltTime = Time.deltaTime;
        SharedData sharedData = SharedData.getSharedData();
        // The bean is keyed by the id EnemyGenerator assigned; a missing entry means the enemy was
        // removed from shared data.
        EnemyBean enemyBean = sharedData.getEnemyBean(enemy.getId());
        if (enemyBean == null || enemyBean.isDead)
        {
            if (damageScript != null)
            {
                damageScript.setDamage(0);
            }
            Destroy(gameObject);
            return;
        }
        if (GameVariables.gameMode != GameVariables.GameMode.ClientGame)
        {
            // Host only: picks the player with the smallest squared distance, which keeps the same
            // order as real distance without a square root.
            GameObject[] gemeObjects = GameObject.FindGameObjectsWithTag("TankerPlayer");
            if (gemeObjects.Length > 0)
            {
                int clossetTarget = -1;
                float minSqrDistance = float.MaxValue;
                for (int i = 0; i < gemeObjects.Length; i++)
                {
                    Vector3 distance = gemeObjects[i].transform.position - transform.position;
                    float sqrMagn = distance.sqrMagnitude;
                    if (minSqrDistance > sqrMagn)
                    {
                        minSqrDistance = sqrMagn;
                        clossetTarget = i;
                    }
                }
                if (clossetTarget != -1)
                {
                    BoxCollider col = gemeObjects[clossetTarget].gameObject.GetComponent<BoxCollider>();
                    SphereCollider sol = gemeObjects[clossetTarget].gameObject.GetComponent<SphereCollider>();
                    // The aim point is the player's position shifted by its collider center, with
                    // a box collider taking precedence over a sphere.
                    target = gemeObjects[clossetTarget].transform.position;
                    if (col != null)
                    {
                        target += col.center;
                    }
                    else if (sol != null)
                    {
                        target += sol.center;
                    }
                }
            }
            if (damageScript != null)
            {
                // On the host the damage script is the source of health, and it is copied into the
                // bean for clients.
                enemyBean.setHealthRatio(damageScript.healthRatio);
            }
            NavMeshAgent agent = gameObject.GetComponent<NavMeshAgent>();
            if (agent != null)
            {
                agent.SetDestination(target);
                // Stops once inside the agent's stopping distance and resumes as soon as the gap
                // grows again.
                if (agent.remainingDistance < agent.stoppingDistance)
                {
                    agent.Stop();
                }
                else
                {
                    agent.Resume();
                }
            }
            if (enemyBean != null)
            {
                // Position and yaw are published every frame for the client branch below.
                enemyBean.setPosition(gameObject.transform.position);
                enemyBean.setYRotation(gameObject.transform.rotation.eulerAngles.y);
            }
        }
        else
        {
            Vector3 position = transform.position;
            // Client only: the bean position written by the host is the goal, and this local
            // shadows the target field.
            Vector3 target = enemyBean.getPosition();
            // Moves at most initialSpeed × deltaTime per frame. With speed 6 and a 0.02 s frame
            // the step is 0.12, so any remaining gap of 0.12 or less is closed by snapping to the
            // bean position instead.
            if ((position - target).magnitude > initialSpeed * deltTime)
            {
                // Direction is taken on the XZ plane only, so height differences never tilt the
                // move and are corrected only by the snap.
                Vector2 directionVect = new Vector2(target.x, target.z) - new Vector2(position.x, position.z);
                directionVect.Normalize();
                transform.position += new Vector3(directionVect.x, 0, directionVect.y) * initialSpeed * deltTime;
                Vector3 diradv = new Vector3(directionVect.x, 0, directionVect.y);
                transform.LookAt(transform.position + diradv);
            }
            else
            {
                transform.position = target;
            }
            if (damageScript != null)
            {
                // On clients health flows the other way, from the bean into the damage script.
                damageScript.setHealthRatio(enemyBean.getHealthRatio());
            }
            Quaternion qua = Quaternion.identity;
            // The yaw from the bean is applied last and sets the final facing.
            qua.eulerAngles = new Vector3(0, enemyBean.getYRotation(), 0);
            gameObject.transform.rotation = qua;
        }
	}
    /// <summary>
    /// The script keeps running while the enemy is out of every camera's view: the host still
    /// chases and publishes it, and a dead enemy is still destroyed.
    /// </summary>
    void OnBecameVisible() {
        enabled = true;
    }
    void OnBecameInvisible() {
    }
}
