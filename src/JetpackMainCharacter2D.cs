/*
 * Holds only the CPU and death flags that Program's kill command and screen use.
 */
using UnityEngine;

public class JetpackMainCharacter2D : MonoBehaviour {
	public bool isCPU;
	public bool isDead;
}
