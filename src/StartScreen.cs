/*
 * Plays an intro slideshow: after one second it shows each image in turn for one second, then
 * loads SampleScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScreen : MonoBehaviour
{
    public GameObject[] Images;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(next());
    }

    IEnumerator next()
    {
        yield return new WaitForSeconds(1);
        // Starts at index 1, so Images[0] is never toggled here; with 4 images the intro lasts 1 +
        // 3 = 4 s.
        for (int i = 1; i < Images.Length; i++)
        {
            Images[i].SetActive(true);
            yield return new WaitForSeconds(1);
            Images[i].SetActive(false);
        }
        SceneManager.LoadScene("SampleScene");
    }
    
    
    
}
