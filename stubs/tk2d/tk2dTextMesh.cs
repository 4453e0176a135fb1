// Replacement for the 2D Toolkit plug-in's text mesh: the text shown is the one given at the last Commit,
// cut to maxChars.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string _text = "";
	[SerializeField] string shown = "";
	public Color color = Color.white;
	public int maxChars = 16;

	public string text { get { return _text; } set { _text = value; } }
	/// <summary>The committed text, for the host's screen.</summary>
	public string ShownText { get { return shown; } }

	public void Commit()
	{
		shown = _text.Length > maxChars ? _text.Substring(0, maxChars) : _text;
	}
}
