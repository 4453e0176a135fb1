// Replacement for the 2D Toolkit plug-in's animated sprite: named clips with a frame count, a frame rate and
// looping; a non-looping clip that ends calls animationCompleteDelegate(sprite, clipId).
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimationClip
{
	public string name;
	public int frames = 1;
	public float fps = 10;
	public bool loop;
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

	public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();
	/// <summary>The clip played at Start when playAutomatically is set.</summary>
	public int clipId;
	public bool playAutomatically;
	public AnimationCompleteDelegate animationCompleteDelegate;

	tk2dSpriteAnimationClip current;
	float clipTime;
	bool playing;

	void Start()
	{
		if (playAutomatically) Play(clipId);
	}

	int GetClipIdByName(string name) { return clips.FindIndex(c => c.name == name); }

	public bool HasAnimWithName(string name) { return GetClipIdByName(name) >= 0; }
	public string CurrentClipName { get { return current == null ? null : current.name; } }
	public bool isPlaying() { return playing; }
	public override string ShownName { get { return current == null ? base.ShownName : current.name; } }

	public float GetAnimLength(string name)
	{
		int id = GetClipIdByName(name);
		return id < 0 ? 0 : clips[id].frames / clips[id].fps;
	}

	public void Play(string name)
	{
		int id = GetClipIdByName(name);
		if (id < 0) Debug.LogError("Unable to find clip named '" + name + "' on " + gameObject.name);
		else Play(id);
	}

	/// <summary>Playing the clip already playing goes on; otherwise the clip starts over.</summary>
	public void Play(int id)
	{
		if (playing && current == clips[id]) return;
		clipId = id;
		current = clips[id];
		clipTime = 0;
		playing = true;
	}

	public void Stop()
	{
		playing = false;
		current = null;
	}

	void Update()
	{
		if (!playing) return;
		clipTime += Time.deltaTime;
		if (!current.loop && clipTime >= current.frames / current.fps)
		{
			playing = false;
			if (animationCompleteDelegate != null) animationCompleteDelegate(this, clipId);
		}
	}
}
