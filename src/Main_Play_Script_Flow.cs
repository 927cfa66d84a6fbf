/*
 * Runs the play screen's flow. The battle reports clear, fail, boss and wave events through the
 * public setters, each of which sets Play_State and opens a panel. Update then advances whatever
 * that state needs on every frame. The play clock runs only in GamePlay, so pausing and every
 * result or event state stop it. MainPlay_Init has to run before the battle starts, since it
 * builds the control panel and clears the clock and rewards.
 */
using System;
using UnityEngine;

public partial class Main_Play_Script : MonoBehaviour {

	// Set by the Inspector, the stage select and the battle.
	public MainMenu_Script MainMenuScript;
	public int NowStage;
	public bool Endless_Stage_Check;
	public int Endless_State, Endless_Wave_Count, Endless_Wave_TotalCount, Endless_Wave_HPSum, Endless_Wave_EXPSum, Endless_Wave_BossState;
	public int StageClearGetGold, StageClearGetStar;
	public int[] StageClearItemIndex = new int[3];
	public Unit_Script[] PlayerUnit = new Unit_Script[5];
	public Unit_Script[] EnemyUnit = new Unit_Script[20];
	public GameObject[] Effect_OJ = new GameObject[20];

	private State Play_State;
	private bool GamePlayStopCheck, RetryCheck;
	private int SoundCheck;
	private int StateChangeKind, StateChangeCount;
	private AsyncOperation UnloadCheck;
	private int StageClearTime_H, StageClearTime_M;
	private float StageClearTime_S;

	private UIPanel PlayMapImg_Panel, Play_Arale_UI_Panel, Play_Control_UI_Panel, Play_Random_UI_Panel;
	private UIPanel Pause_Panel, Play_Stage_Clear_Panel, Play_Stage_Fail_Panel, Play_BossOpenEvent_Panel, Play_BossClearEvent_Panel;
	private UIPanel Play_EndlessWave_Panel, Play_EndlessClear_Panel, Ending_Panel;

	private UIButton PCU_Pause_Button, PAP_EXIT_Button, PAP_Resume_Button, PSC_Next_Button;
	private UIButton PSF_Retry_Button, PSF_Exit_Button, PEC_Retry_Button, PEC_Exit_Button;
	private SpriteText PSC_Time_Text, PSC_Gold_Text, PSF_Gold_Text, PEW_Wave_Text;
	private SpriteText PEC_WaveClear_Text, PEC_Gold_Text, PEC_Exp_Text;
	private SpriteText[] PEC_WaveTime_Text = new SpriteText[3];
	private PackedSprite[] PSC_Item_Img = new PackedSprite[3];
	private PackedSprite PSC_Star_Img;
	private float PSC_ButtonViewTime;

	// One boss set a ten-stage group, three images a set.
	private Transform[] BossEvent_Set = new Transform[3];
	/// <summary>
	/// Indexed by NowStage / 10, then by image; only rows 0 to 2 exist, so NowStage must stay below
	/// 30 while a boss opening runs.
	/// </summary>
	private PackedSprite[,] PBE_Boss_Img = new PackedSprite[3,3];
	private float[,] PBE_EndPos = new float[3,2];
	private int PBE_BossAniCount_0;
	private SimpleSprite PBC_Clear_Img;
	private float BossClearImgRotation;
	private SimpleSprite EPN_Img, EPN_Img_Bg_0, EPN_Img_Bg_1;

	/// <summary>
	/// Starts a play: brings in the control panel, resets what the result panels read and shows the
	/// first endless wave in endless mode.
	/// </summary>
	public void MainPlay_Init()
	{
		// Built once from its prefab; later plays reuse the cached panel and only bring it in, so
		// the pause delegate is hooked up a single time.
		if(Play_Control_UI_Panel == null){
			Instantiate(Resources.Load("0_Prefab/2_MainPlay_Prefab/Play_Control_UI_Panel")).name = "Play_Control_UI_Panel";
			Play_Control_UI_Panel = GameObject.Find("Play_Control_UI_Panel").GetComponent<UIPanel>();
			Play_Control_UI_Panel.transform.parent = GameObject.Find("1_UI_Object").transform;

			PCU_Pause_Button = GameObject.Find("1_PCU_Pause_Button").GetComponent<UIButton>();
			PCU_Pause_Button.SetValueChangedDelegate(MainPlay_Button_Delegate);
		}
		Play_Control_UI_Panel.BringIn();
		StageClearTime_H = 0;
		StageClearTime_M = 0;
		StageClearTime_S = 0;
		StageClearGetGold = 0;
		StageClearGetStar = 0;
		// Every item slot starts at -1 before the battle fills any in.
		for(int i=0; i<StageClearItemIndex.Length; i++)
			StageClearItemIndex[i] = -1;
		Play_State = State.GamePlay;
		Play_EndlessWave_Panel_Open();
	}

