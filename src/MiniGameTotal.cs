/*
 * Runs the on-screen overlays around a minigame: the finish banner, the result window with its
 * reward sequence, the pause window, the start window with its rotating tip and item counts, and
 * the buttons on each. AwakeAction must run first, because it stores the full window sizes and the
 * check-button text position that the open, close and resize code later scales from. All
 * animations are advanced by the caller once per frame, and each step method returns true when its
 * phase is done. Timers add Time.deltaTime * 62.5 per call, so one unit is one frame at 62.5 fps
 * and 60 units last 0.96 seconds.
 */
using UnityEngine;
using System;
using MAIN;

using Utility;

public class MiniGameTotal : MonoBehaviour
{

	//------------------------------------------------
	//終了テレビ
	public OTSprite m_FinishTelop;
	// 結果画面
	public OTSprite m_ResultWindow;
	public OTTextSprite m_ResultTitleText;

	public OTSprite m_LeftButton;
	public OTTextSprite m_LeftButtonText;
	public OTSprite m_RightButton;
	public OTTextSprite m_RightButtonText;
	// 白いやつ
	public OTSprite m_MiniGameAlpha;

	// ストップウィンドウ
	public OTSprite m_MiniGameStopWindow;
	public OTTextSprite m_MiniGameStopWindowTitle;
	public OTTextSprite m_MiniGameStopWindowText;
	public OTSprite m_MiniGameStopLeftButton;
	public OTTextSprite m_MiniGameStopLeftButtonText;
	public OTSprite m_MiniGameStopRightButton;
	public OTTextSprite m_MiniGameStopRightButtonText;

	// スタートウィンドウ
	public OTSprite m_StartWindow;
	public OTTextSprite m_StartWindowTitle;
	[SerializeField]
	private OTTextSprite m_StartWindowText;
	[SerializeField]
	private OTSprite m_StartWindowInfomationIcon;
	[SerializeField]
	private OTTextSprite m_StartWindowTextPaiText;
	[SerializeField]
	private OTTextSprite m_StartWindowTextPaiNum;
	[SerializeField]
	private OTTextSprite m_StartWindowTextTimeText;
	[SerializeField]
	private OTTextSprite m_StartWindowTextTimeNum;
	[SerializeField]
	private OTTextSprite m_StartWindowTextPlayValueText;
	[SerializeField]
	private OTTextSprite m_StartWindowTextPlayValueNum;
	public OTSprite m_StartCheckButton;
	public OTTextSprite m_StartCheckButtonText;
	public OTSprite m_StartWindowCloseButton;
	[SerializeField]
	private OTSprite[] m_ChargeItemButton = new OTSprite[4];
	[SerializeField]
	private OTTextSprite[] m_ChargeItemNumText = new OTTextSprite[4];
	[SerializeField]
	private OTSprite m_StartButtonValueIcon;
	[SerializeField]
	private OTTextSprite m_StartButtonValueIconText;


	[SerializeField]
	private OTSprite m_MenuButton;
	[SerializeField]
	private OTTextSprite m_MenuButtonText;

	[SerializeField]
	private OTTextSprite m_CoinGetTitleText;
	[SerializeField]
	private OTTextSprite m_CoinGetTextFrame;

	[SerializeField]
	private OTTextSprite m_ResultWindowText;
	[SerializeField]
	private OTTextSprite m_ResultWindowClearDanText;
	[SerializeField]
	private OTTextSprite m_ResultWindowClearDanNumText;
	[SerializeField]
	private OTTextSprite m_ResultWindowTargetTimeText;
	[SerializeField]
	private OTTextSprite m_ResultWindowTargetTimeNumText;
	[SerializeField]
	private OTTextSprite m_ResultWindowResultTimeText;
	[SerializeField]
	private OTTextSprite m_ResultWindowResultTimeNumText;


	[SerializeField]
	private MoneyFlyer m_MoneyFlyer;

	/// <summary>
	/// Full window sizes captured in AwakeAction; the open and close animations scale the height
	/// from zero up to these.
	/// </summary>
	Vector2 RESULT_WINDOW_SIZE = Vector2.zero;
	Vector2 START_WINDOW_SIZE = Vector2.zero;
	Vector2 STOP_WINDOW_SIZE = Vector2.zero;
	Consts.eMiniGameIDs m_MiniGameId;
	int m_HighScoreBonusBonus;

	/// <summary>
	/// Score record source; SetResultProductionStart reads the special or per-game high score from
	/// it.
	/// </summary>
	MiniGameBase.HighScoreDate m_HighScoreDate;
	int m_MostHighScore;

	int m_ResultActionCount;

	//-----------------------------------------------------
	// Resultの処理に必要なカラム
	bool m_isSpecialScore = false;

