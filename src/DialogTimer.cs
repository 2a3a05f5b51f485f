/*
 * Counts down the time left to pick a response, shrinking a fill image, and when it runs out asks
 * ResponseHandler to pick the selected response. StartTimer and StopTimer both reset the time to
 * targetTime and the fill to full; only StartTimer shows the timer and starts counting.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogTimer : MonoBehaviour
{
    [SerializeField] private ResponseHandler responseHandler;
    [SerializeField] private float targetTime = 60;
    public bool isCountingDown;
    public float remainingTime;
    [SerializeField] private GameObject timerGO;
    [SerializeField] private Image fillTimer;

    private void Awake()
    {
        timerGO.SetActive(false);        
    }

    private void Update()
    {
        if (isCountingDown)
        {
            remainingTime -= Time.deltaTime;

            // TimeUp calls StopTimer, so the automatic pick happens once per StartTimer.
            if (remainingTime <= 0)
            {
                TimeUp();
            }

            // The fill drops by deltaTime / targetTime each frame; with targetTime 60 it is half
            // empty after 30 seconds, in step with remainingTime.
            fillTimer.fillAmount -= (1 / targetTime) * Time.deltaTime;
        }
    }

    private void TimeUp()
    {
        responseHandler.PickResponseAutomatically();
        StopTimer();
    }

    public void StopTimer()
    {
        isCountingDown = false;
        remainingTime = targetTime;
        timerGO.SetActive(false);
        fillTimer.fillAmount = 1;
    }

    public void StartTimer()
    {
        timerGO.SetActive(true);
        fillTimer.fillAmount = 1;
        remainingTime = targetTime;
        isCountingDown = true;
    }
}
