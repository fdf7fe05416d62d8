/*
 * Runs timed cutscenes on the character: it blocks movement, shows a dedicated camera, freezes
 * game time with timeScale 0, then waits with Task.Delay, which counts real time and so keeps
 * running while the game is frozen, before restoring everything. BarController constructs it with
 * its own object, and the static Instance lets other scripts start the kiss sequence.
 */
using System.Threading.Tasks;
using UnityEngine;

public class EventControls
{
    public static EventControls Instance;
    private Camera laughingCamera;
    private GameObject Marti;
    public EventControls(Camera laughingCamera, GameObject Marti)
    {
        this.laughingCamera = laughingCamera;
        this.Marti = Marti;
        Instance = this;
    }

    public async Task Laugh()
    {
        Marti.GetComponent<MartiController>().CanMove = false;
        laughingCamera.enabled = true;
        Marti.GetComponent<AudioSource>().Play();
        Time.timeScale = 0;
        Marti.GetComponent<Animator>().SetTrigger("Laugh");
        await Task.Delay(2000);
        Time.timeScale = 1;
        laughingCamera.enabled = false;
        Marti.GetComponent<MartiController>().CanMove = true;

    }
    /// <summary>
    /// Adds 10 morale, shows the kiss camera frozen for 1 s, then runs the full 2 s Laugh, about 3
    /// s in all.
    /// </summary>
    public async Task KissEventSuccess(Camera kissEventCamera)
    {
        Marti.GetComponent<BarController>().CurrentMoral += 10;
        Marti.GetComponent<MartiController>().CanMove = false;
        kissEventCamera.enabled = true;
        Time.timeScale = 0;
        await Task.Delay(1000);
        Time.timeScale = 1;
        kissEventCamera.enabled = false;
        await Laugh();
        Marti.GetComponent<MartiController>().CanMove = true;
    }
    
}
