using UnityEngine;

/// <summary>
/// CreateAssetMenu adds a Create menu entry so each character can be authored as its own asset.
/// </summary>
[CreateAssetMenu]
public class CharacterData:ScriptableObject
{
	//the public name of the character
	[SerializeField]
	private string _name;

	public string Name{ get { return _name; } }

	//the store SKU for purchase validation
	[SerializeField]
	private string _iapId;

	public string IapId{ get { return _iapId; } }

	//does the character require a purchase
	[SerializeField]
	private bool _isPurchasable;

	/// <summary>
	/// Read-only properties keep the inspector-set values from changing at runtime.
	/// </summary>
	public bool IsPurchasable{ get { return _isPurchasable; } }

	//can the character win a race
	[SerializeField]
	private bool _isWinnable;

	public bool IsWinnable{ get { return _isWinnable; } }

	//the character model used in the game
	[SerializeField]
	private GameObject _gameModel;

	public GameObject GameModel{ get { return _gameModel; } }

	//the character model used in the character selection basket (character and player)
	[SerializeField]
	private GameObject _uiModel;

	public GameObject UIModel{ get { return _uiModel; } }
}
