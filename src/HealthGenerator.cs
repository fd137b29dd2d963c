/*
 * Drops health gifts around an object when it is destroyed, but only in Dev and solo modes.
 */
using UnityEngine;

public class HealthGenerator : MonoBehaviour {
    public float middleProbability;
    public int number;
	// Use this for initialization
	void Start () {
	}

    void OnDestroy()
    {
        if (GameVariables.gameMode == GameVariables.GameMode.Dev || GameVariables.gameMode == GameVariables.GameMode.SoloGame)
        {
            GameObject pre = (GameObject)Resources.Load("Ades/HelpGIFT");
            // Makes number independent tries, each spawning a gift when the roll is at most
            // middleProbability, so 4 tries at 0.25 give one gift on average.
            for(int i=0;i<number;i++){
                float probability = Random.Range(0, 1.0f);
                if (probability > middleProbability)
                {
                    continue;
                }
                // Integer offsets from -40 to 39 on x and z, placed 10 units above the object.
                Instantiate(pre, gameObject.transform.position + new Vector3(Random.Range(-40, 40), 10, Random.Range(-40, 40)), Quaternion.identity);
            }
        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
