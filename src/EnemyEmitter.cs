/*
 * Runs enemy waves from per-wave arrays indexed by waveCounter. generateWave loads the wave's
 * limits, or finishes the level when no wave is left. Update spawns nothing on a client. On other
 * modes, it spawns regular enemies at cached spawn points every generationRate seconds while no
 * special enemy is alive, and counts sTime toward a special enemy. When that special enemy dies,
 * or the wave has none, the wave ends. After all enemy value is cleared and waveGapTime has
 * passed, the next wave loads, and a server tells its clients. The static isSpecialEnemyAlive is
 * shared with enemy code through specialEnemyCreated and specialEnemyDestroyed.
 */
using UnityEngine;

public class EnemyEmitter : MonoBehaviour
{
    public Texture2D youSurvivedTex, newWaveTex;
    public GameObject[] initiatePoints;
    private int maxEnemyTypeCount, minEnemyTypeCount;
    private float generationRate, time, sTime;
    private float specialEnemyGenerationRate;
    public AudioSource specialMonsterSoundSource;
    public int[] specialEnemyList;
    private static bool isSpecialEnemyAlive = false;

    public float[] wavesGenerationRate;
    public int[] wavesMaxEnemiesValues;
    public int[] wavesDurationTime;
    public int waveGapTime;
    public int[] enemyMaxTypesPerWave;
    public int[] enemyMinTypesPerWave;
    private bool moveToNextWave;
    private float swithcingBetweenWaveTime;
    /// <summary>
    /// Static and not reset in Start, so the first wave loaded is whatever value this holds when
    /// the scene starts.
    /// </summary>
    public static int waveCounter;
    public GUIStyle guiStyle1;
    public bool isGameStarted = false;
    public bool isGameEnded = false;
    bool isDone = false;
    public AudioClip nextWaveSound;

    // Use this for initialization
    void Start()
    {
        time = 0f;
        // sTime starts above zero because Update treats sTime == 0 with no special enemy alive as
        // the end of the wave. A zero start would end the first wave at once.
        sTime = 0.1f;
        isSpecialEnemyAlive = false;
        generateWave(waveCounter);
        _enemyEmitter = this;

        // Spawn marker positions and radii are cached and the markers destroyed. Radii are
        // truncated to int. A radius of 3.7 becomes 3, which gives integer offsets from -3 to 2,
        // because the int Random.Range excludes its maximum.
        initialPointsPositions = new Vector3[initiatePoints.Length];
        initialPointsRaduis = new int[initiatePoints.Length];
        for (int i = 0; i < initiatePoints.Length; i++)
        {
            initialPointsPositions[i] = initiatePoints[i].transform.position;
            initialPointsRaduis[i] = (int)initiatePoints[i].GetComponent<SphereCollider>().radius;
            Destroy(initiatePoints[i]);
        }

        initiatePoints = null;
    }

    private Vector3[] initialPointsPositions; 
    private int[] initialPointsRaduis;
    private static AdesManager _adesManager; 
    private static EnemyEmitter _enemyEmitter;

    public static EnemyEmitter getEnemyEmitter()
    {
        return _enemyEmitter;
    }

    public static void specialEnemyCreated()
    {
        isSpecialEnemyAlive = true;
    }

    public static void specialEnemyDestroyed()
    {
        isSpecialEnemyAlive = false;
    }


    void OnGUI()
    {
        if (isDone)
            return;

    }

    /// <summary>
    /// waveId also indexes wavesMaxEnemiesValues, wavesDurationTime, enemyMaxTypesPerWave and
    /// enemyMinTypesPerWave. Each of them needs at least as many entries as wavesGenerationRate.
    /// </summary>
    public void generateWave(int waveId)
    {
        if (wavesGenerationRate.Length <= waveId)
        {
            Level.gameState = Level.GameState.Finished;
            isDone = true;
            return;
        }

        // Keeps the highest wave reached, never lowering the stored value.
        if (PlayerPrefs.GetInt("lastOpenLevel") < waveId)
            PlayerPrefs.SetInt("lastOpenLevel", waveId);
        EnemyGenerator.maxEnemiesValues = wavesMaxEnemiesValues[waveId];
        // The wave's duration is used as the delay in seconds before its special enemy appears.
        specialEnemyGenerationRate = wavesDurationTime[waveId];
        maxEnemyTypeCount = enemyMaxTypesPerWave[waveId];
        minEnemyTypeCount = enemyMinTypesPerWave[waveId];
        generationRate = wavesGenerationRate[waveId];
    }

