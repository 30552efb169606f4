/*
 * Exposes a public hook that asks GameManager to load the level.
 */
using UnityEngine;

namespace SELSALIO 
{
	public class TransitionScreenBackground : MonoBehaviour 
	{
		public void DidHideGame()
		{			
			 GameManager.Instance.LoadLevel();
		}
	}	
}
