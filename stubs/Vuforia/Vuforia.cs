// Stand-in for the Vuforia AR extension's Unity scripts: trackables and virtual buttons, with the
// device side (the camera seeing the poster, a finger covering a button) driven by the host.
using System.Collections.Generic;
using UnityEngine;

public interface IVirtualButtonEventHandler
{
	void OnButtonPressed(VirtualButtonBehaviour vb);
	void OnButtonReleased(VirtualButtonBehaviour vb);
}

public class VirtualButtonBehaviour : MonoBehaviour
{
	readonly List<IVirtualButtonEventHandler> handlers = new List<IVirtualButtonEventHandler>();

	public void RegisterEventHandler(IVirtualButtonEventHandler handler) { handlers.Add(handler); }

	/// <summary>Device side: the button is covered (pressed) or uncovered (released).</summary>
	public void SetPressed(bool pressed)
	{
		foreach (IVirtualButtonEventHandler h in handlers.ToArray())
			if (pressed) h.OnButtonPressed(this); else h.OnButtonReleased(this);
	}
}

public interface ITrackableEventHandler
{
	void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}

public class TrackableBehaviour : MonoBehaviour
{
	public enum Status { UNKNOWN, NOT_FOUND, DETECTED, TRACKED }

	static bool posterSeen;
	readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
	public Status CurrentStatus { get; private set; } = Status.UNKNOWN;

	public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }

	/// <summary>Like the tracker, the state change reaches the handlers in the trackable's own update.</summary>
	void Update()
	{
		Status status = posterSeen ? Status.TRACKED : Status.NOT_FOUND;
		if (status == CurrentStatus) return;
		Status previous = CurrentStatus;
		CurrentStatus = status;
		foreach (ITrackableEventHandler h in handlers.ToArray()) h.OnTrackableStateChanged(previous, status);
	}

	/// <summary>Device side: the camera starts or stops seeing the poster.</summary>
	public static void CameraSeesPoster(bool seen) { posterSeen = seen; }
}