    public void showNextWavePopUpMessage()
    {
        SubMenuManager subMenuManager = SubMenuManager.getSubMenuManager();
        if (subMenuManager != null && waveCounter > 0)
        {
            if (nextWaveSound != null)
                SoundManager.PlaySoundSimultaneously(nextWaveSound);

            // "You survived" is skipped if the player is dead, and it stays up for half the gap.
            // Neither message is shown before the first wave.
            if (Level.playerState != Level.PlayerState.Dead)
                subMenuManager.addMessage("You survived", 0, waveGapTime / 2, 0.3f);
            subMenuManager.addMessage("Next Wave is coming", 0, waveGapTime, 0.3f);
        }
    }

    void Update()
    {
        if (isDone) return;

        if (GameVariables.gameMode != GameVariables.GameMode.ClientGame)
        {

            #region wave switcher

            // sTime is zero only after a special enemy was spawned, and it does not grow while
            // that enemy lives. So this fires once, on the first frame after the special enemy
            // dies, and adding deltaTime keeps it from firing again.
            if (!isSpecialEnemyAlive && sTime == 0)
            {
                sTime += Time.deltaTime;
                moveToNextWave = true;
            }

            #endregion wave switcher

            #region Enemy Generator

            if (!moveToNextWave)
            {
                // Regular spawning pauses while a special enemy is alive. The timer restarts after
                // each spawn.
                if (time > generationRate && !isSpecialEnemyAlive)
                {
                    int index = UnityEngine.Random.Range(0, initialPointsPositions.Length);
                    Vector3 pos = initialPointsPositions[index];
                    pos += new Vector3(Random.Range(-initialPointsRaduis[index], initialPointsRaduis[index]), 0f, Random.Range(-initialPointsRaduis[index], initialPointsRaduis[index]));
                    // The int Random.Range excludes its maximum. With min 0 and max 3, types 0, 1
                    // and 2 can appear.
                    int type = UnityEngine.Random.Range(minEnemyTypeCount, maxEnemyTypeCount);
                    EnemyGenerator enemyGenerator = EnemyGenerator.getEnemyGenerator();
                    enemyGenerator.createEnemy(type, pos, false);
                    time = 0f;
                }
                time += Time.deltaTime;
                if (!isSpecialEnemyAlive)
                    sTime += Time.deltaTime;
            }


            else if (EnemyGenerator.enemiesValues <= 0)
            {
                // Runs once at the start of the gap: it advances waveCounter, shows the popup if a
                // wave remains and, as server, notifies clients.
                if (swithcingBetweenWaveTime == 0f)
                {
                    waveCounter++;
                    if (waveCounter < wavesDurationTime.Length)
                        showNextWavePopUpMessage();
                    if (GameVariables.gameMode == GameVariables.GameMode.ServerGame)
                    {
                        ServerInterfaces interfaces = ServerInterfaces.getServerInterfaces();
                        interfaces.NextWave(waveCounter);
                    }
                }
                swithcingBetweenWaveTime += Time.deltaTime;
                // After the gap, generateWave loads the new wave, or finishes the level if
                // waveCounter has passed the last wave.
                if (swithcingBetweenWaveTime > waveGapTime)
                {
                    moveToNextWave = false;
                    swithcingBetweenWaveTime = 0f;
                    generateWave(waveCounter);
                }
            }

            #endregion Enemy Generator

            #region special enemy generator

            // specialEnemyList is indexed by waveCounter, so it needs an entry for each wave.
            if (sTime > specialEnemyGenerationRate && !isSpecialEnemyAlive)
            {
                int specialEnemyType = specialEnemyList[waveCounter];
                // A value of -1 means the wave has no special enemy, so the wave ends as soon as
                // its timer elapses. sTime is set non-zero so the check at the top of Update does
                // not fire again.
                if (specialEnemyType == -1)
                {
                    moveToNextWave = true;
                    sTime = Time.deltaTime;
                }
                else
                {
                    int index = UnityEngine.Random.Range(0, initialPointsPositions.Length);
                    Vector3 pos = initialPointsPositions[index];
                    pos += new Vector3(Random.Range(-initialPointsRaduis[index], initialPointsRaduis[index]), 0f, Random.Range(-initialPointsRaduis[index], initialPointsRaduis[index]));
                    EnemyGenerator enemyGenerator = EnemyGenerator.getEnemyGenerator();
                    enemyGenerator.createEnemy(specialEnemyType, pos, true);
                    isSpecialEnemyAlive = true;
                    // sTime is held at 0 while the special enemy lives, which arms the wave-end
                    // check for when it dies.
                    sTime = 0f;

                    specialMonsterSoundSource.Play();
                }
            }
            #endregion special enemy generator
        }

    }

}