	//-----------------------------------------------------
	// 共用
	int m_Count = 0;

	/// <summary>
	/// Original position of the check button's text, restored when the play is not free.
	/// </summary>
	Vector2 m_StartButtonCheckButtonBasePos;

	//------------------------------------------------
	float m_FinishTelopProductActionCount = 0;


	//------------------------------------------------
	// Resultの処理に必要なカラム
	const int RANDOM_RANGE = 999;
	PaperFrake m_PaperFrakeEff;
	/// <summary>
	/// Step of the result state machine run by ResultProduction and ActionTelopOnly; 0 means
	/// finished, 10 starts the result sequence and 500 the banner-only sequence.
	/// </summary>
	int m_resultSeq = 0;

	/// <summary>
	/// Frame-unit timer shared by every result step; each step resets or presets it before handing
	/// over.
	/// </summary>
	float m_resultProductionCount = 0.0f;
	int m_MemScore = 0;
	int m_MemBonusScore = 0;
	int m_MemTotalScore = 0;
	int m_productHighScore = 0;

	int m_StageLevel = 0;
	int m_ClearTime = 0;
	int m_nConcentrationPoint = 0;//集中点
	int m_nMemoryPoint = 0;//記憶点
	int m_nBrainAge = 0;//脳年齢
	int m_nAtoSecond = 0;//あと何秒


	bool m_isStageClear = false;
	int m_GetCoinNum = 0;
	CoinSamons m_CoinSamonManager;

	float m_StopWindowActionCount = 0;
	float m_StartWindowActionCount = 0;

	/// <summary>
	/// Must be called before any other method: stores base sizes and the button text position,
	/// forces the windows to settle their layout, hides every overlay and writes the fixed labels.
	/// </summary>
	public void AwakeAction(Consts.eMiniGameIDs MiniGameIds,int HighScoreBonusBonus,MiniGameBase.HighScoreDate HighScoreDate,int MostHighScore ){
		m_StartButtonCheckButtonBasePos = m_StartCheckButtonText.position;
		m_MiniGameId = MiniGameIds;
		m_HighScoreBonusBonus = HighScoreBonusBonus;
		m_HighScoreDate = HighScoreDate;
		m_MostHighScore = MostHighScore;
		//保存しましょう
		RESULT_WINDOW_SIZE = m_ResultWindow.worldSize;
		START_WINDOW_SIZE = m_StartWindow.worldSize;
		STOP_WINDOW_SIZE = m_MiniGameStopWindow.worldSize;
		//強制的に位置を固定する
		m_MiniGameStopWindow.ForceUpdate();
		m_ResultWindow.ForceUpdate();

		//見えなくしておきましょう
		m_FinishTelop.visible = false;
		m_MiniGameStopWindow.visible = false;
		m_MiniGameAlpha.alpha = 0.0f;
		m_MiniGameAlpha.visible = false;
		m_StartWindow.visible = false;
		m_FinishTelop.visible = false;
		m_ResultWindow.visible = false;
		// text系をいじっても大丈夫にする
		m_StartWindowTextPaiText.text = "牌数";
		m_StartWindowTextTimeText.text = "クリア時間";
		m_StartWindowTextPlayValueText.text =  "プレイ料金";

		m_ResultTitleText.text = "おめでとう";
		m_RightButtonText.text = "リトライ";

		m_MiniGameStopWindowTitle.text =  "PAUSE";
		m_MiniGameStopLeftButtonText.text =  "はい";
		m_MiniGameStopRightButtonText.text =  "いいえ";
		m_MiniGameStopWindowText.text =  "ゲームを途中でやめますか？";

		m_LeftButtonText.text = "次へ";
		m_MenuButtonText.text = "マップ";

		m_ResultWindowClearDanText.text = "クリア段級";
		m_ResultWindowTargetTimeText.text = "制限時間";
		m_ResultWindowResultTimeText.text = "クリア時間";

		m_ResultActionCount = 0;
	}
	// ウィンドウのαアルファ地を変更する
	// MiniGameAlpha
	public void SetWindowAlphaVisible(bool isVis){
		if(! isVis){
			m_MiniGameAlpha.alpha = 0.0f;
			m_MiniGameAlpha.visible = false;
		}else{

			m_MiniGameAlpha.alpha = 1.0f;
			m_MiniGameAlpha.visible = true;
		}
	}
	// 終了を知らせるんだよ
	public void SetFinishTelop(MiniGameBase.eFinishState state){
		m_FinishTelop.visible = true;
		m_FinishTelop.rotation = 135.0f;
		switch(state){
		case MiniGameBase.eFinishState.eFinish:
			m_FinishTelop.frameIndex = 0;
			break;
		case MiniGameBase.eFinishState.eGreat:
			m_FinishTelop.frameIndex = 0;
			break;
		case MiniGameBase.eFinishState.eTIME_OUT:
			m_FinishTelop.frameIndex = 2;
			break;
		case MiniGameBase.eFinishState.eGAMEOVER:
			m_FinishTelop.frameIndex  = 2;
			break;
		}

		float width = m_FinishTelop.worldSize.x;
		m_FinishTelop.worldPosition = new Vector2(-1.0f * (width / 2.0f),0.0f);
	}
	/// <summary>
	/// Swings the banner from 135 to 0 degrees over 15 units (0.24 s); at 7.5 units the rotation is
	/// 67.5. On completion the counter is reset so the next banner starts fresh.
	/// </summary>
	public bool FinishTelopAction(){
		m_FinishTelopProductActionCount += Time.deltaTime * 62.5f;
		m_FinishTelop.rotation = 135.0f - 135.0f * (m_FinishTelopProductActionCount / (15));
		if(m_FinishTelopProductActionCount >= 15){
			m_FinishTelop.rotation = 0.0f;
			m_FinishTelopProductActionCount = 0.0f;
			return true;
		}
		return false;
	}
		// 左のボタンがだよ
	public bool  TouchLeftButton(){
		Vector2 vec = OT.view.mouseWorldPosition;
		if(JudgementUtility.JudgementPointToSprite(vec,m_LeftButton)){
			if(Input.GetMouseButton(0))
				m_LeftButton.frameIndex = 32;
			if(Input.GetMouseButtonUp(0)){
				m_LeftButton.frameIndex = 31;
				return true;
			}
		}else{
			m_LeftButton.frameIndex = 31;
		}
		return false;
	}
	//右ボタン
	public bool  TouchRightButton(){
		Vector2 vec = OT.view.mouseWorldPosition;
		if(JudgementUtility.JudgementPointToSprite(vec,m_RightButton)){
			if(Input.GetMouseButton(0))
				m_RightButton.frameIndex = 32;
			if(Input.GetMouseButtonUp(0)){
				m_RightButton.frameIndex = 31;
				return true;
			}
		}else{
			m_RightButton.frameIndex = 31;
		}
		return false;
	}
	// マップボタン
	public bool TouchMenuButton(){
		if(! m_MenuButton.visible)
			return false;
		Vector2 vec = OT.view.mouseWorldPosition;
		if(JudgementUtility.JudgementPointToSprite(vec,m_MenuButton)){
			if(Input.GetMouseButton(0))
				m_MenuButton.frameIndex = 30;
			if(Input.GetMouseButtonUp(0)){
				Singleton<AudioManager>.instance.playSe2("TOUCH_YES");
				m_MenuButton.frameIndex = 29;
				return true;
			}
		}else{
			m_MenuButton.frameIndex = 29;
		}
		return false;
	}


