/*
 * Builds the in-play UI panels (pause, stage clear and fail, boss intro and boss clear, endless
 * wave and endless result, ending) the first time each is needed, then shows it and fills in its
 * contents on every open. Each panel is instantiated from a prefab, renamed, found by that name,
 * and placed under "1_UI_Object"; its child widgets are cached in fields and its buttons are
 * routed to MainPlay_Button_Delegate. StateChange_Operation runs scene changes in two calls: the
 * first tears down panels or units and starts an asset unload, and a later call finishes only once
 * that unload is done. Panel_All_Destroy and Unit_Destroy null every reference they destroy, so
 * the Open methods rebuild from prefabs next time. BattingPointComparer orders boxed floats from
 * largest to smallest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Main_Play_Script : MonoBehaviour {

	private enum State {Ready, GamePlay, BossEvent, Stage_Clear, Stage_Fail, Pause, State_Changing};
	
	private void Pause_Panel_Open()
	{
		// The prefab is built only while the cached panel is null, so each open after the first
		// reuses the same panel and its widgets.
		if(Pause_Panel == null){
			// Unity names a clone "Pause_Panel(Clone)", so the rename is what lets the Find on the
			// next line locate it.
			Instantiate(Resources.Load("0_Prefab/2_MainPlay_Prefab/Pause_Panel")).name = "Pause_Panel";
			Pause_Panel = GameObject.Find("Pause_Panel").GetComponent<UIPanel>();
			Pause_Panel.transform.parent = GameObject.Find("1_UI_Object").transform;
			
			PAP_EXIT_Button = GameObject.Find("2_PAP_EXIT_Button").GetComponent<UIButton>();
			PAP_EXIT_Button.SetValueChangedDelegate(MainPlay_Button_Delegate);

			PAP_Resume_Button = GameObject.Find("3_PAP_Resume_Button").GetComponent<UIButton>();
			PAP_Resume_Button.SetValueChangedDelegate(MainPlay_Button_Delegate);
      }
		Pause_Panel.BringIn();
	}
	
	private void Play_Stage_Clear_Panel_Open()
	{
		if(Play_Stage_Clear_Panel == null){
			Instantiate(Resources.Load("0_Prefab/2_MainPlay_Prefab/Play_Stage_Clear_Panel")).name = "Play_Stage_Clear_Panel";
			Play_Stage_Clear_Panel = GameObject.Find("Play_Stage_Clear_Panel").GetComponent<UIPanel>();
			Play_Stage_Clear_Panel.transform.parent = GameObject.Find("1_UI_Object").transform;
			
			PSC_Time_Text = GameObject.Find("6_PSC_Time_Text").GetComponent<SpriteText>();
			PSC_Gold_Text = GameObject.Find("7_PSC_Gold_Text").GetComponent<SpriteText>();
			for(int i=0; i<PSC_Item_Img.Length; i++)
				PSC_Item_Img[i] = GameObject.Find((i+7)+"_PSC_Item_Img").GetComponent<PackedSprite>();
			PSC_Star_Img = GameObject.Find("10_PSC_Star_Img").GetComponent<PackedSprite>();

			PSC_Next_Button = GameObject.Find("11_PSC_Next_Button").GetComponent<UIButton>();
			PSC_Next_Button.SetValueChangedDelegate(MainPlay_Button_Delegate);
		}
		Play_Stage_Clear_Panel.BringIn();
		// Next starts hidden on every open, and PSC_ButtonViewTime restarts from 0.
		PSC_Next_Button.gameObject.SetActive(false);
		PSC_ButtonViewTime = 0;
		// Star counts are 1-based and animations 0-based, so a 3-star clear plays animation 2.
		PSC_Star_Img.PlayAnim(StageClearGetStar - 1);
		// Each part is padded to two digits and the seconds are truncated, so H=1, M=5, S=7.8
		// shows "01 : 05 : 07".
		PSC_Time_Text.Text = string.Format("{0:D2}", StageClearTime_H) + " : " + string.Format("{0:D2}", StageClearTime_M) + " : " + string.Format("{0:D2}", (int)StageClearTime_S);
		PSC_Gold_Text.Text = _G._I.String_Format(StageClearGetGold);
		for(int i=0; i<PSC_Item_Img.Length; i++){
			// -1 marks an empty slot and shows animation 9; any other item index is 1-based, so
			// item 4 plays animation 3.
			if(StageClearItemIndex[i] == -1)
				PSC_Item_Img[i].PlayAnim(9);
			else
				PSC_Item_Img[i].PlayAnim(StageClearItemIndex[i] - 1);
		}
		// Result panels play a sound effect (13 for a clear, 12 for a fail), set SoundCheck to 100
		// and stop the background music.
		SoundEFF_Script._I.Play(13);
		SoundCheck = 100;
		SoundBGM_Script._I.Stop();
	}
	
	private void Play_Stage_Fail_Panel_Open()
	{
		if(Play_Stage_Fail_Panel == null){
			Instantiate(Resources.Load("0_Prefab/2_MainPlay_Prefab/Play_Stage_Fail_Panel")).name = "Play_Stage_Fail_Panel";
			Play_Stage_Fail_Panel = GameObject.Find("Play_Stage_Fail_Panel").GetComponent<UIPanel>();
			Play_Stage_Fail_Panel.transform.parent = GameObject.Find("1_UI_Object").transform;
			
			PSF_Gold_Text = GameObject.Find("5_PSF_Gold_Text").GetComponent<SpriteText>();
			PSF_Retry_Button = GameObject.Find("6_PSF_Retry_Button").GetComponent<UIButton>();
			PSF_Retry_Button.SetValueChangedDelegate(MainPlay_Button_Delegate);
			PSF_Exit_Button = GameObject.Find("7_PSF_Exit_Button").GetComponent<UIButton>();
			PSF_Exit_Button.SetValueChangedDelegate(MainPlay_Button_Delegate);
		}
		Play_Stage_Fail_Panel.BringIn();
		PSF_Gold_Text.Text = _G._I.String_Format(StageClearGetGold);
		SoundEFF_Script._I.Play(12);
		SoundCheck = 100;
		SoundBGM_Script._I.Stop();
	}
	
	private void Play_BossOpenEvent_Panel_Open()
	{
		if(Play_BossOpenEvent_Panel == null){
			Instantiate(Resources.Load("0_Prefab/2_MainPlay_Prefab/Play_BossOpenEvent_Panel")).name = "Play_BossOpenEvent_Panel";
			Play_BossOpenEvent_Panel = GameObject.Find("Play_BossOpenEvent_Panel").GetComponent<UIPanel>();
			Play_BossOpenEvent_Panel.transform.parent = GameObject.Find("1_UI_Object").transform;
			
			for(int i=0; i<BossEvent_Set.Length; i++){
				// Sets are found as "1_BossEvent_Set", "2_BossEvent_Set" and so on, one per array
				// slot.
				BossEvent_Set[i] = GameObject.Find((i+1)+"_BossEvent_Set").GetComponent<Transform>();
				
		      // GetComponentsInChildren also returns the set's own transform and all deeper
		      // descendants; any boss image slot with no matching name stays null.
		      foreach (Transform Child in BossEvent_Set[i].gameObject.GetComponentsInChildren<Transform>()){
					if(Child.name.Equals("1_PBE_Boss_Img"))
						PBE_Boss_Img[i,0] = Child.GetComponent<PackedSprite>();
					if(Child.name.Equals("2_PBE_Boss_Img"))
						PBE_Boss_Img[i,1] = Child.GetComponent<PackedSprite>();
					if(Child.name.Equals("3_PBE_Boss_Img"))
						PBE_Boss_Img[i,2] = Child.GetComponent<PackedSprite>();
		      }
			}
		}
		Play_BossOpenEvent_Panel.BringIn();
		
		for(int i=0; i<BossEvent_Set.Length; i++){
			// The shift is relative, so each open moves the sets that are not chosen a further
			// 1000 to the left; only the chosen set is given a fixed position.
			BossEvent_Set[i].transform.localPosition = new Vector3(BossEvent_Set[i].transform.localPosition.x - 1000, BossEvent_Set[i].transform.localPosition.y, BossEvent_Set[i].transform.localPosition.z);
		}
      
      // Integer division maps stages 0–9 to set 0 and 10–19 to set 1; the result must stay below
      // BossEvent_Set.Length.
      int TargetIdx = NowStage / 10;
		BossEvent_Set[TargetIdx].transform.localPosition = new Vector3(0, BossEvent_Set[TargetIdx].transform.localPosition.y, BossEvent_Set[TargetIdx].transform.localPosition.z);
		// Saves each present image's layout position in PBE_EndPos before the offsets below move
		// it away.
		for(int i=0;i<3;i++){
			if(PBE_Boss_Img[TargetIdx,i] != null){
				PBE_EndPos[i,0] = PBE_Boss_Img[TargetIdx,i].transform.localPosition.x;
				PBE_EndPos[i,1] = PBE_Boss_Img[TargetIdx,i].transform.localPosition.y;
			}
		}
		// Slot 0 goes 150 up, slot 1 goes 150 left and down, and slot 2 goes 150 right and down;
		// slots 0 and 1 are used without a null check, so every boss set needs both.
		PBE_Boss_Img[TargetIdx,0].transform.localPosition = new Vector3(PBE_Boss_Img[TargetIdx,0].transform.localPosition.x, PBE_Boss_Img[TargetIdx,0].transform.localPosition.y + 150, PBE_Boss_Img[TargetIdx,0].transform.localPosition.z);
		PBE_Boss_Img[TargetIdx,1].transform.localPosition = new Vector3(PBE_Boss_Img[TargetIdx,1].transform.localPosition.x - 150, PBE_Boss_Img[TargetIdx,1].transform.localPosition.y - 150, PBE_Boss_Img[TargetIdx,1].transform.localPosition.z);
		if(PBE_Boss_Img[TargetIdx,2] != null){
			PBE_Boss_Img[TargetIdx,2].transform.localPosition = new Vector3(PBE_Boss_Img[TargetIdx,2].transform.localPosition.x + 150, PBE_Boss_Img[TargetIdx,2].transform.localPosition.y - 150, PBE_Boss_Img[TargetIdx,2].transform.localPosition.z);
		}
      PBE_BossAniCount_0 = 0; 
	}
	
	private void Play_BossClearEvent_Panel_Open()
	{
		if(Play_BossClearEvent_Panel == null){
			Instantiate(Resources.Load("0_Prefab/2_MainPlay_Prefab/Play_BossClearEvent_Panel")).name = "Play_BossClearEvent_Panel";
			Play_BossClearEvent_Panel = GameObject.Find("Play_BossClearEvent_Panel").GetComponent<UIPanel>();
			Play_BossClearEvent_Panel.transform.parent = GameObject.Find("1_UI_Object").transform;
			
			PBC_Clear_Img = GameObject.Find("0_PBC_Clear_Img").GetComponent<SimpleSprite>();
			// NowStage 15 gives "event_2_clear". The texture is loaded only when the panel is
			// built, so later opens keep that image until Panel_All_Destroy removes the panel.
			Texture tex = (Resources.Load("1_LoadImg/event_" + (1 + (NowStage / 10)) + "_clear") as Texture);
			_G._I.SimpleSpriteSetting(PBC_Clear_Img, tex, 355, 200);
		}
		Play_BossClearEvent_Panel.BringIn();
		// Rotation and scale start at zero, so the image opens collapsed.
		BossClearImgRotation = 0;
		PBC_Clear_Img.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, BossClearImgRotation));
		PBC_Clear_Img.transform.localScale = new Vector3(0, 0, 1);
	}

	private void Play_EndlessWave_Panel_Open()
	{
		// Outside endless mode this returns before building anything, so the panel never exists
		// there.
		if(Endless_Stage_Check == false)
			return;
		if(Play_EndlessWave_Panel == null){
			Instantiate(Resources.Load("0_Prefab/2_MainPlay_Prefab/Play_EndlessWave_Panel")).name = "Play_EndlessWave_Panel";
			Play_EndlessWave_Panel = GameObject.Find("Play_EndlessWave_Panel").GetComponent<UIPanel>();
			Play_EndlessWave_Panel.transform.parent = GameObject.Find("1_UI_Object").transform;
			
			PEW_Wave_Text = GameObject.Find("1_PEW_Wave_Text").GetComponent<SpriteText>();
		}
		Play_EndlessWave_Panel.BringIn();
		// The total count is 0-based and the text 1-based, so a count of 0 shows "1".
		PEW_Wave_Text.Text = "" + (Endless_Wave_TotalCount + 1);
	}
	
	private void Play_EndlessClear_Panel_Open()
	{
		if(Play_EndlessClear_Panel == null){
			Instantiate(Resources.Load("0_Prefab/2_MainPlay_Prefab/Play_EndlessClear_Panel")).name = "Play_EndlessClear_Panel";
			Play_EndlessClear_Panel = GameObject.Find("Play_EndlessClear_Panel").GetComponent<UIPanel>();
			Play_EndlessClear_Panel.transform.parent = GameObject.Find("1_UI_Object").transform;
			
			PEC_WaveClear_Text = GameObject.Find("4_PEC_WaveClear_Text").GetComponent<SpriteText>();
			for(int i=0; i<PEC_WaveTime_Text.Length; i++)
				PEC_WaveTime_Text[i] = GameObject.Find((i+5)+"_PEC_WaveTime_Text").GetComponent<SpriteText>();
			PEC_Gold_Text = GameObject.Find("8_PEC_Gold_Text").GetComponent<SpriteText>();
			PEC_Exp_Text = GameObject.Find("9_PEC_Exp_Text").GetComponent<SpriteText>();
			
			PEC_Retry_Button = GameObject.Find("11_PEC_Retry_Button").GetComponent<UIButton>();
			PEC_Exit_Button = GameObject.Find("12_PEC_Exit_Button").GetComponent<UIButton>();
			
			PEC_Retry_Button.SetValueChangedDelegate(MainPlay_Button_Delegate);
			PEC_Exit_Button.SetValueChangedDelegate(MainPlay_Button_Delegate);
		}
		Play_EndlessClear_Panel.BringIn();
		PEC_WaveClear_Text.Text = "" + (Endless_Wave_TotalCount + 1);
		// Hours use three digits here, so 5 shows "005".
		PEC_WaveTime_Text[0].Text = string.Format("{0:D3}", StageClearTime_H);
		PEC_WaveTime_Text[1].Text = string.Format("{0:D2}", StageClearTime_M);
		PEC_WaveTime_Text[2].Text = string.Format("{0:D2}", (int)StageClearTime_S);
		PEC_Gold_Text.Text = _G._I.String_Format(StageClearGetGold);
		PEC_Exp_Text.Text = _G._I.String_Format(Endless_Wave_EXPSum);
		SoundEFF_Script._I.Play(13);
		SoundCheck = 100;
		SoundBGM_Script._I.Stop();
	}
	
	private void Ending_Panel_Open()
	{
		if(Ending_Panel == null){
			Instantiate(Resources.Load("0_Prefab/2_MainPlay_Prefab/Ending_Panel")).name = "Ending_Panel";
			Ending_Panel = GameObject.Find("Ending_Panel").GetComponent<UIPanel>();
			Ending_Panel.transform.parent = GameObject.Find("1_UI_Object").transform;
			
			EPN_Img = GameObject.Find("0_EPN_Img").GetComponent<SimpleSprite>();
			EPN_Img_Bg_0 = GameObject.Find("98_EPN_Img").GetComponent<SimpleSprite>();
			EPN_Img_Bg_1 = GameObject.Find("99_EPN_Img").GetComponent<SimpleSprite>();
			Texture tex = (Resources.Load("1_LoadImg/Openning/openning_ending_BG") as Texture);
			_G._I.SimpleSpriteSetting(EPN_Img_Bg_0, tex, 300, 183);
			tex = (Resources.Load("1_LoadImg/Openning/op_comm_guide") as Texture);
			_G._I.SimpleSpriteSetting(EPN_Img_Bg_1, tex, 170, 116);
		}
		Ending_Panel.BringIn();
		// The same ending image "1_LoadImg/Ending/0" is loaded on every open.
		Texture etex = (Resources.Load("1_LoadImg/Ending/" + 0) as Texture);
		_G._I.SimpleSpriteSetting(EPN_Img, etex, 169, 116);
	}
	
	/// <summary>
	/// Meant for repeated calls: StateChangeCount 1 runs the teardown and moves to 2, and count 2
	/// waits for UnloadCheck before applying the new state and returning to 0.
	/// </summary>
	private void StateChange_Operation()
	{
		if(StateChangeCount == 1){
			StateChangeCount = 2;
			if(StateChangeKind == 0){ // MainMenu
				Panel_All_Destroy();
				MainMenuScript.MainMenu_Init(true);
			}
			else if(StateChangeKind == 1){ // Retry
				// Retry removes only units, so the fail or endless result panel still exists for
				// the second step to dismiss.
				Unit_Destroy();
				UnloadCheck = Resources.UnloadUnusedAssets();
			}
			else if(StateChangeKind == 2){ // nextStage
				Panel_All_Destroy();
				MainMenuScript.MainMenu_Init(true);
				MainMenuScript.WorldMapOpenSetting();
			}
			else if(StateChangeKind == 3){ // 3:StageMap
				Panel_All_Destroy();
				MainMenuScript.MainMenu_Init(true);
				// Twenty stages share a map, so stage 45 opens map 2.
				MainMenuScript.StageMapOpenSetting(NowStage / 20);
			}
		}
		else if(StateChangeCount == 2 && UnloadCheck.isDone){
			StateChangeCount = 0;
			if(StateChangeKind == 0 || StateChangeKind == 2 || StateChangeKind == 3){
				_G._I.Main_State = _G.State.MainMenu;
				GamePlayStopCheck = false;
			}
			else if(StateChangeKind == 1){ // Retry
				_G._I.Main_State = _G.State.PlayGame;
				
				if(Endless_Stage_Check == false){
					Play_Stage_Fail_Panel.Dismiss();
				}
				else{
					// Endless retry restarts from wave 0, with its HP total taken from row 0 of
					// EndlessStageData and NowStage reset to 0.
					Play_EndlessClear_Panel.Dismiss();
					Endless_State = 0;
					Endless_Stage_Check = true;
					Endless_Wave_Count = 0;
					Endless_Wave_TotalCount = 0;
					Endless_Wave_HPSum = _G._I.EndlessStageData[Endless_Wave_Count, 0];
					Endless_Wave_EXPSum = 0;
					Endless_Wave_BossState = 0;
					NowStage = 0;
				}

				// Runs after the resets so initialisation sees the fresh values.
				MainPlay_Init();
				RetryCheck = false;
			}
		}
	}
	
	/// <summary>
	/// Widget fields such as buttons and texts are not cleared here, but each Open method refetches
	/// them together with its panel once the panel field is null.
	/// </summary>
	public void Panel_All_Destroy()
	{
		PanelDestroy(ref PlayMapImg_Panel);
		PanelDestroy(ref Play_Arale_UI_Panel);
		PanelDestroy(ref Play_Control_UI_Panel);
		PanelDestroy(ref Play_Random_UI_Panel);
		PanelDestroy(ref Pause_Panel);
		PanelDestroy(ref Play_Stage_Clear_Panel);
		PanelDestroy(ref Play_Stage_Fail_Panel);
		PanelDestroy(ref Play_BossOpenEvent_Panel);
		PanelDestroy(ref Play_BossClearEvent_Panel);
		PanelDestroy(ref Play_EndlessWave_Panel);
		PanelDestroy(ref Play_EndlessClear_Panel);
		PanelDestroy(ref Ending_Panel);
		Unit_Destroy();
		// Kinds 0, 2 and 3 get their UnloadCheck from here, and step 2 of StateChange_Operation
		// waits on it.
		UnloadCheck = Resources.UnloadUnusedAssets();
	}
	
	private void Unit_Destroy()
	{
		for (int i=0; i < PlayerUnit.Length; i++) {
			if(PlayerUnit[i] != null){
				// Each unit's shots are destroyed before the unit's own game object.
				PlayerUnit[i].Shot_Destroy();
				Destroy(PlayerUnit[i].gameObject);
				// Slots are nulled as they go, so a second call finds only nulls and does nothing.
				PlayerUnit[i] = null;
			}
		}
		for (int i=0; i < EnemyUnit.Length; i++) {
			if(EnemyUnit[i] != null){
				EnemyUnit[i].Shot_Destroy();
				Destroy(EnemyUnit[i].gameObject);
				EnemyUnit[i] = null;
			}
		}
		for (int i=0; i < Effect_OJ.Length; i++) {
			if(Effect_OJ[i] != null){
				Destroy(Effect_OJ[i].gameObject);
				Effect_OJ[i] = null;
			}
		}
	}
	
	/// <summary>
	/// The panel is passed by ref so that the caller's field itself becomes null.
	/// </summary>
	private void PanelDestroy(ref UIPanel Panel_OJ)
	{
		if (Panel_OJ != null) {
			Destroy(Panel_OJ.gameObject);
			Panel_OJ = null;
		}
  }

	public class BattingPointComparer : System.Collections.IComparer{
		/// <summary>
		/// Returns -1 when a is larger, so sorting gives a descending order: [1, 3, 2] becomes [3,
		/// 2, 1]. Both arguments must be boxed floats, since unboxing any other type throws
		/// InvalidCastException, and every comparison is logged.
		/// </summary>
		int System.Collections.IComparer.Compare(object a, object b){
			float FirstNum = (float)a;
			float SecondNum = (float)b;
			print("FristNum = " + FirstNum + ", SecondNum = " + SecondNum);
			if(FirstNum == SecondNum) return 0;
			else if(FirstNum > SecondNum) return -1;
			else return 1;
		}
	}
}
