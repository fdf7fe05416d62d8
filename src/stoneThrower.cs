/*
 * Patrols a closed loop through pathParent's children and throws a stone at Marti whenever Marti
 * is within 15 units. canThrow gates each cycle: ThrowStone clears it, stops the patrol and plays
 * a sound, Update keeps turning to face Marti, and the stone is held at the hand for 2.5 s, then
 * launched without gravity. Four seconds after launch the patrol restarts and throwing is enabled
 * again. The stone is removed 3 s after launch; hitting the player's Stone-tagged trigger ends the
 * game in BarController.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

public class stoneThrower : MonoBehaviour
{
    public GameObject stonePrefab;
    public GameObject Marti;
    public Transform initialStonePosition;
    
    public Transform pathParent;
    
    private Vector3[] pathArray;
    
    bool canThrow = true;

    void Start()
    {
        // One extra slot holds the first point again, so the path closes on itself and each 10 s
        // lap restarts where it began.
        pathArray = new Vector3[pathParent.childCount+1];
        for (int i = 0; i < pathArray.Length-1; i++)
        {
            pathArray[i] = pathParent.GetChild(i).position;
        }

        pathArray[pathArray.Length - 1] = pathArray[0];
        StartMoving();
    }

    private void StartMoving()
    {
        transform.DOPath(pathArray, 10, PathType.Linear, PathMode.Full3D,10)
            .SetLookAt(0.01f)
            .SetEase(Ease.Linear)
            .SetLoops(-1,LoopType.Restart);
    }

    // Update is called once per frame
    void Update()
    {
        // Because canThrow is false for the whole throw, Update cannot start a second throw during
        // the hold.
        if ((Marti.transform.position - transform.position).magnitude < 15 && canThrow == true)
        {
            ThrowStone();
        }
        else if (!canThrow)
        {
            transform.LookAt(Marti.transform);
        }
    }
    

    public async void ThrowStone()
    {
        // Cleared before the first await, so the 2.5 s wait cannot overlap a second call from
        // Update.
        canThrow = false;
        GetComponent<Animator>().SetTrigger("Throw");
        transform.DOKill();
        var stoneInstance = Instantiate(stonePrefab, initialStonePosition.position, Quaternion.identity);
        // Parented to the hand point so the stone follows the throw animation until release.
        stoneInstance.transform.parent = initialStonePosition;
        GetComponent<AudioSource>().Play();
        await Task.Delay(2500);
        stoneInstance.transform.parent = null;
        var rb = stoneInstance.AddComponent<Rigidbody>();
        rb.useGravity = false;
        // The direction is taken at release toward Marti's position at that moment; without
        // gravity the stone flies straight.
        rb.AddForce((Marti.transform.position-stoneInstance.transform.position).normalized*1000);
        Destroy(stoneInstance,3);
        // The next throw can start about 6.5 s after this one began: 2.5 s of hold plus 4 s of
        // waiting.
        StartCoroutine(WaitAndResume());
    }
    private IEnumerator WaitAndResume()
    {
        yield return new WaitForSeconds(4);
        canThrow = true;
        StartMoving();
    }
}