	// ストップウィンドウ
	public bool TouchStopWindowLeftButton()
	{
		Vector2 vec = OT.view.mouseWorldPosition;
		if(JudgementUtility.JudgementPointToSprite(vec,m_MiniGameStopLeftButton)){
			if(Input.GetMouseButton(0))
				m_MiniGameStopLeftButton.frameIndex = 32;
			if(Input.GetMouseButtonUp(0)){
				Singleton<AudioManager>.instance.playSe2("TOUCH_YES");
				m_MiniGameStopLeftButton.frameIndex = 31;
				return true;
			}
		}else{
			m_MiniGameStopLeftButton.frameIndex = 31;
		}
		return false;
	}
	/// <summary>
	/// Mirrors the left stop button but plays the cancel sound.
	/// </summary>
	public bool TouchStopWindowRightButton()
	{
		Vector2 vec = OT.view.mouseWorldPosition;
		if(JudgementUtility.JudgementPointToSprite(vec,m_MiniGameStopRightButton)){
			if(Input.GetMouseButton(0))
				m_MiniGameStopRightButton.frameIndex = 32;
			if(Input.GetMouseButtonUp(0)){
				Singleton<AudioManager>.instance.playSe2("TOUCH_NO");
				m_MiniGameStopRightButton.frameIndex = 31;
				return true;
			}
		}else{
			m_MiniGameStopRightButton.frameIndex = 31;
		}
		return false;
	}


