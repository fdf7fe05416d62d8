/*
 * Moves this object back and forth forever through the world positions of pathParent's children,
 * 17 s per direction and facing along the path. StopPath kills that tween, sets the animator's
 * isEnd flag and destroys the object 7 s later; BarController calls it when an Alchol-tagged child
 * of this object touches the player.
 */
using DG.Tweening;
using UnityEngine;

public class hobocontroller : MonoBehaviour
{
    public GameObject pathParent;
    void Start()
    {
        Vector3[] path = new Vector3[pathParent.transform.childCount];
        for (int i = 0; i < path.Length; i++)
        {
            path[i] = pathParent.transform.GetChild(i).position;
        }
        transform.DOPath(path, 17, PathType.Linear, PathMode.Full3D,10)
            .SetLookAt(0.01f)
            .SetEase(Ease.Linear)
            .SetLoops(-1,LoopType.Yoyo);
    }
    public void StopPath()
    {
        transform.DOKill();
        gameObject.GetComponent<Animator>().SetBool("isEnd", true);
        Destroy(gameObject,7f);
    }
}
