/*
 * Places the object at positions[0] and then only tracks a target waypoint. nowIndex advances,
 * wrapping to 0, whenever the object is within 0.5 units of the current target. The transform is
 * not moved after Start.
 */
using UnityEngine;

public class moveToPath : MonoBehaviour
{

    Vector3 neededPositon;

    public Transform[] positions = new Transform[3];
    /// <summary>
    /// Starts at the third waypoint, not the one Start moves to.
    /// </summary>
    public int nowIndex = 2;

    // Use this for initialization
    void Start()
    {
        transform.position = positions[0].position;
        neededPositon = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        //look at
        neededPositon = positions[nowIndex].position;
        Vector3 direction = neededPositon - transform.position;
        direction.y = 0;

        //move
        if (Vector3.Distance(neededPositon, transform.position) <= 0.5)
        {
            nowIndex++;
            if (nowIndex >= positions.Length)
            {
                nowIndex = 0;
            }
        }

    }
}
