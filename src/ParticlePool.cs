/*
 * Keeps a singleton pool of ten dust and ten clean particle objects, created as inactive children
 * in Awake. CreateParticle picks the list by type and reuses the first inactive object, moving,
 * scaling and activating it. When all ten of that type are active, the request does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticlePool : MonoBehaviour
{
	private static ParticlePool _instance;
	public static ParticlePool Instance
	{
		get { return _instance; }
	}
	/// <summary>
	/// Fixed per-type capacity; at most this many of each particle can show at once.
	/// </summary>
	private int _maxParticles = 10;
	[SerializeField] private GameObject _dustParticle;
	[SerializeField] private GameObject _cleanParticle;
	private List<GameObject> _dustParticles;
	private List<GameObject> _cleanParticles;

    private void Awake()
    {
		if (_instance == null)
		{
			_instance = this;
		}
		else
		{
			Destroy(this);
		}

		CreatePool();
    }

    private void CreatePool()
	{
		_dustParticles = new List<GameObject>();
		_cleanParticles = new List<GameObject>();

		for (int i = 0; i < _maxParticles; i++)
		{
			var obj = Instantiate(_dustParticle, transform);
			obj.SetActive(false);
			_dustParticles.Add(obj);

			var cleanObj = Instantiate(_cleanParticle, transform);
			cleanObj.SetActive(false);
			_cleanParticles.Add(cleanObj);
		}
	}

	public void CreateParticle(Vector3 pos, Vector3 scale, ParticleType type)
	{
		ActivateParticle(pos, scale, type == ParticleType.Dust ? _dustParticles : _cleanParticles);
	}

	public void CreateParticle(Vector3 pos, ParticleType type)
	{
		// Without a scale argument the particle gets unit scale, rather than the doubled scale
		// callers pass for clean particles.
		ActivateParticle(pos, Vector3.one, type == ParticleType.Dust ? _dustParticles : _cleanParticles);
	}

	private void ActivateParticle(Vector3 pos, Vector3 scale, List<GameObject> objs)
	{
		for (int i = 0; i < objs.Count; i++)
		{
			if (!objs[i].activeInHierarchy)
			{
				objs[i].transform.position = pos;
				objs[i].transform.localScale = scale;
				objs[i].SetActive(true);
				return;
			}
		}
	}

	public enum ParticleType { Dust, Clean }
}
