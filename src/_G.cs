using System.Globalization;
using UnityEngine;

public class _G : MonoBehaviour {

	public static _G _I;

	public enum State {MainMenu, PlayGame};

	public State Main_State;

	/// <summary>
	/// The endless mode's waves, one row a wave; column 0 is the wave's enemy HP sum.
	/// </summary>
	public int[,] EndlessStageData = { {1000}, {1600}, {2500} };

	void Awake()
	{
		_I = this;
	}

	/// <summary>
	/// The number with thousands separators, so 12345 gives "12,345".
	/// </summary>
	public string String_Format(int Num)
	{
		return Num.ToString("#,0", CultureInfo.InvariantCulture);
	}

	public void SimpleSpriteSetting(SimpleSprite Sprite, Texture Tex, int Width, int Height)
	{
		Sprite.texture = Tex;
		Sprite.width = Width;
		Sprite.height = Height;
	}
}
