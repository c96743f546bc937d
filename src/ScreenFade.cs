/*
 * Fades registered full-screen sprites by setting their alpha over time. FadeIn takes alpha from 1
 * to 0, FadeOut from 0 to 1, and Reset clears them at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenFade : MonoBehaviour
{
	public static ScreenFade instance;

	List<SpriteRenderer> sprites;

	float timer;
	float duration;

	public bool isFadeIn;

	void Awake()
	{
		instance = this;

		sprites = new List<SpriteRenderer>();
	}

	// Use this for initialization
	void Start()
	{
		Reset();
	}

	void Reset()
	{
		timer = 0f;
		duration = 0f;

		isFadeIn = true;

		UpdateFadeSprite(0f);
	}

	// Update is called once per frame
	void Update()
	{
		// Stops writing once the timer passes duration, and the clamp makes the last step land
		// exactly on 0 or 1.
		if (timer < duration)
		{
			timer += Time.deltaTime;

			float alpha = Mathf.Clamp01(timer / duration);
			if (isFadeIn)
			{
				alpha = 1f - alpha;
			}

			UpdateFadeSprite(alpha);
		}
	}

	void UpdateFadeSprite(float alpha)
	{
		foreach (SpriteRenderer sprite in sprites)
		{
			Color c = sprite.color;
			c.a = alpha;
			sprite.color = c;
		}
	}

	public void FadeIn(float duration)
	{
		timer = 0f;
		this.duration = duration;

		isFadeIn = true;
	}

	public void FadeOut(float duration)
	{
		timer = 0f;
		this.duration = duration;

		isFadeIn = false;
	}

	public bool IsFadeCompleted()
	{
		return timer > duration;
	}

	public void AddPanel(GameObject obj)
	{
		// Objects without a SpriteRenderer are ignored.
		SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
		if (spriteRenderer != null)
		{
			sprites.Add(spriteRenderer);
		}
	}
}
