/*
 * Builds the road traffic from one template car: after waiting for the end of the first frame, the
 * template and _carCount copies parented to this object are collected in CarList and deactivated.
 * They are then released one at a time, 2.5 to 10 seconds apart, each reset to a random start
 * point through CarNavMesh.ResetCar(true).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarCreator : MonoBehaviour
{
	[SerializeField] GameObject _carObject;
	[SerializeField] int _carCount;
	BarrierTask _barrierTask;
	BarrierPostblastTask _barrierPostBlast;

	public List<GameObject> CarList { get => _carList; set => _carList = value; }

	List<GameObject> _carList = new List<GameObject>();
	void Awake()
	{
		_barrierTask = FindObjectOfType<BarrierTask>();
		_barrierPostBlast = FindObjectOfType<BarrierPostblastTask>();
		StartCoroutine(CreateCars());
	}

	IEnumerator CreateCars()
	{
		yield return new WaitForEndOfFrame();
		CarList = new List<GameObject>();
		// The template itself becomes the first car, so the list ends up with _carCount + 1
		// entries.
		CarList.Add(_carObject);
		_carObject.SetActive(false);

		for (int i = 0; i < _carCount; i++)
		{
			GameObject newCar = Instantiate(_carObject);
			newCar.transform.parent = transform;
			CarList.Add(newCar);
			newCar.SetActive(false);
		}

		for (int i = 0; i < CarList.Count; i++)
		{
			CarNavMesh carComponent = CarList[i].GetComponent<CarNavMesh>();
			carComponent._directionFlipped = Random.Range(0, 2) == 0 ? true : false;
			CarList[i].SetActive(true);
			carComponent.ResetCar(true);
			yield return new WaitForSeconds(Random.Range(2.5f, 10f));
		}
	}
}
