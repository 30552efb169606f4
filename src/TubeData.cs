/*
 * Asset holding one tube's settings: display name, purchase id, whether it can be bought or won,
 * its in-game and UI models, and a material. Fields are set in the Inspector and exposed
 * read-only, and CreateAssetMenu lets instances be created from the asset menu.
 */
using UnityEngine;
using SELSALIO;

[CreateAssetMenu()]
public class TubeData : ScriptableObject 
{
	[SerializeField]
	private string _name;
	
	[SerializeField]
	private string _iapId;

	[SerializeField]
	private bool _isPurchasable = false;

	[SerializeField]
	private bool _isWinnable = false;
	
	[SerializeField]
	private GameObject _gameModel;
	
	[SerializeField]
	private GameObject _uiModel;	
	
	[SerializeField]
	private Material _material;

	public string Name{ get {return _name;} }
	public string IapId{ get { return _iapId; } }
	public bool IsPurchasable { get { return _isPurchasable; } }
	public bool IsWinnable { get { return _isWinnable; } }
	public GameObject GameModel{ get {return _gameModel;} }
	public GameObject UIModel{ get {return _uiModel;} }
	public Material Material { get {return _material;} }
}
