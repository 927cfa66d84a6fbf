/*
 * Stores itself in _I on Awake and stops its AudioSource.
 */
using UnityEngine;

public class SoundBGM_Script : MonoBehaviour {

	public static SoundBGM_Script _I;

	void Awake()
	{
		_I = this;
	}

	public void Stop()
	{
		GetComponent<AudioSource>().Stop();
	}
}
