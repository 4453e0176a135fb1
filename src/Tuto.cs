/*
 * Tutorial panel that slides in along the motionIn curve and waits for a mouse or touch press. It
 * then slides out along motionOut and deactivates. Offsets are the curve value times 400 units
 * above the resting position saved in Awake. isMoving and hasBeenShowed gate Update so that a
 * press starts a hide only after the show has finished, and setEndTuto disables input entirely.
 */
using UnityEngine;
using System.Collections;

public class Tuto : MonoBehaviour {
	
	public GameObject tutoSprite;
	public AnimationCurve motionOut;
	public AnimationCurve motionIn;
	public tk2dTextMesh endText;
	
	private Vector3 fullVisiblePosition;
	private bool hasBeenShowed;
	private bool isMoving;
	private bool inputEnable = true;
	// Use this for initialization
	void Awake () {
		this.fullVisiblePosition = this.transform.localPosition;
		this.isMoving = false;
		this.hasBeenShowed = false;
	}
	
	public void setTuto(string type)
	{
		int newSprite =  this.tutoSprite.GetComponent<tk2dSprite>().GetSpriteIdByName(type);
		// A sprite id of 0 or less is treated as no such tutorial, and the panel is hidden.
		if(newSprite <= 0)
		{
			this.gameObject.SetActiveRecursively(false);
		}
		else
		{
			this.tutoSprite.GetComponent<tk2dSprite>().spriteId = newSprite;
			this.hasBeenShowed = false;
			this.gameObject.SetActiveRecursively(true);
			StartCoroutine(showTuto());
			this.endText.gameObject.active = false;
		}
	}
	
	public IEnumerator setEndTuto()
	{
		this.gameObject.SetActiveRecursively(true);
		this.inputEnable = false;
		this.isMoving = false;
		this.hasBeenShowed = false;
		this.tutoSprite.active = false;
		float t = 0;
		// Each step waits at least 0.02 s but advances t by only one frame's deltaTime, so the
		// slide takes longer than one second.
		while(t <= 1)
		{
			this.transform.localPosition = this.fullVisiblePosition+Vector3.up*(this.motionIn.Evaluate(t)*400);
			t += Time.deltaTime;
			yield return new WaitForSeconds(0.02f);
		}
		this.transform.localPosition = this.fullVisiblePosition;
	}
	
	// Update is called once per frame
	void Update () {
		// A held button counts too, but isMoving blocks repeats once the hide has started.
		if(this.inputEnable && !this.hasBeenShowed && !this.isMoving && Input.GetMouseButton(0))
		{
			StartCoroutine(hideTuto());	
		}
	}
	
	public IEnumerator hideTuto()
	{
		float t = 0;
		this.isMoving = true;
		while(t <= 1)
		{
			this.transform.localPosition = this.fullVisiblePosition+Vector3.up*(this.motionOut.Evaluate(t)*400);
			t += Time.deltaTime;
			yield return new WaitForSeconds(0.02f);
		}
		this.isMoving = false;
		this.hasBeenShowed = true;
		this.gameObject.SetActiveRecursively(false);
	}
	
	public IEnumerator showTuto()
	{
		// Does nothing if the panel was already dismissed since the last setTuto.
		if(this.hasBeenShowed)
		{
			yield break;
		}
		float t = 0;
		this.isMoving = true;
		
		this.gameObject.SetActiveRecursively(true);
		while(t <= 1)
		{
			this.transform.localPosition = this.fullVisiblePosition+Vector3.up*(this.motionIn.Evaluate(t)*400);
			t += Time.deltaTime;
			yield return new WaitForSeconds(0.02f);
		}
		this.transform.localPosition = this.fullVisiblePosition;
		this.isMoving = false;
	}
}
