/*
 * Registers with the TrackableBehaviour on the same object, if there is one, and copies each
 * tracking status change into GameVariables.
 */
using UnityEngine;

/// <summary>
/// Tells the game whether the camera sees the game poster.
/// </summary>
public class PosterTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
	void Start ()
	{
		TrackableBehaviour trackableBehaviour = GetComponent<TrackableBehaviour> ();
		if (trackableBehaviour != null) {
			trackableBehaviour.RegisterTrackableEventHandler (this);
		}
	}

	public void OnTrackableStateChanged (TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
		if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED) {
			GameVariables.isOnRAIT = true;
			// Unlike isOnRAIT, this flag is not cleared in the else branch, so it stays true after
			// the poster is lost.
			GameVariables.isDetectGameFeild = true;
		} else {
			GameVariables.isOnRAIT = false;
		}
	}
}
