/*
 * Slowly spins the HDRI sky of a volume profile. It raises the rotation a little on every physics
 * step and wraps back to zero at 360 degrees.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

public class HDRISkyRotate : MonoBehaviour
{
    [SerializeField]
    private Volume volume;
    private HDRISky hdriSky;

    private float rotation;

    private void Awake()
    {
        volume.profile.TryGet<HDRISky>(out hdriSky);
    }

    private void FixedUpdate()
    {
        rotation = rotation >= 360 ? 0 : rotation + 0.01f;
        hdriSky.rotation.value = rotation;
    }
}