	// スタートウィンドウ
	public bool TouchStartWindowCheckButton(bool isFreeHeart)
	{
		if(isFreeHeart){
			m_StartButtonValueIcon.visible = false;
			m_StartButtonValueIconText.visible = false;

			m_StartCheckButtonText.position = new Vector2(0,m_StartCheckButtonText.position.y);
		}else{
			m_StartButtonValueIcon.visible = true;
			m_StartButtonValueIconText.visible = true;
			m_StartCheckButtonText.position = m_StartButtonCheckButtonBasePos;
		}

		Vector2 vec = OT.view.mouseWorldPosition;
		if(JudgementUtility.JudgementPointToSprite(vec,m_StartCheckButton)){
			if(Input.GetMouseButton(0))
				m_StartCheckButton.frameIndex = 30;
			if(Input.GetMouseButtonUp(0)){
				m_StartCheckButton.frameIndex = 29;
				return true;
			}
		}else{
			m_StartCheckButton.frameIndex = 29;
		}
		return false;
	}
	/// <summary>
	/// Shows the press by tint colour rather than by frame, and plays the cancel sound on release.
	/// </summary>
	public bool TouchStartWindowCloseButton()
	{
		Vector2 vec = OT.view.mouseWorldPosition;
		if(JudgementUtility.JudgementPointToSprite(vec,m_StartWindowCloseButton)){
			if(Input.GetMouseButton(0))
				m_StartWindowCloseButton.tintColor = Consts.TOUCH_COLOR;
			if(Input.GetMouseButtonUp(0)){
				Singleton<AudioManager>.instance.playSe2("TOUCH_NO");
				m_StartWindowCloseButton.tintColor = Consts.DEFAULT_COLOR;
				return true;
			}
		}else{
			m_StartWindowCloseButton.tintColor = Consts.DEFAULT_COLOR;
		}
		return false;
	}

	// リザルト
	public void FrakeStop(){
		if(m_PaperFrakeEff != null){
			GameObject.DestroyObject(m_PaperFrakeEff.gameObject);
			m_PaperFrakeEff = null;
		}
	}
	/// <summary>
	/// Prepares the result window at zero height so step 15 can grow it, sets the button labels by
	/// outcome, stores the scores, raises the kept best total when beaten, then starts the banner
	/// and sets step 10 for ResultProduction.
	/// </summary>
	public void SetResultProductionStart(int Score,int BonusScore,int time,int cleartime,MiniGameBase.eFinishState state,bool isSpecialScore){
		m_ResultWindow.worldSize = new Vector2(RESULT_WINDOW_SIZE.x,0.0f);
		m_ResultWindow.visible = true;
		m_LeftButton.visible = true;
		m_RightButton.visible = true;
		// Only eGreat offers the next stage and the map button; every other outcome offers retry
		// and title.
		if(state == MiniGameBase.eFinishState.eGreat){
			m_LeftButtonText.text = "次へ";
			m_RightButtonText.text = "リトライ";
			m_MenuButton.visible = true;

		}else{

			m_MenuButton.visible = false;
			m_LeftButtonText.text = "リトライ";
			m_RightButtonText.text = "タイトル";
		}

		//特箱Score
		m_isSpecialScore = isSpecialScore;
		// -----------------------------------------------------

		//合計
		int TotalScore = Score + BonusScore;

		// ノーマルスコアを取得してくる

		int nEasyScore = 0;
		if(m_isSpecialScore){
			nEasyScore = m_HighScoreDate.GetSpecialScore();
		}else{
			nEasyScore = m_HighScoreDate.GetHighScore(m_MiniGameId);
		}


		m_MemScore = Score;
		m_MemBonusScore = BonusScore;
		m_MemTotalScore = TotalScore;

		m_resultProductionCount = 0.0f;
		m_resultSeq = 10;

		// Counts how many results have been shown on this object since AwakeAction zeroed it.
		m_ResultActionCount++;

		// 現在のスコアがこっちの最高点を超えているなら
		if(TotalScore > m_MostHighScore){
			//得点の更新ができる
			// 同時に、最高得点も更新しておこう
			m_MostHighScore = TotalScore;
		}


		SetFinishTelop(state);
	}
	/// <summary>
	/// Alternative to SetResultProductionStart that plays only the banner; drive it with
	/// ActionTelopOnly.
	/// </summary>
	public void SetTelopOnlyActionSet(MiniGameBase.eFinishState fstate){
		m_resultSeq = 500;
		SetFinishTelop(fstate);
	}
	/// <summary>
	/// Step 500 swings the banner in, 505 holds it 45 units (0.72 s) and hides it, 510 reports
	/// completion on every later call.
	/// </summary>
	public bool ActionTelopOnly(){
		switch(m_resultSeq){
		case 500:
			if(FinishTelopAction()){
				m_resultProductionCount = 0.0f;
				m_resultSeq = 505;
			}
			break;
		case 505:
			m_resultProductionCount += Time.deltaTime * 62.5f;
			if(m_resultProductionCount >= 45.0f){
				m_FinishTelop.visible = false;
				m_resultSeq = 510;
			}
			break;
		case 510:
			return true;
		}
		return false;
	}


