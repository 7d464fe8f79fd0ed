/*
 * Holds only a storm flag and spawn count, which the tests compare against the weather label.
 */
using UnityEngine;

public class AsteroidManager : MonoBehaviour {
	public bool isStormActive;
	public float spawnIterations;
}
