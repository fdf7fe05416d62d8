using DG.Tweening;
using UnityEngine;

public class PathManager : MonoBehaviour
{
    public static PathManager Instance;

    [SerializeField] private Transform pathParent1;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Moves trf through pathParent1's children in child order. One pass takes 5 s, then it
    /// reverses, repeating forever.
    /// </summary>
    public void StartPath(Transform trf)
    {
        Vector3[] path = new Vector3[pathParent1.childCount];
        for (int i = 0; i < path.Length; i++)
        {
            path[i] = pathParent1.GetChild(i).position;
        }
        
        // SetLookAt(0.01f) keeps trf facing a point slightly ahead on the path.
        trf.DOPath(path, 5, PathType.Linear, PathMode.Full3D,10)
            .SetLookAt(0.01f)
            .SetEase(Ease.Linear)
            .SetLoops(-1,LoopType.Yoyo);
    }
    

    
}