	/// <summary>
	/// Level is zero-based: Level 0 shows as 1 and also indexes the limit-time and cash tables, so
	/// it must be a valid index there. The reward shown is getcoinnum times that level's cash
	/// value; with getcoinnum 0 the coin texts are left as they were.
	/// </summary>
	public void SetResultTextNumbers(int Level,int time,int nConcent,int Memory,int BrainAge,bool isStageClear,int atoSecond,int spaceTime,int getcoinnum)
	{
		//-----------------ここから

		m_StageLevel = Level;//段級Lv
		m_ClearTime = time;//何秒でクリアしたか
		m_nConcentrationPoint = nConcent;//集中点
		m_nMemoryPoint = Memory;//記憶点
		m_nBrainAge = BrainAge;//脳年齢

		m_isStageClear = isStageClear;
		if(isStageClear){
			m_ResultTitleText.text = "おめでとう";
		}else{
			m_ResultTitleText.text = "やったね";
		}
		m_nAtoSecond = atoSecond;

		//--------------------
		m_ResultWindowText.text = "段級[NUM]をクリア".Replace("[NUM]",(Level + 1).ToString());
		  
		m_ResultWindowClearDanNumText.text = "[NUM]段".Replace("[NUM]",(Level + 1).ToString());
		
		m_ResultWindowTargetTimeNumText.text = "[NUM]秒".Replace("[NUM]",(COMMON.CommonPetData.getInstance().m_LimitTime.m_LimitTime[Level]).ToString());
		
		m_ResultWindowResultTimeNumText.text = "[NUM]秒".Replace("[NUM]",time.ToString());
		m_GetCoinNum = getcoinnum;
		if(getcoinnum > 0){
			m_CoinGetTitleText.text = "賞金:";
			
			m_CoinGetTextFrame.text = "[NUM]".Replace("[NUM]",StringsUtility.ChangeCurrency(getcoinnum * COMMON.CommonPetData.getInstance().m_LimitTime.m_ClearSecondCash[Level]));
		}
	}
	/// <summary>
	/// Per-frame driver of the result sequence; returns true only once the step is 0. Steps 10 to
	/// 35 run in order, each handing over by setting m_resultSeq.
	/// </summary>
	public bool ResultProduction(){
		switch(m_resultSeq){
		case 0:
			return true;
		//------------------------------------------------------------
		// リザルトアクション開始
		case 10: {
			// 終了テロップを表示し終わったら
			if(FinishTelopAction()){
				Singleton<AudioManager>.instance.playSe2("SE_success");
				MAIN.MainManager.GetInstance().i_BGMChange(ConvenienceVliable.GetInstance().GetResultBgmName(),2);

				MAIN.MainManager.GetInstance().m_PlayerUI.SetVisible(true,false);
				m_resultSeq = 12;
			}
			break;
			//---------------------
		}

		// ---------------------------------------------
		case 12:{
			//45フレームまつよ
			m_resultProductionCount += Time.deltaTime * 62.5f;
			if(m_resultProductionCount >= 45.0f){
				AdsManager.GetInstance().AdsUnderBannerVisible(true);
				m_MiniGameAlpha.alpha = 0.0f;
				m_MiniGameAlpha.visible = true;
				m_resultProductionCount = 0.0f;
				m_FinishTelop.visible = false;
				m_resultSeq = 15;
			}
			break;
		//---------------------
		}


		// リザルトウィンドウを presize にする
		case 15:{

			// Grows the window and overlay together over 5 units; at 2.5 units per is 0.5, so half
			// height and half alpha. The final assignment snaps exactly to full size.
			m_resultProductionCount += Time.deltaTime * 62.5f;
			float per = (m_resultProductionCount / 5.0f);
			// リサイズ
			m_ResultWindow.worldSize = new Vector2(RESULT_WINDOW_SIZE.x,RESULT_WINDOW_SIZE.y * per);
			m_MiniGameAlpha.alpha = per;
			if(m_resultProductionCount >= 5.0f){
				m_MiniGameAlpha.alpha = 1.0f;
				m_ResultWindow.worldSize = new Vector2(RESULT_WINDOW_SIZE.x,RESULT_WINDOW_SIZE.y );
				m_resultSeq = 20;
				// Presetting 60 makes step 20 pass on its next call without waiting.
				m_resultProductionCount = 60; // 次の人は強制的にやってもらうよ
			}
		break;
		//---------------------
		}



		//------------------------------------------
		case 20:
			// A release jumps the timer to its end, so taps skip the waits in steps 20 to 29.
			if(Input.GetMouseButtonUp(0)){
				m_resultProductionCount = 60;
			}
			m_resultProductionCount += Time.deltaTime * 62.5f;
		if(m_resultProductionCount >= 60.0f){
			// Left at 60 so step 23 also completes at once and resets the timer; only step 26 then
			// waits a full 60 units unless tapped.
			m_resultProductionCount = 60;
			m_resultSeq = 23;
			}
			break;
		//---------------------

		case 23:
			if(Input.GetMouseButtonUp(0)){
				m_resultProductionCount = 60;
			}
			m_resultProductionCount += Time.deltaTime * 62.5f;
			if(m_resultProductionCount >= 60.0f){
				m_resultProductionCount = 0.0f;
				m_resultSeq = 26;
			}
			break;
		//---------------------

		case 26:
			if(Input.GetMouseButtonUp(0)){
				m_resultProductionCount = 60;
			}
			m_resultProductionCount += Time.deltaTime * 62.5f;
			if(m_resultProductionCount >= 60.0f){
				m_resultProductionCount = 60;
				m_resultSeq = 29;
			}
			break;
		//---------------------

		case 29:
			if(Input.GetMouseButtonUp(0)){
				m_resultProductionCount = 60;
			}
			m_resultProductionCount += Time.deltaTime * 62.5f;
			if(m_resultProductionCount >= 60.0f){
				m_resultProductionCount = 0.0f;
				m_resultSeq = 30;
			}
			break;
		//---------------------

		case 30:{
			// Starts the money animation between two fixed points near the top of the screen, with
			// the big-bonus sound.
			m_MoneyFlyer.SetFlyObject(new Vector2(-125.0f,338.0f),new Vector2(0.0f,338.0f));
			Singleton<AudioManager>.instance.playSe2("SE_BIGBONUS");
			m_resultSeq = 31;
			break;
		}
		//---------------------
		case 31:{
				// The flyer must be updated each frame here; a tap ends it early. The player UI
				// lock is released, the flyer cleared, and any old confetti replaced by a new one
				// parented to this object so it moves with the overlay.
				m_MoneyFlyer.ExecUpdate();
				if(Input.GetMouseButtonUp(0) || m_MoneyFlyer.isEndAction()){
				MAIN.MainManager.GetInstance().m_PlayerUI.SetForceLockFlag(false);
				m_MoneyFlyer.ClearObject();
					m_resultSeq = 35;
					if(m_PaperFrakeEff != null){
						GameObject.DestroyObject(m_PaperFrakeEff.gameObject);
					}

					m_PaperFrakeEff = Singleton<MainResourceManager>.instance.CreateComponent<PaperFrake>("Component/PaperFrake");
					m_PaperFrakeEff.gameObject.transform.parent = this.gameObject.transform;
				}
			break;
		}
		//---------------------
		case 35:
			// Restores the button tints and sets step 0, so the next call returns true.
			m_LeftButton.tintColor = Consts.DEFAULT_COLOR;
			m_RightButton.tintColor = Consts.DEFAULT_COLOR;
			m_resultSeq = 0;
			//前回池を開けるから、コインうんぬんはここでやらない
			break;
		//---------------------

		// コイン投げ
		case 40:{
			// Spawns the coin effect with the count from SetResultTextNumbers, then step 41 waits
			// for it to end and destroys it.
			m_CoinSamonManager = Singleton<MainResourceManager>.instance.CreateComponent<CoinSamons>("Component/CoinSamons");
			m_CoinSamonManager.SetInitialize(m_GetCoinNum,new Vector2(0,0));
			m_resultSeq = 41;}
			break;
		//---------------------
		// アクション終了待ち
		case 41:
			if(m_CoinSamonManager.isEndAction()){
				GameObject.DestroyObject(m_CoinSamonManager.gameObject);
				m_LeftButton.tintColor = Consts.DEFAULT_COLOR;
				m_RightButton.tintColor = Consts.DEFAULT_COLOR;
				m_resultSeq = 0;

			}
			break;
		//-------------------
		}

		return false;
	}

