/*
 * Scatters a fixed pool of 200 rocks on the ground around the board and recycles them. Each frame
 * one rock is checked in turn, and a rock more than 500 units from the board is moved to a random
 * spot 350 to 450 units away.
 */
using UnityEngine;

public class ObstacleManager : MonoBehaviour
{
    public GameObject rockPrefab;

    const int OBSTACLE_NUM = 200;
    Transform[] obstacles = new Transform[OBSTACLE_NUM];
    int currentObstacle;

    Transform boardTransform;

    const float MAX_DISTANCE = 500f;

    void Start()
    {
        boardTransform = FindObjectOfType<Board>().transform;
        for (int i = 0; i < OBSTACLE_NUM; i++)
        {
            obstacles[i] = Instantiate(rockPrefab).transform;
            obstacles[i].localScale = Vector3.one * Random.Range(0.1f, 0.8f);
            obstacles[i].rotation = Random.rotation;
            SetNewPosition(obstacles[i], true);
        }
    }

    void Update()
    {
        if (Vector3.Distance(obstacles[currentObstacle].position, boardTransform.position) > MAX_DISTANCE)
        {
            SetNewPosition(obstacles[currentObstacle], false);
        }

        // A round-robin index, so each rock is checked once every 200 frames.
        currentObstacle = (currentObstacle >= OBSTACLE_NUM - 1) ? 0 : currentObstacle + 1;
    }

    void SetNewPosition(Transform t, bool init)
    {
        float angle = Random.value * Mathf.PI * 2f;
        Vector3 position = boardTransform.position;
        // At start, rocks spread from 100 to 450 units out. Recycled rocks land 350 to 450 out,
        // which is inside the limit, so they are not recycled again at once.
        float distance = init ? MAX_DISTANCE * Random.Range(0.2f, 0.9f) : MAX_DISTANCE * Random.Range(0.7f, 0.9f);
        position = position + new Vector3(Mathf.Sin(angle), 0f, Mathf.Cos(angle)) * distance;
        RaycastHit hit;
        // If no ground is found, the rock keeps its old position.
        if (World.instance.GetGroundAt(position, out hit))
        {
            t.position = hit.point;
        }
    }
}
