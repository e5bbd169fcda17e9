using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the battle's sound effects. The constants index the sounds array set in the scene.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour {
	public const int GAME_BOSS_ROAR = 0;
	public const int GAME_BOSS_ATK = 1;
	public const int GAME_BOSS_MAGIC = 2;
	public const int GAME_BOSS_DIE = 3;
	public const int GAME_FIRE_EXP = 4;
	public const int GAME_MAGIC_TAIL = 5;
	public const int GAME_SOD_ATK1 = 6;
	public const int GAME_SOD_ATK2 = 7;
	public const int GAME_SOD_ARROW = 8;
	public const int GAME_SOD_DIE1 = 9;
	public const int GAME_SOD_DIE2 = 10;
	public const int GAME_SOD_DIE3 = 11;
	public const int GAME_SOD_DIE4 = 12;
	
	public AudioClip[] sounds;
	
	public void PlaySound(int sound, float volume)
	{
		GetComponent<AudioSource>().PlayOneShot(sounds[sound], volume);
	}
}