	public bool isAdsCheck(){
		return false;
	}

	public void SetAdsAttack(){

		// Sets step 1, which ResultProduction's switch has no case for, so it returns false while
		// the step stays 1.
		m_resultSeq = 1;
	}

	// 広告表示中に、アクションを行う

	public bool AdsProduction(){

		return true;
	}


	/* *
	 * StartWindow関係
	 * */
	public void SetStartWindowText(string title,int PaiNum,int TimeNum,int SyodanNum,string buttonText,int SP_NUM,int SP_COUNT,int playvalue){
		//Text

		m_StartWindowTitle.text = title;
		// Fills the start window; a play value of 0 shows free, otherwise the absolute amount is
		// formatted as currency. The tip and item counts are refreshed on each call.
		m_StartWindowTextPaiNum.text = "[NUM]個".Replace("[NUM]",PaiNum.ToString());
		m_StartWindowTextTimeNum.text = "[NUM]秒".Replace("[NUM]",TimeNum.ToString());

		if(playvalue == 0){
			m_StartWindowTextPlayValueNum.text = "無料";
		}else{
			m_StartWindowTextPlayValueNum.text = StringsUtility.ChangeCurrency(Mathf.Abs(playvalue));
		}
		i_StartWindowInfomationTextSet(SP_NUM,SP_COUNT);

		UpdateStartWindowItemNumberText();
		m_StartCheckButtonText.text = buttonText;

	}

