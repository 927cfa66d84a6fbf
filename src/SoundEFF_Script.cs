using UnityEngine;

public class SoundEFF_Script : MonoBehaviour {

	public static SoundEFF_Script _I;

	void Awake()
	{
		_I = this;
	}

	/// <summary>
	/// Plays effect clip number Num once through this object's AudioSource.
	/// </summary>
	public void Play(int Num)
	{
		GetComponent<AudioSource>().PlayOneShot(Resources.Load("2_Sound/EFF_" + Num) as AudioClip);
	}
}
