/*
 * Shakes a camera transform for a set time and then eases it back into place. shakecamera raises
 * the flag and sets the duration. While the duration remains, Update lerps each frame toward a
 * random x/y jitter. When it runs out, Update restores the duration captured in OnEnable and
 * clears the flag. Afterwards Update lerps the camera toward the position captured in Awake.
 */
using UnityEngine;
using System;

public class CamShake : MonoBehaviour
{
    public Transform camTransform;

    // How long the object should shake for.
    public float shakeDuration;
    public bool shaketrue;
    // Amplitude of the shake. A larger value shakes the camera harder.
    public float shakeAmount = 0.7f;

    Vector3 originalPosition;
    private float originalShakeDuration;

    void Awake()
    {
        if (camTransform == null)
        {
            // originalPosition below is read from this object's transform, which is camTransform
            // only when this fallback is taken.
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }

        originalPosition = transform.position;
    }

    void OnEnable()
    {
        originalShakeDuration = shakeDuration;
    }

    void Update()
    {

        if (shaketrue == true)
        {
            if (shakeDuration > 0)
            {
                // z stays at the original depth. A lerp factor of deltaTime*3 moves about 5% of
                // the way per frame at 60 fps, which damps the jitter.
                camTransform.position = Vector3.Lerp(camTransform.position, new Vector3(camTransform.position.x + UnityEngine.Random.insideUnitSphere.x * shakeAmount, camTransform.position.y + UnityEngine.Random.insideUnitSphere.y * shakeAmount, originalPosition.z), Time.deltaTime * 3f);
                shakeDuration -= Time.deltaTime;
            }
            else
            {
                // Restores the duration captured in OnEnable, replacing the value that shakecamera
                // last passed in.
                shakeDuration = originalShakeDuration;
                shaketrue = false;
            }
        }
        else if (camTransform.position != originalPosition)
        {
            // Unity's Vector3 inequality is approximate, so this easing stops once the camera is
            // very close to originalPosition.
            camTransform.position = Vector3.Lerp(camTransform.position, originalPosition, Time.deltaTime * 3f);
        }
    }

    public void shakecamera(float _shakeDuration)
    {
        shaketrue = true;
        shakeDuration = _shakeDuration;
    }

}
