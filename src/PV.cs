using UnityEngine;

/// <summary>
/// Shared static vectors and waits, created once so callers don't allocate new ones.
/// </summary>
public class PV : MonoBehaviour
{
	//Convenient pre-instantiated Vectors, just for saving RAMZZ
	public static Vector3 V_0_1_1 = new Vector3 (0, 1, 1);
	public static Vector3 V_1_1_1 = new Vector3 (1, 1, 1);
	public static Vector3 V_2_2_2 = new Vector3 (2, 2, 2);
	public static Vector3 V_3_3_3 = new Vector3 (3, 3, 3);
	public static Vector3 V_1P3_1P3_1P3 = new Vector3 (1.3f, 1.3f, 1.3f);

	//Convenient pre-instantiated Time-Counters, just for saving RAMZZ
	public static WaitForSeconds P2 = new WaitForSeconds (0.2f);
	public static WaitForSeconds P3 = new WaitForSeconds (0.3f);
	public static WaitForSeconds P5 = new WaitForSeconds (0.5f);
	public static WaitForSeconds S1 = new WaitForSeconds (1f);
}
