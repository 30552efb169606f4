/*
 * Setting a non-zero depth starts a bob of about five seconds: z follows a cosine that shrinks by
 * 1/(t+1), then returns to zero.
 */
using UnityEngine;

public class Boyancy : MonoBehaviour
{
	public float depth;
	private float _depth;
	private float _elapsed;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		if(depth != 0)
		{
			_depth = depth;
			depth = 0;
			_elapsed = 0;
		}


		if (_depth != 0)
		{
			_elapsed += Time.deltaTime;
			float t = _elapsed;

			// At t=0 this gives 0.35, since cos(π) is -1.
			float newDepth = Mathf.Cos(Mathf.PI * 2 * t + Mathf.PI) * -.35f / (t + 1);

			if ( t > 5)
			{
				_depth = 0;
				newDepth = 0;
			}

			Vector3 pos = transform.position;
			pos.z = newDepth;
			transform.position = pos;
		}

	}
}
