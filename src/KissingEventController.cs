/*
 * Plays the kiss reward: it stops both characters' legacy animations and tweens them toward each
 * other with SetUpdate(true), so they still move while KissEventSuccess holds timeScale at 0. It
 * then runs the shared kiss sequence and removes the whole setup 7 s later.
 */
using DG.Tweening;
using UnityEngine;

public class KissingEventController : MonoBehaviour
{
    public GameObject Qualerel;
    public GameObject Woman;
    public Camera _camera;

    public async void MissionSuccess()
    {
        Qualerel.GetComponent<Animation>().Stop();
        Woman.GetComponent<Animation>().Stop();
        Qualerel.transform.DOLocalMove(new Vector3(0,0,-1f),0.5f).SetUpdate(true);
        Woman.transform.DOLocalMove(new Vector3(0,0,1f),0.5f).SetUpdate(true);
        await EventControls.Instance.KissEventSuccess(_camera);
        Destroy(gameObject,7f);
    }
}
