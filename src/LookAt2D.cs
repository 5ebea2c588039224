using UnityEngine;

public static class LookAt2DExtensions
{
    /// <summary>
    /// Turns the transform about z so that its x axis points at the target.
    /// </summary>
    public static void LookAt2D(this Transform t, Vector3 target)
    {
        Vector3 d = target - t.position;
        t.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg);
    }

    public static void LookAt2D(this Transform t, Transform target)
    {
        t.LookAt2D(target.position);
    }
}
