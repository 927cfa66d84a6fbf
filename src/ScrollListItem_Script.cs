using UnityEngine;

public class ScrollListItem_Script : MonoBehaviour {

	public UIButton[] Add_Button;
	public PackedSprite[] Add_Img;
	public SpriteText[] Add_Text;

	/// <summary>
	/// Turns on the GameObject of every element in all three arrays (buttons, then sprites, then
	/// texts); an empty array is skipped.
	/// </summary>
	public void Object_On(){

		for(int i=0;i<Add_Button.Length;i++){
			Add_Button[i].gameObject.SetActive(true);
		}

		for(int i=0;i<Add_Img.Length;i++){
			Add_Img[i].gameObject.SetActive(true);
		}

		for(int i=0;i<Add_Text.Length;i++){
			Add_Text[i].gameObject.SetActive(true);
		}
	}

}