	// 案内を設定する
	private void i_StartWindowInfomationTextSet(int SPNum,int SPCount){
		// Picks one of six tips from a counter kept in Global, so the tip rotates across openings.
		// Tips 0 and 3 describe the special pair rule and are skipped when SPNum is 0; for example
		// counter 0 with SPNum 0 shows tip 1 and the counter ends at 2.
		int shuffleNum = Global.GetInstance().m_StartWindowInformationNumber;
		//１回目はシャッフルの案内
		if(shuffleNum == 0 ||shuffleNum == 3 ){
			if(SPNum == 0){
				shuffleNum++;
				Global.GetInstance().m_StartWindowInformationNumber++;
			}
		}
		// A new non-zero SPNum different from the last saved one forces the special tip back to 0,
		// except when the counter sits on 3, which already shows it.
		if(Global.GetInstance().m_TempralySPNumSaver != SPNum && SPNum > 0&& shuffleNum != 3){
			shuffleNum = 0;
			Global.GetInstance().m_StartWindowInformationNumber =0;
		}
		switch(shuffleNum){
		case 0:
		case 3:
			m_StartWindowText.text = "同じ種類の牌を[NUM]組\n消すと、タコ娘が[NUM2]組\n消してくれるよ".Replace("[NUM]",SPNum.ToString()).Replace("[NUM2]",SPCount.ToString());
			m_StartWindowInfomationIcon.frameIndex = 53;
			break;
		case 1:
			m_StartWindowText.text = "マスクアイテムを使うと\nタッチできない牌が暗くなるよ";
			m_StartWindowInfomationIcon.frameIndex = 0;
			break;
		case 2:
			m_StartWindowText.text = "ヒントアイテムを使うと\n同じ牌の組が点滅して\n教えてくれるよ";
			m_StartWindowInfomationIcon.frameIndex = 1;
			break;
		case 4:
			m_StartWindowText.text = "爆弾アイテムを使うと\n5組の牌を消してくれるよ";
			m_StartWindowInfomationIcon.frameIndex = 3;
			break;
		case 5:
			m_StartWindowText.text = "シャッフルアイテムを使うと\n好きな時にシャッフルができるよ";
			m_StartWindowInfomationIcon.frameIndex = 2;
			break;

		}
		// Advance and wrap to 0..5 for the next opening, and save SPNum so a change can be
		// detected next time.
		Global.GetInstance().m_StartWindowInformationNumber ++;
		Global.GetInstance().m_StartWindowInformationNumber %= 6;
		Global.GetInstance().m_TempralySPNumSaver = SPNum;
	}

	/// <summary>
	/// Shows each of the four charge item counts, with + for zero or less.
	/// </summary>
	public void UpdateStartWindowItemNumberText(){
		for(int n = 0;n < 4; n ++){
			int num = Global.GetInstance().GetChargeItemNum((Consts.eCHARGE_ITEMs)n);
			if(num <= 0){
				m_ChargeItemNumText[n].text = "+";
			}else{
				m_ChargeItemNumText[n].text = num.ToString();
			}
		}
	}



