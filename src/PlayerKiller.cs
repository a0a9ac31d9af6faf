/*
 * Destroys the parent object once this object drops below y = -orthographicSize of the main
 * camera, which is the view's bottom edge when the camera is centred at y 0.
 */
using UnityEngine;

public class PlayerKiller : MonoBehaviour
{
    private float bottomY;

    private void Start()
    {
        bottomY = -Camera.main.orthographicSize;
    }

    void Update ()
    {
        if (transform.position.y < bottomY)
        {
            Destroy(transform.parent.gameObject);
        }
	}
}
