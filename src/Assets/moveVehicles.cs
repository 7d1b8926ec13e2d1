/*
 * Moves the object backwards along local z at speed per second after placing it at positions[0].
 * Once within 2 units of the current waypoint it targets the next one, and it destroys itself
 * after the last.
 */
using UnityEngine;

public class moveVehicles : MonoBehaviour
{

    Vector3 neededPositon;

    public float speed = 2;

    public Transform[] positions = new Transform[3];
    int nowIndex;

    // Use this for initialization
    void Start()
    {
        transform.position = positions[0].position;
        neededPositon = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 direction = neededPositon - transform.position;
        direction.y = 0;

        transform.Translate(Vector3.back * Time.deltaTime * speed);

        //move
        if (Vector3.Distance(neededPositon, transform.position) <= 2f)
        {
            nowIndex++;
            if (nowIndex >= positions.Length)
            {
                Destroy(gameObject);
                return;
            }

            neededPositon = positions[nowIndex].position;
        }

    }
}