	void Update()
	{
		// While _G is not in PlayGame, as after leaving for the main menu, no state here advances.
		if(_G._I.Main_State != _G.State.PlayGame)
			return;
		if(Play_State == State.GamePlay){
			// Seconds carry their fraction into the next minute: 7447 frames of 0.5 s give 3723.5
			// s, that is 1 h 2 min 3.5 s. One check a frame is enough while a frame lasts under 60
			// s.
			StageClearTime_S += Time.deltaTime;
			if(StageClearTime_S >= 60){
				StageClearTime_S -= 60;
				StageClearTime_M++;
			}
			if(StageClearTime_M >= 60){
				StageClearTime_M -= 60;
				StageClearTime_H++;
			}
		}
		else if(Play_State == State.Stage_Clear){
			PSC_ButtonViewTime += Time.deltaTime;
			if(PSC_ButtonViewTime >= 1)
				PSC_Next_Button.gameObject.SetActive(true);
		}
		else if(Play_State == State.BossEvent){
			// The open event runs while its panel is active; any other boss event is taken as the
			// clear event, which needs PBC_Clear_Img already set.
			if(Play_BossOpenEvent_Panel != null && Play_BossOpenEvent_Panel.gameObject.activeSelf)
				BossOpenEvent_Update();
			else
				BossClearEvent_Update();
		}
		else if(Play_State == State.State_Changing)
			StateChange_Operation();
	}

	/// <summary>
	/// Moves the boss images back to their end positions over 30 frames, then play goes on.
	/// </summary>
	private void BossOpenEvent_Update()
	{
		// On frame n the remaining offset is scaled by (30 - n) / (31 - n). The factors telescope,
		// so after k frames (30 - k) / 30 of the starting offset is left. An offset of 150 becomes
		// 145 after frame 1, 75 after frame 15 and exactly 0 at frame 30, a straight-line move.
		// This assumes the counter is 0 when the opening starts.
		PBE_BossAniCount_0++;
		float Rest = (30f - PBE_BossAniCount_0) / (31 - PBE_BossAniCount_0);
		for(int i=0; i<3; i++){
			PackedSprite Img = PBE_Boss_Img[NowStage / 10, i];
			if(Img != null)
				Img.transform.localPosition = new Vector3(PBE_EndPos[i,0] + (Img.transform.localPosition.x - PBE_EndPos[i,0]) * Rest, PBE_EndPos[i,1] + (Img.transform.localPosition.y - PBE_EndPos[i,1]) * Rest, Img.transform.localPosition.z);
		}
		if(PBE_BossAniCount_0 >= 30){
			Play_BossOpenEvent_Panel.Dismiss();
			Play_State = State.GamePlay;
		}
	}

	/// <summary>
	/// Turns the clear image once a second while it grows to full size, then opens the stage clear.
	/// </summary>
	private void BossClearEvent_Update()
	{
		BossClearImgRotation += 360 * Time.deltaTime;
		// Scale rises by the frame's seconds and is capped at 1, so growing from 0 takes one
		// second, or 60 frames of 1/60 s.
		float Scale = Math.Min(1, PBC_Clear_Img.transform.localScale.x + Time.deltaTime);
		PBC_Clear_Img.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, BossClearImgRotation));
		PBC_Clear_Img.transform.localScale = new Vector3(Scale, Scale, 1);
		if(Scale >= 1){
			Play_BossClearEvent_Panel.Dismiss();
			StageClearSetting();
		}
	}

	/// <summary>
	/// StateChangeKind: 0 main menu, 1 retry, 2 next stage (world map), 3 stage map.
	/// </summary>
	private void MainPlay_Button_Delegate(IUIObject obj)
	{
		// Pausing takes Play_State off GamePlay, so Update stops the clock until Resume.
		if(obj == PCU_Pause_Button){
			Play_State = State.Pause;
			GamePlayStopCheck = true;
			Pause_Panel_Open();
			return;
		}
		if(obj == PAP_Resume_Button){
			Pause_Panel.Dismiss();
			GamePlayStopCheck = false;
			Play_State = State.GamePlay;
			return;
		}
		// Any other button, such as the pause menu's exit, counts as a return to the main menu.
		if(obj == PSF_Retry_Button || obj == PEC_Retry_Button)
			StateChangeKind = 1;
		else if(obj == PSC_Next_Button)
			StateChangeKind = 2;
		else if(obj == PSF_Exit_Button)
			StateChangeKind = 3;
		else
			StateChangeKind = 0;
		// The change itself is carried out by StateChange_Operation on the following Update
		// frames.
		StateChangeCount = 1;
		Play_State = State.State_Changing;
	}

	// The battle reports what happened through these.
	public void StageClearSetting()
	{
		Play_State = State.Stage_Clear;
		Play_Stage_Clear_Panel_Open();
	}

	public void StageFailSetting()
	{
		Play_State = State.Stage_Fail;
		// In endless mode a loss ends the run, so the endless result panel opens instead of the
		// fail panel.
		if(Endless_Stage_Check)
			Play_EndlessClear_Panel_Open();
		else
			Play_Stage_Fail_Panel_Open();
	}

	public void BossOpenSetting()
	{
		Play_State = State.BossEvent;
		Play_BossOpenEvent_Panel_Open();
	}

	public void BossClearSetting()
	{
		Play_State = State.BossEvent;
		Play_BossClearEvent_Panel_Open();
	}

	/// <summary>
	/// The next endless wave; the wave rows start over past the end of EndlessStageData.
	/// </summary>
	public void EndlessWaveSetting()
	{
		// TotalCount keeps rising across wraps, while Count picks the data row: with three rows it
		// goes 0, 1, 2, then back to 0.
		Endless_Wave_TotalCount++;
		Endless_Wave_Count++;
		if(Endless_Wave_Count >= _G._I.EndlessStageData.GetLength(0))
			Endless_Wave_Count = 0;
		Endless_Wave_HPSum = _G._I.EndlessStageData[Endless_Wave_Count, 0];
		Play_EndlessWave_Panel_Open();
	}

	public void EndingSetting()
	{
		Ending_Panel_Open();
	}
}
