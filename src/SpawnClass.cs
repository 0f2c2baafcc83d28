/*
 * A MonoBehaviour whose only state is one spawn type value.
 */
using UnityEngine;

public class SpawnClass : MonoBehaviour {

	public eSpawnType type;

}
