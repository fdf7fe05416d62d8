/*
 * Keeps three meters for the character (morale, alcohol, food) on a 0–100 scale, drains them on a
 * timer, raises them when Food or Alchol triggers are touched, and loads DeadScene when any meter
 * leaves the 0–100 range or a Stone trigger is hit. The meters are shown on sliders as value/100,
 * both in Update and in the drain coroutine. A pickup is parented under this object, and after a
 * delay the shared EventControls Laugh sequence runs before the pickup is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

public class BarController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened component.
    /// </summary>
    public static BarController Instance;

    public Slider HealthSlider;  // Bu slider sağlık için
    public Slider AlcoholSlider; // Bu slider alkol için
    /// <summary>
    /// The 99 defaults are overwritten with 60 in Awake, so every run starts at 60.
    /// </summary>
    public float CurrentMoral = 99f; // Şu anki sağlık değeri
    public float CurrentAlchol = 99f; // Şu anki alkol değeri
    public Camera laughingCamera;
    public Slider FoodSlider;
    public float CurrentFood = 99f;

    EventControls _eventControls;

    private void Awake()
    {
        // Built in Awake with this object; its constructor also fills EventControls.Instance,
        // which KissingEventController relies on.
        _eventControls = new EventControls(laughingCamera,gameObject);
        CurrentMoral = 60;
        CurrentAlchol = 60;
        CurrentFood = 60;
        Instance = this;
    }

    private void Start()
    {
        StartCoroutine(DecreaseSlidersOverTime());
    }
    
    private void Update()
    {
        // Dividing by 100 maps the meter onto the slider, so 60 shows as 0.6.
        HealthSlider.value = CurrentMoral / 100;
        AlcoholSlider.value = CurrentAlchol / 100;
        FoodSlider.value = CurrentFood / 100;
    }
    
    private IEnumerator DecreaseSlidersOverTime()
    {
        while (true)
        {
            // Each meter drops 0.25 every 0.15 s, about 1.67 per second, so from 60 a meter
            // reaches 0 after 240 ticks, or 36 s.
            yield return new WaitForSeconds(0.15f);
            
            // Sliderlerin değerlerini azalt
            CurrentMoral -= 0.25f;
            CurrentAlchol -= 0.25f;
            CurrentFood -= 0.25f;
            
            HealthSlider.value = CurrentMoral / 100;
            AlcoholSlider.value = CurrentAlchol / 100;
            FoodSlider.value = CurrentFood / 100;
            
            // Each check calls DeadAction on its own, so more than one can fire in the same tick.
            if (CurrentMoral <= 0)
            {
                DeadAction(1);
            }
            
            if (CurrentAlchol <= 0)
            {
                DeadAction(0);
            }

            if (CurrentFood <= 0)
            {
                DeadAction(2);
            }
            
            
            
            // Too much is also fatal: one +20 pickup taken at 85 gives 105 and ends the game on
            // the next tick.
            if (CurrentAlchol >= 100)
            {
                DeadAction(3);
            }
            
            if (CurrentMoral >= 100)
            {
                DeadAction(4);
            }
            
            if (CurrentFood >= 100)
            {
                DeadAction(5);
            }
            
        }
    }

    /// <summary>
    /// The meter rises at once, the Laugh sequence starts 3 s later, and the pickup is destroyed
    /// when Laugh finishes. Task.Delay counts real time, so timeScale 0 does not stretch these
    /// waits.
    /// </summary>
    public async void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Food"))
        {
            CurrentFood += 20;
            // Moving the pickup under this object with a fixed offset makes the character carry it
            // until it is destroyed.
            other.gameObject.transform.parent = transform;
            other.gameObject.transform.localPosition = new Vector3(0f,-10f,0f);
            await Task.Delay(3000);
            await _eventControls.Laugh();
            Destroy(other.gameObject);
        }
        else if (other.gameObject.CompareTag("Alchol"))
        {
            CurrentAlchol += 20;
            // The carrier is looked up before reparenting, because reparenting changes the parent
            // chain that GetComponentInParent searches. StopPath then stops its patrol.
            hobocontroller pathController = other.gameObject.GetComponentInParent<hobocontroller>();
            pathController?.StopPath();
            other.gameObject.transform.parent = transform;
            other.gameObject.transform.localPosition = new Vector3(0f,-11.5f,0f);
            other.gameObject.transform.localRotation = Quaternion.identity;
            await Task.Delay(3000);
            await _eventControls.Laugh();
            
            Destroy(other.gameObject);
        }
        else if (other.gameObject.CompareTag("Stone"))
        {
            DeadAction(6);
        }
    }

    void OnCollisionEnter(Collision other)
    {
        // Any solid hit zeroes the built-up velocity in MartiController, so speed restarts from
        // nothing.
        gameObject.GetComponent<MartiController>().moveDirection = Vector3.zero;
    }

    /// <summary>
    /// Mode codes: 0–2 mean alcohol, morale or food ran out; 3–5 mean alcohol, morale or food went
    /// over 100; 6 means a stone hit. Every mode, including unknown ones, loads DeadScene after the
    /// log message.
    /// </summary>
    private void DeadAction(int mode)
    {
        switch (mode)
        {
            case 0:
                Debug.Log("Alkolün bitti, üzütüden öldün");
                break;
            case 1:
                Debug.Log("Moralin bitti, üzütüden öldün");
                break;
            case 2:
                Debug.Log("Yemeğin bitti, açlıktan öldün");
                break;
            case 3:
                Debug.Log("Çok içtin, öldün");
                break;
            case 4:
                Debug.Log("Çok güldün, patladın öldün");
                break;
            case 5:
                Debug.Log("Çok yedin, öldün");
                break;
            case 6:
                Debug.Log("Vuruldun, öldün");
                break;
            default:
                Debug.Log("Öldün");
                break;
            
        }
        
        SceneManager.LoadScene("DeadScene");
        
        
    }
}
