using UnityEngine;

/// <summary>
/// The game's music player; isMusic is the player's setting.
/// </summary>
public class Music : MonoBehaviour
{
	public static Music music;
	public static bool isMusic = true;
	public AudioSource audiosource;

	void Awake()
	{
		music = this;
	}

	public void MusicON()
	{
		audiosource.Play();
	}
}
