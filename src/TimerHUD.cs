/*
 * Counts down from the time given to Init and feeds the elapsed fraction to the material's
 * _Completion value.
 */
using UnityEngine;

public class TimerHUD : MonoBehaviour {
	private float totalTime;
	private float remainingTime; 

	internal void Init(float time) {
		totalTime = time;
		remainingTime = time;
		SoundManager soundManager = GameManager.GetSoundManager();
		if (soundManager) {
			soundManager.playSound(soundsType.timer, audio);
		}
	}

	void Update () {
		remainingTime -= Time.deltaTime;
		// A total of 60 with 15 left gives 0.75.
		float completion = 1f - remainingTime / totalTime;
		
		Material mat = renderer.material;
		mat.SetFloat("_Completion", completion);
	}
}
