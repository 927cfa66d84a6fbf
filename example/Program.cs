// Plays Unity's part for the play screen: builds the scene Unity would load, then reads typed lines.
// The stage select and the battle are not part of this code; `set` and `call` stand in for them.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host {

	/// <summary>
	/// A fresh scene as Unity would load it for a play, with the play's state set as the stage select does.
	/// </summary>
	public static Main_Play_Script Build()
	{
		GameObject.Scene.Clear();
		new GameObject("1_UI_Object");
		new GameObject("_G").AddComponent<_G>();
		GameObject Sound_EFF = new GameObject("Sound_EFF");
		Sound_EFF.AddComponent<AudioSource>();
		Sound_EFF.AddComponent<SoundEFF_Script>();
		GameObject Sound_BGM = new GameObject("Sound_BGM");
		Sound_BGM.AddComponent<AudioSource>();
		Sound_BGM.AddComponent<SoundBGM_Script>();
		Main_Play_Script Play = new GameObject("Main_Play").AddComponent<Main_Play_Script>();
		Play.MainMenuScript = new GameObject("MainMenu").AddComponent<MainMenu_Script>();
		_G._I.Main_State = _G.State.PlayGame;
		return Play;
	}

	public static void Main()
	{
		Main_Play_Script Play = Build();
		string Line;
		while((Line = Console.ReadLine()) != null){
			string[] Words = Line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if(Words.Length == 0)
				continue;
			try{
				if(Words[0] == "tap"){
					GameObject.Find(Words[1]).GetComponent<UIButton>().Tap();
					PlayerLoop.RunFrame(1f / 60);
				}
				else if(Words[0] == "wait"){
					for(int i=0; i<Math.Round(float.Parse(Words[1], CultureInfo.InvariantCulture) * 60); i++)
						PlayerLoop.RunFrame(1f / 60);
				}
				else if(Words[0] == "set"){
					FieldInfo Field = typeof(Main_Play_Script).GetField(Words[1]);
					Field.SetValue(Play, Field.FieldType == typeof(int[]) ? Words[2].Split(',').Select(int.Parse).ToArray() : Convert.ChangeType(Words[2], Field.FieldType, CultureInfo.InvariantCulture));
				}
				else if(Words[0] == "call")
					typeof(Main_Play_Script).GetMethod(Words[1]).Invoke(Play, null);
				else
					Console.WriteLine("tap NAME | wait SECONDS | set FIELD VALUE | call METHOD");
			}
			catch(Exception e){
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			Show(GameObject.Find("1_UI_Object").transform, "");
		}
	}

	/// <summary>
	/// Prints each active object under Parent with the text, animation or texture it shows.
	/// </summary>
	static void Show(Transform Parent, string Indent)
	{
		foreach(Transform Child in Parent){
			if(!Child.gameObject.activeSelf)
				continue;
			SpriteText Text = Child.GetComponent<SpriteText>();
			PackedSprite Anim = Child.GetComponent<PackedSprite>();
			SimpleSprite Sprite = Child.GetComponent<SimpleSprite>();
			Console.WriteLine(Indent + Child.name + (Text != null ? " \"" + Text.Text + "\"" : "") + (Anim != null ? " anim " + Anim.PlayingAnim : "") + (Sprite != null ? " texture " + Sprite.texture?.name : ""));
			Show(Child, Indent + "  ");
		}
	}
}
