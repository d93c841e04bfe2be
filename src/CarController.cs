using UnityEngine;

/// <summary>
/// Drives a car from the axes "Vertical" (throttle) and "Horizontal" (steer, positive turns right)
/// followed by its player number, while its controls are enabled.
/// </summary>
public class CarController : MonoBehaviour {

    public float MaxSpeed = 20;
    public float TurnSpeed = 60;
    private int playerNumber;
    private bool controlsEnabled;
    private float speed;

    void SetPlayernumber(int number)
    {
        playerNumber = number;
    }

    void EnableControls()
    {
        controlsEnabled = true;
    }

    void DisableControls()
    {
        controlsEnabled = false;
    }

    void ApplyBreaks()
    {
        speed = 0;
    }

    void Update()
    {
        // With controls disabled the axes are ignored and the car keeps the speed it had.
        if (controlsEnabled)
        {
            speed = Input.GetAxis("Vertical" + playerNumber) * MaxSpeed;
            transform.Rotate(0, Input.GetAxis("Horizontal" + playerNumber) * TurnSpeed * Time.deltaTime, 0);
        }
        transform.position += transform.forward * (speed * Time.deltaTime);
    }
}
