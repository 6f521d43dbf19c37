/*
 * Mutes all audio on start, flips the global pause flag each time soundToggle is called, and every
 * frame updates the icon's sprite and tint to match that flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSound : MonoBehaviour
{

	public Image soundSprite;
	public Sprite mutedSoundSprite;
	public Sprite unmutedSoundSprite;

	public Color mutedTintColor;
	public Color unmutedTintColor;

	private void Start()
	{
		AudioListener.pause = true;
	}

	private void Update()
	{
		if (AudioListener.pause)
		{
			soundSprite.sprite = mutedSoundSprite;
			soundSprite.color = mutedTintColor;
		}
		else
		{
			soundSprite.sprite = unmutedSoundSprite;
			soundSprite.color = unmutedTintColor;
		}
	}

	public void soundToggle()
	{
		if (AudioListener.pause)
		{
			AudioListener.pause = false;
		}
		else
		{
			AudioListener.pause = true;
		}
	}
}
