using UnityEngine;

// Flies the start scene's camera around the scene during the intro.
public class CameraPilot : MonoBehaviour
{
    public float degreesPerSecond = 10f;
    bool flying;

    public void StartFlight()
    {
        flying = true;
    }

    public void StopFlight()
    {
        flying = false;
    }

    void Update()
    {
        if (flying) transform.Rotate(Vector3.up, degreesPerSecond * Time.deltaTime);
    }
}
