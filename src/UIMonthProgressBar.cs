/*
 * Scales a bar's x size every frame to the fraction of a four-week span that has passed, read from
 * the PowerConsumerManager on the main camera.
 */
using UnityEngine;

public class UIMonthProgressBar : MonoBehaviour
{
    public Transform _bar;
    
    private PowerConsumerManager _manager;

    private void Awake()
    {
        _manager = Camera.main.transform.GetComponent<PowerConsumerManager>();
    }

    // Use this for initialization
    void Start ()
    {
        _bar.localScale = new Vector3(BarSizeCalculation(), _bar.localScale.y, _bar.localScale.z);
        _manager = Camera.main.transform.GetComponent<PowerConsumerManager>();
    }
	
    private float BarSizeCalculation()
    {
        if (_manager != null)
        {
            // Full weeks plus week length minus countdown; e.g. week length 60, 1 week counted,
            // countdown 15 gives (60 + 45) / 240 = 0.4375.
            float totalCompToHit = _manager._weeksCounted * _manager.GetWeekLength();
            totalCompToHit += _manager.GetWeekLength() - _manager._currentCountdown;


            totalCompToHit /= _manager.GetWeekLength()  * 4.00f;  //four cycles per rotation

            return totalCompToHit;
        }

        // Without a manager the bar collapses to zero width.
        return 0f;
    }

	// Update is called once per frame
	void Update ()
    {
        _bar.localScale = new Vector3(BarSizeCalculation(), _bar.localScale.y, _bar.localScale.z);
    }
}
