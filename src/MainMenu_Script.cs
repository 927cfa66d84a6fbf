using UnityEngine;

public class MainMenu_Script : MonoBehaviour {

	private UIPanel MainMenu_Panel;
	private UIPanel WorldMap_Panel;
	private UIPanel StageMap_Panel;
	private SpriteText SMP_Map_Text;

	/// <summary>
	/// PlayReturn is true when the menu is entered on a return from play.
	/// </summary>
	public void MainMenu_Init(bool PlayReturn)
	{
		MainMenu_Panel = Panel_Open(MainMenu_Panel, "MainMenu_Panel");
	}

	public void WorldMapOpenSetting()
	{
		WorldMap_Panel = Panel_Open(WorldMap_Panel, "WorldMap_Panel");
	}

	public void StageMapOpenSetting(int MapIdx)
	{
		StageMap_Panel = Panel_Open(StageMap_Panel, "StageMap_Panel");
		if(SMP_Map_Text == null)
			SMP_Map_Text = GameObject.Find("1_SMP_Map_Text").GetComponent<SpriteText>();
		SMP_Map_Text.Text = "" + MapIdx;
	}

	/// <summary>
	/// Builds the panel from its prefab under 1_UI_Object when Panel is null, then brings it in.
	/// </summary>
	private UIPanel Panel_Open(UIPanel Panel, string Name)
	{
		if(Panel == null){
			Instantiate(Resources.Load("0_Prefab/1_MainMenu_Prefab/" + Name)).name = Name;
			Panel = GameObject.Find(Name).GetComponent<UIPanel>();
			Panel.transform.parent = GameObject.Find("1_UI_Object").transform;
		}
		Panel.BringIn();
		return Panel;
	}
}
