/*
 * Shows a scrolling marquee of a player's name and score at the height for that score.
 * SetScoreData fills two identical texts and places the second one text-width to the right of the
 * first. Update moves both by _scrollSpeed per second and jumps each forward by twice that width
 * once it passes x = 12 minus the width, so the pair tiles without a gap. Scrolling pauses while
 * neither copy is visible.
 */
using UnityEngine;
using TMPro;
using SELSALIO;
using System.Text;

public class ScoreMarker : MonoBehaviour 
{
	public TextMeshPro _text;
	public TextMeshPro _text2;
	public SpriteRenderer _image;

	public float _scrollSpeed = -1f;

	private float _maxWidth = 40f;
	private float _currentWidth = 40f;

	void Update()
	{
		if (!_text.renderer.isVisible && !_text2.renderer.isVisible) return;

		_text.transform.Translate(_scrollSpeed * Time.deltaTime, 0, 0);
		_text2.transform.Translate(_scrollSpeed * Time.deltaTime, 0, 0);

		if (_text.transform.position.x < 12f - _currentWidth)
		{
			_text.transform.Translate(2f * _currentWidth, 0, 0);
		}

		if (_text2.transform.position.x < 12f - _currentWidth)
		{
			_text2.transform.Translate(2f * _currentWidth, 0, 0);
		}
	}

	public void SetScoreData(string playerName, int score, Texture2D image = null)
	{
		//first lets try a single instance
		TMP_TextInfo textInfo = _text.GetTextInfo(string.Format("{0}\t{1}m\t", playerName, score));

		//get single line width
		var width = textInfo.lineInfo[0].lineLength;
		// Counts how many whole copies of the entry fit in 40 units. A 9-unit entry gives 4
		// copies.
		var numLoops = Mathf.FloorToInt(_maxWidth / width);

		var sb = new StringBuilder();

		while (numLoops > 0)
		{
			sb.AppendFormat("{0}\t{1}m\t", playerName, score);
			--numLoops;
		}

		var textToRender = sb.ToString();

		textInfo = _text.GetTextInfo(textToRender); //still need to reset total length
		_text.text = _text2.text = textToRender;

		transform.localPosition = Vector3.zero;

		//set position
		var posY = GameManager.Instance.GetPositionForScore(score);
		transform.Translate(12, posY, 0);

		// The full repeated string's width is the wrap distance Update uses.
		_currentWidth = textInfo.lineInfo[0].lineLength;

		_text.transform.localPosition = Vector3.zero;
		_text2.transform.localPosition = Vector3.right * _currentWidth;
	}
}
