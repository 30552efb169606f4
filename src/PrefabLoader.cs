using UnityEngine;

[SelectionBase]
public class PrefabLoader : MonoBehaviour 
{
	public GameObject _prefab;
	private GameObject _prefabInstance;
	
	void Awake()
	{
		// Skipped when an instance already exists or no prefab is assigned.
		if (_prefabInstance != null || _prefab == null)
		{
			return;
		}
		
		CreatePrefabInstance();
	}
	
	/// <summary>
	/// Create an instance of the assigned prefab at the position of this transform.
	/// </summary>
	internal void CreatePrefabInstance()
	{
		if (_prefabInstance)
		{
			// Destroyed immediately so the old copy is gone before the new one is made.
			DestroyImmediate(_prefabInstance);
		}
		
		_prefabInstance = Instantiate(_prefab);
		_prefabInstance.transform.SetParent(transform, false);
	}
}
