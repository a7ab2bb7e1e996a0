/*
 * Plays a looping timeline of UI moves. Each frame the clock advances by scaled time, and once it
 * passes an event's startTime the event's UIMover.DoMoveAnim is called once, with the event's list
 * index stored in OccuredEvents. When elapsed reaches SequenceDuration, or the component is
 * enabled again, the clock and the record reset so every event fires again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A container of UI movers that is responsible for triggering their independent movements.
/// </summary>
public class UIMoverDirector : MonoBehaviour
{
    public List<UIMoveEvent> UIMoveEvents;

    float elapsed = 0f;
    public float SequenceDuration = 10.0f;

    List<int> OccuredEvents = new List<int>();

	void Start ()
    {
	
	}

    private void OnEnable()
    {
        elapsed = 0f;
        OccuredEvents.Clear();
    }

    void Update ()
    {
        elapsed += Time.deltaTime;

        if (elapsed >= SequenceDuration)
        {
            elapsed = 0f;
            OccuredEvents.Clear();
        }

        foreach (var moveEvent in UIMoveEvents)
        {
            // IndexOf returns the first match, so two entries with the same mover and startTime
            // share an index, and only the first fires each cycle.
            int index = UIMoveEvents.IndexOf(moveEvent);
            if (elapsed >= moveEvent.startTime && !OccuredEvents.Contains(index))
            {
                OccuredEvents.Add(index);
                moveEvent.uiMover.DoMoveAnim();
            }
        }
	}
}

[System.Serializable]
public struct UIMoveEvent
{
    public UIMover uiMover;
    public float startTime;

    public UIMoveEvent(UIMover _uiMover, float _startTime)
    {
        uiMover = _uiMover;
        startTime = _startTime;
    }
}