	//--------------------------------------
	// 　共用
	public void SetResultWindowVisible(bool isVis){
		// Shows or hides the result window, stop window and overlay together.
		if(! isVis){
			m_ResultWindow.visible = false;
			m_MiniGameStopWindow.visible = false;
			m_MiniGameAlpha.alpha = 0.0f;
			m_MiniGameAlpha.visible = false;
		}else{
			m_ResultWindow.visible = true;
			m_MiniGameStopWindow.visible = true;
			m_MiniGameAlpha.alpha = 1.0f;
			m_MiniGameAlpha.visible = true;
		}
	}
	// ストップウィンドウ
	public void SetStopWindowFirstAction(){
		// Must precede StopWindowOpen: it collapses the window to zero height, clears the overlay
		// and resets the timer.
		m_MiniGameStopWindow.visible = true;
		m_MiniGameStopWindow.worldSize = new Vector2(STOP_WINDOW_SIZE.x,0.0f);
		m_MiniGameAlpha.visible = true;
		m_MiniGameAlpha.alpha = 0.0f;
		m_StopWindowActionCount = 0;
	}
	/// <summary>
	/// Opens over 10 units (0.16 s), scaling height and overlay alpha together, then snaps to full
	/// size. Resetting the counter lets StopWindowClose start from zero.
	/// </summary>
	public  bool StopWindowOpen(){
		m_StopWindowActionCount += Time.deltaTime * 62.5f;
		float per = m_StopWindowActionCount / 10.0f;
		m_MiniGameAlpha.alpha = 1.0f * per;
		m_MiniGameStopWindow.worldSize = new Vector2(STOP_WINDOW_SIZE.x,STOP_WINDOW_SIZE.y * per);;
		if(m_StopWindowActionCount >= 10.0f){
			m_MiniGameStopWindow.worldSize = STOP_WINDOW_SIZE;
			m_StopWindowActionCount = 0.0f;
			return true;
		}
		return false;

	}
	public  bool StopWindowClose(){
		m_StopWindowActionCount += Time.deltaTime * 62.5f;
		// Runs the open animation backwards; at 5 units per is 0.5. At the end it hides the window
		// and overlay and leaves the window at zero height.
		float per = 1.0f - m_StopWindowActionCount / 10.0f;
		m_MiniGameAlpha.alpha = 1.0f * per;
		m_MiniGameStopWindow.worldSize = new Vector2(STOP_WINDOW_SIZE.x,STOP_WINDOW_SIZE.y * per);;
		if(m_StopWindowActionCount >= 10.0f){
			m_MiniGameStopWindow.visible = false;
			m_MiniGameStopWindow.worldSize = new Vector2(STOP_WINDOW_SIZE.x,0.0f);
			m_MiniGameAlpha.alpha = 0.0f;
			m_MiniGameAlpha.visible = false;
			m_StopWindowActionCount = 0.0f;
			return true;
		}
		return false;

	}

	/// <summary>
	/// Start-window counterpart of SetStopWindowFirstAction, with its own timer.
	/// </summary>
	public void SetStartWindowFirstAction(){
		m_StartWindow.visible = true;
		m_StartWindow.worldSize = new Vector2(START_WINDOW_SIZE.x,0.0f);
		m_MiniGameAlpha.visible = true;
		m_MiniGameAlpha.alpha = 0.0f;

		m_StartWindowActionCount = 0;
	}
	/// <summary>
	/// Same 10-unit open as the stop window, using the start window's stored size.
	/// </summary>
	public  bool StartWindowOpen(){
		m_StartWindowActionCount += Time.deltaTime * 62.5f;
		float per = m_StartWindowActionCount / 10.0f;
		m_MiniGameAlpha.alpha = 1.0f * per;
		m_StartWindow.worldSize = new Vector2(START_WINDOW_SIZE.x,START_WINDOW_SIZE.y * per);;
		if(m_StartWindowActionCount >= 10.0f){
			m_StartWindow.worldSize = START_WINDOW_SIZE;
			m_StartWindowActionCount = 0.0f;
			return true;
		}
		return false;

	}
	/// <summary>
	/// Reverses StartWindowOpen and hides the window and overlay when done.
	/// </summary>
	public  bool StartWindowClose(){
		m_StartWindowActionCount += Time.deltaTime * 62.5f;
		float per = 1.0f - m_StartWindowActionCount / 10.0f;
		m_MiniGameAlpha.alpha = 1.0f * per;
		m_StartWindow.worldSize = new Vector2(START_WINDOW_SIZE.x,START_WINDOW_SIZE.y * per);;
		if(m_StartWindowActionCount >= 10.0f){
			m_StartWindow.visible = false;
			m_StartWindow.worldSize = new Vector2(START_WINDOW_SIZE.x,0.0f);
			m_MiniGameAlpha.alpha = 0.0f;
			m_MiniGameAlpha.visible = false;
			m_StartWindowActionCount = 0.0f;
			return true;
		}
		return false;

	}

	/// <summary>
	/// Returns the index of the item button released this frame, or -1. The loop stops at the first
	/// release, so buttons after it keep their tint until the next call.
	/// </summary>
	public int  TouchChargeItemButton(){
		Vector2 vec = OT.view.mouseWorldPosition;
		for(int n = 0;n < m_ChargeItemButton.Length;n++){
			//押した時はBtn
			if(JudgementUtility.JudgementPointToSprite(vec,m_ChargeItemButton[n])){
				if(Input.GetMouseButton(0)){
					m_ChargeItemButton[n].tintColor = Consts.TOUCH_COLOR;
					m_ChargeItemNumText[n].tintColor = Consts.TOUCH_COLOR;
				}
				if(Input.GetMouseButtonUp(0)){
					m_ChargeItemButton[n].tintColor = Consts.DEFAULT_COLOR;
					m_ChargeItemNumText[n].tintColor = Consts.DEFAULT_COLOR;
					return n;
				}
			}else{
				m_ChargeItemButton[n].tintColor = Consts.DEFAULT_COLOR;
				m_ChargeItemNumText[n].tintColor = Consts.DEFAULT_COLOR;
			}
		}
		return -1;
	}
}
