/*
 * Builds a grid of hidden blast charges under this object at start, and records their average
 * position and a camera viewing distance. When asked, it plays a looping sound while it switches
 * the charges on one at a time with a small camera shake, then plays a final blast sound. The
 * charge list, camera and automatic camera are all set in Start, so StartBlastEffect relies on
 * Start having run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlastEffect : MonoBehaviour
{
    [SerializeField]
    private GameObject _blastPrefab;

    [SerializeField]
    private List<GameObject> _blastObjects = new List<GameObject>();

    [SerializeField]
    private int x;

    [SerializeField]
    private int y = 1;

    public Vector3 centerPos;

    public float distance;

    private Camera mainCamera;

    private AutomaticCameraMovement autoCamera;

    [SerializeField]
    private AudioClip _blastSound;

    [SerializeField]
    private AudioClip _blastLoopSound;

    [SerializeField]
    private AudioClip _warningSound;

    [SerializeField]
    private AudioSource _audioSource;

    // Start is called before the first frame update
    void Start()
    {
        CreateCharges();
        mainCamera = Camera.main;
        autoCamera = FindObjectOfType<AutomaticCameraMovement>();
    }

    private void CreateCharges()
    {
        // There are x charges along world X, 10 units apart, and y rows along negative Z, 5 units
        // apart; for example, x=3 and y=2 gives six charges at offsets from (0,0,0) to (20,0,-5).
        for (int i = 0; i < x; i++)
        {
            for (int j = 0; j < y; j++)
            {
                Vector3 chargePos = transform.position + new Vector3(i * 10.0f, 0, j * -5.0f);

                GameObject blastChargeGO = Instantiate(_blastPrefab);
                blastChargeGO.transform.parent = transform;
                blastChargeGO.transform.position = chargePos;
                blastChargeGO.SetActive(false);

                _blastObjects.Add(blastChargeGO);

                // Positions are summed here and averaged after the loops.
                centerPos += chargePos;
            }
        }

        // Dividing the sum by x and then by y gives the mean of the x*y charge positions.
        centerPos = centerPos / x / y;
        // The viewing distance grows with grid size: x=3 and y=2 give 25 + (3 + 1) * 5 = 45.
        // Because y/2.0f is float division, y=1 adds 0.5.
        distance = 25 + (x + y / 2.0f) * 5;

    }

    public void StartBlastEffect()
    {
        StartCoroutine(BlastCoroutine());
    }

    private IEnumerator BlastCoroutine()
    {
        _audioSource.clip = _blastLoopSound;
        _audioSource.loop = true;
        _audioSource.Play();

        for (int i = 0; i < _blastObjects.Count; i++)
        {
            _blastObjects[i].SetActive(true);

            // A random offset of up to half a unit on each axis is reapplied around AutoPos for
            // each charge, which makes the shake.
            Vector3 shake = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) / 2;
            mainCamera.transform.position = autoCamera.AutoPos + shake;
            yield return new WaitForSeconds(0.01f);
        }


        _audioSource.loop = false;
        _audioSource.clip = _blastSound;
        _audioSource.Play();
        // Puts the camera back at the unshaken position once every charge is active.
        mainCamera.transform.position = autoCamera.AutoPos;
    }

    public void StartWarningSound()
    {
        _audioSource.clip = _warningSound;
        _audioSource.Play();
    }
}
