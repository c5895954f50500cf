/*
 * Moves an obstacle steadily along its local backward axis, resetting it on every enable so a
 * reused object starts fresh.
 */
using UnityEngine;

public class RocketObstacle : MonoBehaviour
{
    private bool isNear;
    public float speed = 200f;

    public TrailRenderer particleSystem;

    public Vector3 startPosition;

    public GameObject rocketMesh;
    public GameObject skullMesh;


    /// <summary>
    /// Exactly one mesh ends up active: the skull in Halloween mode and the rocket otherwise.
    /// </summary>
    private void OnEnable()
    {
        skullMesh.SetActive(false);
        rocketMesh.SetActive(false);

        if (GlobalData.isHalloween)
        {
            skullMesh.SetActive(true);
        }
        else
        {
            rocketMesh.SetActive(true);
        }

        isNear = false;
        this.transform.localPosition = startPosition;
    }
    private void FixedUpdate()
    {
        this.transform.Translate(-Vector3.forward * speed * Time.deltaTime, Space.Self);
    }
}
