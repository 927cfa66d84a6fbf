/*
 * Drives the play screen the way a player and the battle would. Each test starts a play, calls the
 * battle's setters or taps buttons, runs frames through PlayerLoop and then reads the scene. The
 * helpers look objects up with GameObject.Find, which sees only objects that are active and still
 * in the scene, so a dismissed or destroyed panel counts as not shown. Frame counts and durations
 * are chosen to match the clock and timers in Main_Play_Script.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test plays on a fresh scene as the example builds it; xunit runs one class's tests one at a time.
public class PlayTests {

	/// <summary>
	/// xunit creates a new instance for each test, so every test gets its own cleared scene and
	/// play.
	/// </summary>
	private Main_Play_Script Play = Host.Build();

	/// <summary>
	/// Runs Count frames of Seconds each; one-second frames move the play clock in whole seconds.
	/// </summary>
	static void Frames(int Count, float Seconds = 1f / 60) { for(int i=0; i<Count; i++) PlayerLoop.RunFrame(Seconds); }

	// A touch, then the two frames that a state change takes.
	static void Tap(string Name) { GameObject.Find(Name).GetComponent<UIButton>().Tap(); Frames(2); }

	static bool Shown(string Name) { return GameObject.Find(Name) != null; }
	static string Text(string Name) { return GameObject.Find(Name).GetComponent<SpriteText>().Text; }
	static AudioSource Sound(string Name) { return GameObject.Find(Name).GetComponent<AudioSource>(); }

	/// <summary>
	/// An inactive object in the scene holding one component, for checks that a method switches it
	/// on.
	/// </summary>
	static T Hidden<T>() where T : Component
	{
		GameObject Target = new GameObject(typeof(T).Name);
		Target.SetActive(false);
		return Target.AddComponent<T>();
	}

	[Fact]
	public void Pause_Stops_The_Clock_Resume_Restarts_It_And_Exit_Leaves_For_The_Main_Menu()
	{
		Play.MainPlay_Init();
		Tap("1_PCU_Pause_Button");
		Assert.True(Shown("Pause_Panel"));
		// Paused, so these ten seconds must not count.
		Frames(10, 1);
		Tap("3_PAP_Resume_Button");
		Assert.False(Shown("Pause_Panel"));
		// Adding the 2/60 s from the resume tap's frames, the clock holds about 2.03 s, which
		// shows as 02.
		Frames(2, 1);
		Play.StageClearSetting();
		Assert.Equal("00 : 00 : 02", Text("6_PSC_Time_Text"));
		Tap("1_PCU_Pause_Button");
		Tap("2_PAP_EXIT_Button");
		Assert.Equal(_G.State.MainMenu, _G._I.Main_State);
		Assert.False(Shown("Play_Control_UI_Panel"));
		Assert.True(Shown("MainMenu_Panel"));
	}

	[Fact]
	public void Stage_Clear_Shows_The_Results_And_Next_Leads_To_The_World_Map()
	{
		Play.MainPlay_Init();
		// 7447 half-second frames make 3723.5 s, that is 1 h 2 min 3.5 s.
		Frames(7447, 0.5f);
		Play.StageClearGetGold = 12345;
		Play.StageClearGetStar = 3;
		Play.StageClearItemIndex = new[] {2, -1, 5};
		// Set to playing so the clear can be seen to stop the music.
		Sound("Sound_BGM").isPlaying = true;
		Play.StageClearSetting();
		Assert.Equal("01 : 02 : 03", Text("6_PSC_Time_Text"));
		Assert.Equal("12,345", Text("7_PSC_Gold_Text"));
		Assert.Equal(new[] {2, 1, 9, 4}, new[] {"10_PSC_Star_Img", "7_PSC_Item_Img", "8_PSC_Item_Img", "9_PSC_Item_Img"}.Select(n => GameObject.Find(n).GetComponent<PackedSprite>().PlayingAnim));
		Assert.Equal("EFF_13", Sound("Sound_EFF").clip.name);
		Assert.False(Sound("Sound_BGM").isPlaying);
		// 59 frames leave the button timer under one second; two more pass it.
		Frames(59);
		Assert.False(Shown("11_PSC_Next_Button"));
		Frames(2);
		Tap("11_PSC_Next_Button");
		Assert.True(Shown("WorldMap_Panel"));
	}

	[Fact]
	public void Stage_Fail_Retry_Restarts_The_Play_And_Exit_Leads_To_The_Stage_Map()
	{
		Play.MainPlay_Init();
		// A unit with a live shot, both of which a retry must destroy.
		Play.PlayerUnit[0] = new GameObject("Unit").AddComponent<Unit_Script>();
		Play.PlayerUnit[0].Shot_OJ[0] = new GameObject("Shot");
		Frames(5, 1);
		Play.StageClearGetGold = 700;
		Play.StageFailSetting();
		Assert.Equal("700", Text("5_PSF_Gold_Text"));
		Assert.Equal("EFF_12", Sound("Sound_EFF").clip.name);
		Tap("6_PSF_Retry_Button");
		Assert.False(Shown("Play_Stage_Fail_Panel") || Shown("Unit") || Shown("Shot"));
		Assert.Null(Play.PlayerUnit[0]);
		// The five seconds before the retry are gone, and the tap's two frames stay under a
		// second.
		Play.StageClearSetting();
		Assert.Equal("00 : 00 : 00", Text("6_PSC_Time_Text"));
		Play.NowStage = 45;
		Play.StageFailSetting();
		Tap("7_PSF_Exit_Button");
		Assert.Equal("2", Text("1_SMP_Map_Text"));
	}

	[Fact]
	public void Boss_Open_Event_Shows_The_Group_Set_And_Moves_Its_Images_Back()
	{
		Play.MainPlay_Init();
		Play.NowStage = 5;
		Play.BossOpenSetting();
		Transform[] Sets = new[] {1, 2, 3}.Select(i => GameObject.Find(i + "_BossEvent_Set").transform).ToArray();
		Assert.Equal(new float[] {0, -1000, -1000}, Sets.Select(s => s.localPosition.x));
		PackedSprite[] Img = Sets[0].gameObject.GetComponentsInChildren<PackedSprite>();
		Assert.Equal(new float[] {0, 150, -150, -150, 150, -150}, Img.SelectMany(i => new[] {i.transform.localPosition.x, i.transform.localPosition.y}));
		// Thirty frames finish the open event; its last step multiplies every offset by 0, so the
		// images land exactly on their end positions.
		Frames(30);
		Assert.All(Img, i => Assert.Equal((0f, 0f), (i.transform.localPosition.x, i.transform.localPosition.y)));
		Assert.False(Shown("Play_BossOpenEvent_Panel"));
		// NowStage / 10 is 2 here, so the third set is the one brought into view.
		Play.NowStage = 23;
		Play.BossOpenSetting();
		Assert.Equal(new float[] {-1000, -2000, 0}, Sets.Select(s => s.localPosition.x));
		Frames(30);
		Assert.False(Shown("Play_BossOpenEvent_Panel"));
	}

	[Fact]
	public void Boss_Clear_Event_Grows_Its_Image_Then_Opens_The_Stage_Clear()
	{
		Play.MainPlay_Init();
		Play.NowStage = 15;
		Play.BossClearSetting();
		SimpleSprite Img = GameObject.Find("0_PBC_Clear_Img").GetComponent<SimpleSprite>();
		Assert.Equal("event_2_clear", Img.texture.name);
		Assert.Equal(0f, Img.transform.localScale.x);
		Frames(30);
		// Thirty frames of 1/60 s grow the scale to about 0.5, allowing for float rounding.
		Assert.InRange(Img.transform.localScale.x, 0.4f, 0.6f);
		Assert.False(Shown("Play_Stage_Clear_Panel"));
		// 61 frames in all pass one second, so the scale is capped at exactly 1 and the stage
		// clear opens.
		Frames(31);
		Assert.Equal(1f, Img.transform.localScale.x);
		Assert.False(Shown("Play_BossClearEvent_Panel"));
		Assert.True(Shown("Play_Stage_Clear_Panel"));
	}

	[Fact]
	public void Endless_Wave_Panel_Shows_Only_In_Endless_Mode_And_Counts_The_Waves()
	{
		Play.MainPlay_Init();
		Assert.False(Shown("Play_EndlessWave_Panel"));
		Play.Endless_Stage_Check = true;
		Play.MainPlay_Init();
		Assert.Equal("1", Text("1_PEW_Wave_Text"));
		Play.EndlessWaveSetting();
		Assert.Equal("2", Text("1_PEW_Wave_Text"));
		// Three calls on the three-row table wrap Count back to row 0.
		Play.EndlessWaveSetting();
		Play.EndlessWaveSetting();
		Assert.Equal((0, _G._I.EndlessStageData[0, 0]), (Play.Endless_Wave_Count, Play.Endless_Wave_HPSum));
	}

	[Fact]
	public void Endless_Result_Retry_Resets_The_Run_And_Exit_Leads_To_The_Main_Menu()
	{
		Play.Endless_Stage_Check = true;
		Play.NowStage = 7;
		Play.MainPlay_Init();
		// Three seconds on the clock, which the result's time texts then show.
		Frames(3, 1);
		Play.EndlessWaveSetting();
		Play.StageClearGetGold = 100;
		Play.Endless_Wave_EXPSum = 2500;
		Play.StageFailSetting();
		Assert.Equal(new[] {"2", "000", "00", "03", "100", "2,500"}, new[] {"4_PEC_WaveClear_Text", "5_PEC_WaveTime_Text", "6_PEC_WaveTime_Text", "7_PEC_WaveTime_Text", "8_PEC_Gold_Text", "9_PEC_Exp_Text"}.Select(Text));
		Tap("11_PEC_Retry_Button");
		Assert.False(Shown("Play_EndlessClear_Panel"));
		Assert.Equal((0, 0, _G._I.EndlessStageData[0, 0], 0, 0), (Play.Endless_Wave_TotalCount, Play.Endless_Wave_Count, Play.Endless_Wave_HPSum, Play.Endless_Wave_EXPSum, Play.NowStage));
		Play.StageFailSetting();
		Tap("12_PEC_Exit_Button");
		Assert.Equal(_G.State.MainMenu, _G._I.Main_State);
		Assert.True(Shown("MainMenu_Panel"));
	}

	[Fact]
	public void Ending_Shows_Its_Three_Images()
	{
		Play.EndingSetting();
		Assert.Equal(new[] {"0", "openning_ending_BG", "op_comm_guide"}, new[] {"0_EPN_Img", "98_EPN_Img", "99_EPN_Img"}.Select(n => GameObject.Find(n).GetComponent<SimpleSprite>().texture.name));
	}

	[Fact]
	public void Panel_All_Destroy_Removes_Every_Panel_And_Unit_And_The_Next_Opening_Builds_Anew()
	{
		Play.Endless_Stage_Check = true;
		Play.MainPlay_Init();
		Tap("1_PCU_Pause_Button");
		Play.StageFailSetting();
		Play.Endless_Stage_Check = false;
		Play.StageFailSetting();
		Play.StageClearSetting();
		Play.BossOpenSetting();
		Play.BossClearSetting();
		Play.EndingSetting();
		Play.EnemyUnit[3] = new GameObject("Unit").AddComponent<Unit_Script>();
		Play.Effect_OJ[0] = new GameObject("Effect");
		Play.Panel_All_Destroy();
		Assert.DoesNotContain(GameObject.Scene, g => g.GetComponent<UIPanel>() != null || g.name == "Unit" || g.name == "Effect");
		Assert.Null(Play.EnemyUnit[3]);
		// Find sees only objects still in the scene, so the control panel shows here only if
		// MainPlay_Init builds a new one.
		Play.MainPlay_Init();
		Assert.True(Shown("Play_Control_UI_Panel"));
	}

	[Fact]
	public void BattingPointComparer_Sorts_Floats_Descending_And_Rejects_Other_Types()
	{
		IComparer Comparer = new Main_Play_Script.BattingPointComparer();
		ArrayList Points = new ArrayList {1.5f, 3f, 2f};
		Points.Sort(Comparer);
		Assert.Equal(new object[] {3f, 2f, 1.5f}, Points.ToArray());
		// Only floats compare; a boxed int makes it throw.
		Assert.Throws<InvalidCastException>(() => Comparer.Compare(1f, 2));
	}

	[Fact]
	public void Object_On_Activates_Every_Listed_Object_And_Stops_At_A_Null_One()
	{
		ScrollListItem_Script Item = new GameObject("Item").AddComponent<ScrollListItem_Script>();
		Item.Add_Button = new[] {Hidden<UIButton>()};
		Item.Add_Img = new[] {Hidden<PackedSprite>(), Hidden<PackedSprite>()};
		Item.Add_Text = new[] {Hidden<SpriteText>()};
		Item.Object_On();
		Assert.All(Item.Add_Button.Concat<Component>(Item.Add_Img).Concat(Item.Add_Text), c => Assert.True(c.gameObject.activeSelf));
		// A null button stops Object_On before it reaches the images, so the image stays off.
		Item.Add_Button = new[] {Hidden<UIButton>(), null};
		Item.Add_Img = new[] {Hidden<PackedSprite>()};
		Assert.Throws<NullReferenceException>(() => Item.Object_On());
		Assert.False(Item.Add_Img[0].gameObject.activeSelf);
	}
}
