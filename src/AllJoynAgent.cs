/*
 * Only on Android, logs the AllJoyn library version and build info when this component wakes, and
 * stops AllJoyn processing when the application quits.
 */
using UnityEngine;

using AllJoynUnity;

public class AllJoynAgent : MonoBehaviour
{
    #region Unity Messages

    void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("AllJoyn Library version: " + AllJoyn.GetVersion());
            Debug.Log("AllJoyn Library buildInfo: " + AllJoyn.GetBuildInfo());
        }
    }

    void OnApplicationQuit()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AllJoyn.StopAllJoynProcessing();
        }
    }
    #endregion
}
