/*
 * Exposes an inspector-set index that RaceProgress reads on trigger entry.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {

    public int CheckpointNumber;


	public int GetCheckpoint()
    {
        return CheckpointNumber;
    }
}
