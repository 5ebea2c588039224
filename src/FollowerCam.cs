/*
 * Makes the camera follow a target at the offset measured in Start plus XOffset and YOffset, at z
 * -10, with height clamped between minY and maxY.
 */
using UnityEngine;

public class FollowerCam : MonoBehaviour
{
    public float minY;
    public float maxY = 11.11f;
    [ReadOnly]
    public float xDifference;
    [ReadOnly]
    public float yDifference;
    public Transform target; 
    public float XOffset;
    public float YOffset;

    void Start()
    {
        xDifference = transform.position.x - target.position.x + XOffset;
        yDifference = transform.position.y - target.position.y + YOffset;
    }

    void Update()
    {
        // Once the target is destroyed the camera stays where it last was.
        if(target == null)
            return;
        
        Vector3 myPos = target.transform.position;
        myPos.z = -10;

        myPos.x += xDifference;
        myPos.y += yDifference;

        if (myPos.y > maxY)
            myPos.y = maxY;
        
        if (myPos.y < minY)
            myPos.y = minY;

        transform.position = myPos;
    }
}
