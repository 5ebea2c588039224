using UnityEngine;

/// <summary>
/// While active, currentValue runs up and down between 0 and 1 and the bar's x scale shows it.
/// </summary>
public class PowerBar : MonoBehaviour
{
    public bool BarIsActive;
    public float currentValue;
    public float speed = 1f;    // per second
    public Transform bar;
    int direction = 1;

    void Update()
    {
        if (!BarIsActive)
        {
            return;
        }
        currentValue += direction * speed * Time.deltaTime;
        if (currentValue >= 1)
        {
            currentValue = 1;
            direction = -1;
        }
        else if (currentValue <= 0)
        {
            currentValue = 0;
            direction = 1;
        }
        bar.localScale = new Vector3(currentValue, bar.localScale.y, bar.localScale.z);
    }
}
