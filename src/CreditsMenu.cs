/*
 * Builds a column of credit labels from text under this object and scrolls them upward every
 * frame, hiding each one once it passes the top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
 
public class CreditsMenu : MonoBehaviour 
{
	public string[] text;
	public float speed;
	
	private IList<tk2dTextMesh> labels;
	public tk2dTextMesh labelPrefab;
	
	// Update is called once per frame
	void Update () 
	{
		// Moves every label by speed world units per frame, so the scroll rate depends on frame
		// rate; labels above y 130 are deactivated but keep moving.
		foreach(tk2dTextMesh label in this.labels)
		{
			label.transform.position += Vector3.up * speed;
			if(label.gameObject.active)
			{
				if(label.transform.position.y > 130)
				{
					label.gameObject.active = false;
				}
			}
		}
	}
	
	void init()
	{
		foreach(Transform child in this.transform)
		{
			if(child.gameObject.name.StartsWith("CreditLabel"))
			{
				Destroy(child.gameObject);
			}
		}
		
		// Screen.height / 2 is integer division: a height of 800 puts the first label at -480,
		// then -580, -680 and so on.
		float currentPosition = -1.2f*(Screen.height / 2);
		this.labels = new List<tk2dTextMesh>();
		for(int i=0; i<this.text.Length; ++i)
		{
			tk2dTextMesh creditLabel = (tk2dTextMesh) Instantiate(this.labelPrefab);
			creditLabel.transform.parent = this.transform;
			creditLabel.text = this.text[i];
			creditLabel.transform.localPosition = new Vector3(0, currentPosition, -0.1f);
			creditLabel.maxChars = 300;
			creditLabel.Commit();
			this.labels.Add(creditLabel);
			currentPosition -= 100;
		}
	}
		
	public void activateMenu(bool _activate)
	{
		init();
		this.gameObject.SetActiveRecursively(true);
	}
}
