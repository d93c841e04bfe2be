/*
 * Each physics step, averages the world positions of the followed cars and moves the main camera
 * above and behind that average. SetCameraTargets must run before the first FixedUpdate to fill
 * carsToFollow and size carPositions; GameController does this through SendMessage.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public GameObject[] carsToFollow;
	public Vector3[] carPositions;
	public Vector3 averageCarPosition;
	public Vector2 cameraSize;
    public float DistanceBetweenCars;

    private void FixedUpdate()
    {
        CalculateAveragePosition();
        CameraPosition();
	}

    public void SetCameraTargets(GameObject[] targets)
    {
        carsToFollow = targets;
        carPositions = new Vector3[carsToFollow.Length];
    }

    private void CalculateAveragePosition()
    {
        for (int i = 0; i < carsToFollow.Length; i++)
        {
            carPositions[i] = carsToFollow[i].transform.position;
        }
        averageCarPosition = new Vector3();
        for (int i = 0; i < carsToFollow.Length; i++)
        {
            averageCarPosition += carPositions[i];
        }
        if (carsToFollow.Length > 1)
        {
            // Only the first two cars set the spread; with one car it is fixed at 1.
            DistanceBetweenCars = Vector3.Distance(carPositions[0], carPositions[1]);
        }
        else
        {
            DistanceBetweenCars = 1;
        }
        averageCarPosition /= carsToFollow.Length;
    }
    /// <summary>
    /// Places the camera somewhere in the middle of all the cars
    /// </summary>
    private void CameraPosition()
    {
        // With cameraSize (10, 8) and cars 5 apart, 5 / 2.5 = 2, so the camera sits 12 above and
        // 10 behind the average.
        Camera.main.transform.position = new Vector3(averageCarPosition.x, averageCarPosition.y + (cameraSize.x + DistanceBetweenCars / 2.5f), averageCarPosition.z - (cameraSize.y + DistanceBetweenCars/2.5f));
    }
}
