using UnityEngine;

public class AnimationCallbacks : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Public so it can be called from outside, such as an animation event, to resume play.
	/// </summary>
	public void UnpauseGame()
	{
		SELSALIO.GameManager.Instance.Unpause();
	}
}
