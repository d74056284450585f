/*
 * Counts time from each enable, and once the time passes Duration it destroys the object or only
 * deactivates it, depending on IsDestroy.
 */
using UnityEngine;

public class Effect : ComponentBase, IUpdate
{
    public float Duration;
    public bool IsDestroy;
    private float _curTime;
    
    public void OnEnable()
    {
        // Resetting on enable gives a reactivated effect its full Duration again.
        _curTime = 0;
    }
    
    public void OnUpdate()
    {
        _curTime += Time.deltaTime;
        // The test is strict, so a Duration of 0 ends the effect on the first update.
        if (_curTime > Duration)
        {
            if (IsDestroy)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
