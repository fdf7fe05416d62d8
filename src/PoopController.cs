/*
 * Handles a dropped poop: hitting any solid collider swaps it for a ground-splat prefab. Passing
 * through a trigger tagged kiss_target removes that target and tells the KissingEventController on
 * the target's parent to play the success sequence.
 */
using UnityEngine;

public class PoopController : MonoBehaviour
{
    public GameObject PoopInGroundPrefab;
    
    private void OnCollisionEnter(Collision other)
    {
        Instantiate(PoopInGroundPrefab, transform.position, Quaternion.AngleAxis(90, Vector3.right));
        Destroy(gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "kiss_target")
        {
            Destroy(other.gameObject);
            // Destroy only takes effect at the end of the frame, so the target and its parent can
            // still be reached here.
            other.gameObject.transform.parent.gameObject.GetComponent<KissingEventController>().MissionSuccess();
        }
    }
}
