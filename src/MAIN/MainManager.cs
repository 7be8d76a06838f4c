/*
 * Runs the whole app as two layers of per-frame state machines driven from one singleton
 * MonoBehaviour. The outer layer is an IState array indexed by eGameState, holding the title/map
 * state and the mahjong play state. Each state keeps its own integer m_Sequence and advances it
 * one switch case per Exec call. On top of that sits an overlay mode, eMODE_STATE. While it is
 * eMAINGAME_MODE, Update runs the current state's Exec; any other mode freezes that state and
 * polls a popup window until it closes. The states reach shared objects through the static
 * m_Instance and the public i_ methods, which create a window and switch the mode so it takes
 * effect on the next frame.
 */
using UnityEngine;
using System;
using sytara;

namespace MAIN
{
    /// <summary>
    /// Awake stores itself in the static m_Instance, and the nested states read everything through
    /// that field. Awake must therefore run before any state's Exec, and a second instance would
    /// replace the first.
    /// </summary>
    public class MainManager : MonoBehaviour
    {

        /// <summary>
        /// Awake gives each of these cameras a viewport rect. The fill camera follows the real
        /// screen aspect, the main and front cameras follow a fixed 480x800 layout, and the wall
        /// camera mixes the two.
        /// </summary>
        [SerializeField]
        private Camera m_MainCamera;

        [SerializeField]
        private Camera m_FillCamera;

        [SerializeField]
        private Camera m_WallCamera;

        [SerializeField]
        private Camera m_FrontCamera;

        /// <summary>
        /// The title state polls isEndUpdateLimitGet on this object and compares its m_Limit time
        /// with the local clock to decide whether the app may keep running.
        /// </summary>
        [SerializeField]
        private MyMobileBackEnd m_MMBE;

        /// <summary>
        /// Created in Start, not Awake, so it is still null while Awake enters the title state. The
        /// first use comes from Exec on the first Update.
        /// </summary>
        internal PlayerUI m_PlayerUI;

        /// <summary>
        /// Filled by isLimitOverCheck with the local time and the limit time when the limit has
        /// passed.
        /// </summary>
        private string m_DebugerText = string.Empty;

        //----------------------------------------------------
        //  Singleton化するためのコード
        //----------------------------------------------------
        static MainManager m_Instance;
        /// <summary>
        /// Returns whichever instance ran Awake last, or null before any Awake.
        /// </summary>
        public static MainManager GetInstance() { return m_Instance; }

        //----------------------------------------------------

        /*ステートのname を管理するenum*/
        public enum eGameState
        {
            /// <summary>
            /// These values double as indices into State, so their order must match the array that
            /// Awake builds.
            /// </summary>
            eTitle,
            eMainGame,
            eMax,
        }

        //ゲームのステート管理用配列。利用前にはState[i]を指定。
        private IState[] State;

		/*GAMEの状態管理用のEnum*/
		public enum eMODE_STATE
		{
			/// <summary>
			/// Every value except this first one stops the game state's Exec. Update polls the
			/// matching window instead, and the state resumes at the same m_Sequence once the mode
			/// returns to eMAINGAME_MODE.
			/// </summary>
			eMAINGAME_MODE,		//メイン。ゲーム中は常にコレ
			eCHARGE_ACTION,		//チャージ画面への移行中の特殊状態遷移
            eCOIN_CHARGE_ACTION,
            eLOST_HEART_MODE,   //ハート切れ移行の特殊処理
            ePASSBOOK_MODE,     //通帳画面へ
            eCOMMON_WINDOW_MODE,//汎用一行ウインドウ
            eOPTION_MODE,       //オプション画面へ
            eADS_MODE,          //広告表示
            eCUTIN_SCREEEN_SAVER,//スクリーンセーバー
		}

        //メインマネージャー状態用
        private eGameState m_GameState;

        /// <summary>
        /// StateTitle reads this value on entry. When the last state was eMainGame, the title state
        /// skips the title screen and goes straight to the map.
        /// </summary>
        private eGameState m_PrevGameState;

        //状態移行コールのブリッジ処理。応急措置
        public void i_ChangeState( eGameState changestate){
            // The outgoing state's Exit runs before the new state's Enter. The state objects are
            // created once in Awake and reused, so only what Enter resets starts fresh; flags such
            // as isShortCutGate and m_isNoUseHeart carry over. This is called from inside the
            // running Exec, so the new Enter has already run when that Exec returns.
            State[(int)m_GameState].Exit();

            m_PrevGameState = m_GameState;
            m_GameState = changestate;

            State[(int)m_GameState].Enter();
        }

		/**********************************
		 * ステート本体。ここで処理を行う *
		 **********************************/
		/*タイトルステート*/
		class StateTitle : IState
		{
			/// <summary>
			/// Title, map-select and gate logic in a single sequence. 0 is the entry point. 10 to
			/// 17 wait for the update-limit check and quit on failure. 20 is the idle title screen.
			/// 300 to 360 show the first-time tutorial. 1000 fades into the play state. 5000 to
			/// 5055 cover the map, the gate purchase, the no-money second chance and the reward
			/// window.
			/// </summary>
			TitleManager m_TitleManager;
            UpdateLimitWindow m_LimitWindow;
            GameCenterManager m_GameCenterManager;
            TutoialFirstTimeWindow  m_TutorialWindow;
            GameInfoWindowManager m_GameInfoWindow;
            GateManager m_GateManager;
            NomoneySecondChanceManager m_NomoneySecondChanceManager;
            MapSelectManager m_MapSelect;
            AllReword m_AllRewardWindow;
			int m_Sequence;
			float m_Count;
            /// <summary>
            /// Set once the limit check passes and never reset by Enter. Later returns to the title
            /// go from case 0 straight to 20 without waiting on the backend again.
            /// </summary>
            bool isLimitCheckOK;
            /// <summary>
            /// Counts toward the backend wait timeout in case 10, and restarts from zero on each
            /// Enter.
            /// </summary>
            float m_TimeOutCount;

            /// <summary>
            /// Set from outside through i_GateShortCutSwitch. Case 0 reads and clears it, so the
            /// next title entry opens the map directly.
            /// </summary>
            public bool isShortCutGate;

			/// <summary>
			/// The title manager is created on every entry and destroyed in Exit. Its buttons stay
			/// hidden until the limit check passes, or until case 0 takes the map path.
			/// </summary>
			public void Enter()
			{
				m_Sequence = 0;
				m_TitleManager = Singleton<MainResourceManager>.instance.CreateComponent<TitleManager>("Component/TitleManager");
				m_TitleManager.SetTitleButtonVisible(false);

                m_TimeOutCount = 0f;
			}

			public void Exec()
			{
                MainManager mainmanager = MainManager.m_Instance;

                switch (m_Sequence)
                {
                    // Runs on the first frame after every Enter. It first picks 20 (already
                    // checked) or 10 (wait for the limit check). Then, when returning from the
                    // play state or when a shortcut flag is set, it overrides that with 5009.
                    // Example: back from a game with isLimitCheckOK true, the sequence is set to
                    // 20 and then replaced by 5009 in the same frame.
                    case 0:
                        AdsManager.GetInstance().AdsUnderBannerVisible(false);
                        if (isLimitCheckOK)
                        {
                            m_TitleManager.SetTitleButtonVisible(true);
                            m_Sequence = 20;
                        }
                        else {
                            m_Sequence = 10;
                        }

                        // Only isShortCutGate is cleared here. m_isShortCutStart stays set until
                        // case 5009 clears it.
                        if (mainmanager.m_PrevGameState == eGameState.eMainGame || isShortCutGate || mainmanager.m_isShortCutStart)
                        {
                            isShortCutGate = false;
                            mainmanager.m_PlayerUI.SetVisible(true, true);
                            m_TitleManager.SetTitleButtonVisible(true);
                            m_Sequence = 5009;

                            // i_BGMChange ignores a name that is already playing, so repeated
                            // entries do not restart the fade.
                            mainmanager.i_BGMChange(ConvenienceVliable.GetInstance().GetMapSelectBgmName(), 2f);
                        }
                        else { 
                            mainmanager.i_BGMChange(ConvenienceVliable.GetInstance().GetTitleBgmName(), 2.0f);
                        }

                        break;
                    // Waits for the backend limit fetch. Once it arrives, a passed limit leads to
                    // the quit path (15). Otherwise the title buttons appear, and the first-time
                    // tutorial (300) may run first.
                    case 10:
                        if (mainmanager.m_MMBE.isEndUpdateLimitGet())
                        {
                            if (isLimitOverCheck())
                            {
                                m_Sequence = 15;
                            }
                            else
                            {
                                m_TitleManager.SetTitleButtonVisible(true);
                                isLimitCheckOK = true;
                                m_Sequence = 20;

                                // When this returns false the sequence goes to 300, which sets the
                                // flag with SetFirstTimeTutotial before the window appears, so
                                // later entries take the plain path to 20.
                                if (Global.GetInstance().IsFirstTimeTutorial(Global.eTUTORIAL_FLAG.FIRST_WINDOW) == false)
                                {
                                    m_Sequence = 300;
                                }
                            }
                        }
                        else {
                            // The counter grows by 62.5 per real second whatever the frame rate.
                            // The 900 threshold (15 * 60) is therefore reached after 900 / 62.5 =
                            // 14.4 seconds without a reply, and the app then takes the same path
                            // as a passed limit.
                            m_TimeOutCount += Time.deltaTime * 62.5f;
                            if (m_TimeOutCount >= 15f * 60f)
                            {
                                m_Sequence = 15;
                            }
                        }
                        break;
                    // The limit window is created once here and polled in 16. After its close
                    // button the app calls Application.Quit.
                    case 15:
                        m_LimitWindow = Singleton<MainResourceManager>.instance.CreateComponent<UpdateLimitWindow>("Component/UpdateLimitWindow");
                        m_Sequence = 16;
                        break;
                    case 16:
                        if (m_LimitWindow.TouchCloseButton())
                        {
                            m_Sequence = 17;
                        }
                        break;
                    case 17:
                        Application.Quit();
                        break;
                    // Idle title screen. Every check runs in the same frame, so a later match
                    // overrides the sequence set by an earlier one. The charge buttons only switch
                    // the overlay mode; the sequence stays 20, so the title screen resumes once
                    // the window closes.
                    case 20:
						m_TitleManager.CheatAction();
						if(m_TitleManager.TouchTitleButton())
						{
                            mainmanager.m_PlayerUI.SetVisible(true, true);
                            AdsManager.GetInstance().AdsUnderBannerVisible(false);
							m_Sequence=5000;
						}
                        // Exec does not run while the passbook mode is active, so case 21 is first
                        // reached on the frame after the passbook closes.
                        if (m_TitleManager.TouchPassBook())
                        {
                            mainmanager.i_PassBookModeShift();
                            m_Sequence = 21;
                        }

                        if (mainmanager.m_PlayerUI.TouchChargeButton() == true)
                        {
                            mainmanager.i_ChargeModeShift();
                        }

                        if (mainmanager.m_PlayerUI.TouchCoinChargeButton() == true)
                        {
                            mainmanager.i_CoinChargeModeShift();
                        }

                        if (DebugDataSaver.GetInstance().TouchSecretButton())
                        {
                        }

                        break;
                    // The passbook's map button, pressed while in the title state, sets
                    // m_isShortCutStart. That sends this case to the map entry at 5000; otherwise
                    // the title screen resumes at 20.
                    case 21://通帳画面からマップに飛ばす裏技の処理
                        if (mainmanager.m_isShortCutStart)
                        {
                            mainmanager.m_isShortCutStart = false;
                            mainmanager.m_PlayerUI.SetVisible(true, true);
                            AdsManager.GetInstance().AdsUnderBannerVisible(false);

                            m_Sequence = 5000;
                        }
                        else { 
                            m_Sequence = 20;
                        }
                        break;
                    case 50:
                        if (DebugDataSaver.GetInstance().TouchSecretButton())
                        {
                            DebugDataSaver.GetInstance().SetVisible(false);
                            m_Sequence = 20;
                        }
					break;
                    case 55:
                        if (DebugDataSaverAlpha.GetInstance().TouchSecretButton())
                        {
                            DebugDataSaverAlpha.GetInstance().SetVisible(false);
                            m_Sequence = 20;
                        }
                        break;
                    // The tutorial flag is stored before the window is created, so the tutorial
                    // does not appear on later entries. The screen saver stays off until case 360
                    // turns it back on.
                    case 300:
                        Global.GetInstance().SetFirstTimeTutotial(Global.eTUTORIAL_FLAG.FIRST_WINDOW);
                        m_TutorialWindow = Singleton<MainResourceManager>.instance.CreateComponent<TutoialFirstTimeWindow>("Component/TutoialFirstTimeWindow");
                        m_Sequence = 305;
                        mainmanager.i_SetEnableScreenSaverMode(false);
                        break;

                    // Adds one frame before the tutorial window is moved and polled.
                    case 305:
                        m_Sequence = 310;
                        break;

                    case 310:
                        m_TutorialWindow.MoveWindow();
                        if (m_TutorialWindow.TouchButton())
                        {
                            m_Sequence = 315;
                        }
                        break;

                    // The tutorial window is destroyed one case after its button is touched, and
                    // the info window opens on the next frame.
                    case 315:
                        GameObject.DestroyObject(m_TutorialWindow.gameObject);
                        m_Sequence = 350;
                        break;

                    case 350:
                        m_GameInfoWindow = Singleton<MainResourceManager>.instance.CreateComponent<GameInfoWindowManager>("Component/GameInfoWindowManager");
                        m_Sequence = 360;
                        break;

                    case 360:
                        if (m_GameInfoWindow.isEnd())
                        {
                            GameObject.DestroyObject(m_GameInfoWindow.gameObject);
                            m_Sequence = 20;
                            mainmanager.i_SetEnableScreenSaverMode(true);
                        }
                        break;
                    // Waits for the fade started in 5005 to finish. Then it starts the opposite
                    // fade and switches to the play state, whose case 0 waits for this fade in
                    // turn.
                    case 1000:
						if(SceneManager.GetInstance().IsFinishFade())
						{
							SceneManager.GetInstance().StartFadeOut();
							mainmanager.i_ChangeState(MainManager.eGameState.eMainGame);
						}
					break;
                    // Entry from the title button. Either the reward window runs first (5050, then
                    // 5055, then 5009 creates the map) or the map is created here and polled from
                    // 5005.
                    case 5000:
                        mainmanager.i_BGMChange(ConvenienceVliable.GetInstance().GetMapSelectBgmName(), 2f);
                        // The first-timer flag is cleared once the reward window opens, as in case
                        // 5009, so the window is shown once.
                        if (Global.GetInstance().m_firsttimercheck)
                        {
                            m_AllRewardWindow = Singleton<MainResourceManager>.instance.CreateComponent<AllReword>("Component/AllReword");
                            m_Sequence = 5050;
                            Global.GetInstance().m_firsttimercheck = false;
                            break;
                        }
                        m_MapSelect = Singleton<MainResourceManager>.instance.CreateComponent<MapSelectManager>("Component/MapSelectManager");
                        m_Sequence = 5005;
                        break;
                    case 5004:
                        if (SceneManager.GetInstance().IsFinishFade())
                        {
                            SceneManager.GetInstance().ClearFade();
                            m_Sequence = 5005;
                        }
                        break;
                    // Map-select loop. TouchStageButton returns -1 when no stage was picked. The
                    // remaining checks form an else-if chain, so at most one of gate, passbook,
                    // coin charge or ads is handled per frame, and scrolling only updates when
                    // none of them was touched.
                    case 5005:
                        int planNumber = m_MapSelect.TouchStageButton();
                      if(planNumber != -1){

                            Debug.Log("planNumber: " + planNumber);

                            // A stage can be entered without hearts only when the play state left
                            // m_isNoUseHeart set and the chosen stage is the one right after the
                            // last played one. Example: last stage 4 with the flag set, choosing 5
                            // passes even with zero hearts; choosing 6 needs a heart.
                            bool noheartflag = (mainmanager.i_CheckNoUseHeart() && planNumber == mainmanager.i_GetPrevPlayStageNumber() + 1);
                            // Hearts are not spent here. The play state's start window (case 6666)
                            // takes the heart and the play cost.
                            if (noheartflag || Global.GetInstance().m_HeartNum > 0)
                            {
                                // The map and its models are destroyed before the fade, so Exit
                                // only needs to clean up the title manager.
                                m_MapSelect.DestroyModels();
                                GameObject.DestroyObject(m_MapSelect.gameObject);
                                Global.GetInstance().m_SetPlanNumber = planNumber;
                                SceneManager.GetInstance().StartFadeIn();
                                Singleton<AudioManager>.instance.playSe2("TOUCH_YES");
                                m_Sequence = 1000;
                            }
                            else {
                                // The map stays alive. The heart-lost window overlays it, and the
                                // sequence stays at 5005 for when the window closes.
                                Singleton<AudioManager>.instance.playSe2("TOUCH_NO");
                                mainmanager.i_EmptyModeShift();
                                m_MapSelect.i_ScroolInitialize();
                            }
                        }
                        else if (m_MapSelect.TouchGate())
                        {
                            Singleton<AudioManager>.instance.playSe2("TOUCH_YES");
                            m_MapSelect.i_ScroolInitialize();
                            m_Sequence = 5010;
                        }
                        else if (mainmanager.m_PlayerUI.TouchMoneyIconButton()){
                            mainmanager.i_PassBookModeShift();
                            m_MapSelect.i_ScroolInitialize();
                        }
                        else if (mainmanager.m_PlayerUI.TouchCoinChargeButton()){
                            mainmanager.i_CoinChargeModeShift();
                            m_MapSelect.i_ScroolInitialize();
                        }
                        else if (mainmanager.m_PlayerUI.TouchAdsButton())
                           {
                               mainmanager.i_ADSModeShift();
                               m_MapSelect.i_ScroolInitialize();
                        }else{

                            // The back button tears down the map and returns to the idle title
                            // screen with the title BGM.
                            m_MapSelect.i_ExecScrrolUpdate();

                            //バックボタン押した場合
                            if (m_MapSelect.TouchBackButton())
                            {
                                mainmanager.m_PlayerUI.SetVisible(false, true);
                                m_MapSelect.DestroyModels();
                                GameObject.DestroyObject(m_MapSelect.gameObject);
                                mainmanager.i_BGMChange(ConvenienceVliable.GetInstance().GetTitleBgmName(), 2f);

                                m_Sequence = 20;
                            }
                        }
                        break;
                    // Direct map entry, used on returns from the play state, by the shortcut flags
                    // and after the reward window. A pending first-timer reward is shown first;
                    // otherwise the map is created. Both isOpenTimer outcomes lead to 5005.
                    // m_isShortCutStart is cleared on every pass.
                    case 5009:
                        if (Global.GetInstance().m_firsttimercheck)
                        {

                            SceneManager.GetInstance().StartFadeOut();
                            m_AllRewardWindow = Singleton<MainResourceManager>.instance.CreateComponent<AllReword>("Component/AllReword");
                            m_Sequence = 5050;
                            Global.GetInstance().m_firsttimercheck = false;
                           
         
                        }else{
                            m_MapSelect = Singleton<MainResourceManager>.instance.CreateComponent<MapSelectManager>("Component/MapSelectManager");
						SceneManager.GetInstance().StartFadeOut();

                        if (Global.GetInstance().isOpenTimer == false)
                        {
                            m_Sequence = 5005;
                        }
                        else {
                            m_Sequence = 5005;
                        }
                        }

                        mainmanager.m_isShortCutStart = false;
                        mainmanager.m_PlayerUI.SetBlinkBoardHidePositon();
                        break;

                    // Opens the gate window over the map and clears the global gate-touch flag
                    // before polling starts.
                    case 5010:
                        m_GateManager = Singleton<MainResourceManager>.instance.CreateComponent<GateManager>("Component/GateManager");
                        m_GateManager.Initialize();
                        Global.GetInstance().m_isGateTouchFlag = false;
                        m_Sequence = 5011;
                        break;

                    // Waits until WindowAugMent reports true before any gate button is read.
                    case 5011:
                        if (m_GateManager.WindowAugMent())
                        {
                            m_Sequence = 5015;
                        }
                        break;

                    // Gate purchase. Both buttons require a heart. Button A pays money using
                    // m_CtrlGateNum for the current m_OpenGateStageNum; button B pays coins using
                    // m_GateChargeValue. A successful payment calls KillTimer and UseLife and
                    // closes the gate at 5025. Short money leads to the coin second chance at
                    // 5020; short coins open the coin charge window.
                    case 5015:
                        if (m_GateManager.TouchButtonA())
                        {
                            if (Global.GetInstance().m_HeartNum > 0)
                            {
                                // The cost table holds long values; the cost is cast to int for
                                // the passbook entry and the deduction.
                                long NowEnterCost = COMMON.CommonPetData.getInstance().m_LimitTime.m_CtrlGateNum[Global.GetInstance().m_OpenGateStageNum];
                                if (Global.GetInstance().m_HaveMoney >= NowEnterCost)
                                {
                                    // The passbook entry records the group number from GetGroopNum
                                    // and a negative amount. Example: cost 3000 with 5000 money
                                    // leaves 2000 and logs -3000.
                                    Global.GetInstance().m_PassBookInfomation.MemoryPassBook(DateTime.Now, "[NUM]番街入場料".Replace("[NUM]", m_GateManager.GetGroopNum().ToString()),  -((int)NowEnterCost));
                                    Global.GetInstance().m_HaveMoney -= (int)NowEnterCost;
                                    Global.GetInstance().KillTimer();
                                    Global.GetInstance().UseLife();
                                    m_Sequence = 5025;
                                }
                                else
                                {
                                    Singleton<AudioManager>.instance.playSe2("TOUCH_NO");
                                    m_Sequence = 5020;
                                }
                            }
                            else
                            {
                                Singleton<AudioManager>.instance.playSe2("TOUCH_NO");
                                mainmanager.i_EmptyModeShift();
                            }
                        }

                        // Checked in the same frame as button A, and the close button is checked
                        // after both, so a close in that frame leaves the sequence at 5025.
                        if (m_GateManager.TouchButtonB())
                        {

                            if (Global.GetInstance().m_HeartNum > 0)
                            {
                                int NowEnterCost = COMMON.CommonPetData.getInstance().m_LimitTime.m_GateChargeValue[Global.GetInstance().m_OpenGateStageNum];
                                if (Global.GetInstance().m_CoinNum >= NowEnterCost)
                                {
                                    Global.GetInstance().UseCoin(NowEnterCost, true);
                                    Global.GetInstance().KillTimer();
                                    Global.GetInstance().UseLife();                                                      m_Sequence = 5025;
                                }
                                else
                                {
                                    Singleton<AudioManager>.instance.playSe2("TOUCH_NO");
                                    mainmanager.i_CoinChargeModeShift();
                                }
                            }
                            else
                            {
                                Singleton<AudioManager>.instance.playSe2("TOUCH_NO");
                                mainmanager.i_EmptyModeShift();
                            }
                            
                        }
                        if (m_GateManager.TouchCloseButton())
                        {
                            m_Sequence = 5025;
                        }
                        break;
                    // The second-chance window offers the coin price for the same gate, from
                    // m_GateChargeValue.
                    case 5020:
                        m_NomoneySecondChanceManager = Singleton<MainResourceManager>.instance.CreateComponent<NomoneySecondChanceManager>("Component/NomoneySecondChanceManager");
                        
                        int EnterCost = COMMON.CommonPetData.getInstance().m_LimitTime.m_GateChargeValue[Global.GetInstance().m_OpenGateStageNum];
                        m_NomoneySecondChanceManager.SetTenBONum(EnterCost);
                        m_Sequence = 5021;
                        break;

                    case 5021:
                        if (m_NomoneySecondChanceManager.WindowAugMent())
                        {
                            m_Sequence = 5022;
                        }
                        break;

                    // Paying coins here leads to 5024, and closing leads to 5023. Both shrink the
                    // window and then close the gate at 5025.
                    case 5022:
                        if (m_NomoneySecondChanceManager.TouchEnterButton())
                        {
                            int NowEnterCost = COMMON.CommonPetData.getInstance().m_LimitTime.m_GateChargeValue[Global.GetInstance().m_OpenGateStageNum];
                            if (Global.GetInstance().m_CoinNum >= NowEnterCost)
                            {
                                Global.GetInstance().UseCoin(NowEnterCost, true);
                                Global.GetInstance().KillTimer();
                                m_Sequence = 5024;
                            }
                            else
                            {
                      
                                Singleton<AudioManager>.instance.playSe2("TOUCH_NO");
                                    mainmanager.i_CoinChargeModeShift();
                                
                            }

                        }
                        else if (m_NomoneySecondChanceManager.TouchCloseButton()) 
                        {
                            m_Sequence = 5023;
                        }
                        break;
                    // The window is destroyed only after WindowContract reports true, so the gate
                    // window underneath is still open when 5025 runs.
                    case 5023:
                        if (m_NomoneySecondChanceManager.WindowContract())
                        {
                            GameObject.DestroyObject(m_NomoneySecondChanceManager.gameObject);
                            m_Sequence = 5025;

                        }
                        break;
                    case 5024:
                        if (m_NomoneySecondChanceManager.WindowContract())
                        {
                            GameObject.DestroyObject(m_NomoneySecondChanceManager.gameObject);
                            m_Sequence = 5025;
                        }
                        break;
                    // Assumes m_MapSelect is still alive from 5005. The map is reinitialized after
                    // the gate closes, and the loop returns to 5005.
                    case 5025:
                        if (m_GateManager.WindowContract())
                        {
                            m_MapSelect.ReInitialize();
                            GameObject.DestroyObject(m_GateManager.gameObject);
                            m_Sequence = 5005;
                        }
                        break;
                    // The reward window advances on its next button, or at once when a shortcut
                    // start is pending. The passbook icon only opens the overlay and keeps the
                    // sequence at 5050.
                    case 5050:
                        if (m_AllRewardWindow.TouchNextButton()||mainmanager.m_isShortCutStart){
                            SceneManager.GetInstance().ClearFade();
                            SceneManager.GetInstance().StartFadeIn();
                            m_Sequence = 5055;
                        }
                        else if (m_AllRewardWindow.TouchPassBookIcon()) {
                            mainmanager.i_PassBookModeShift();
                        }
                        break;

                    // After the fade, the window is destroyed and the sequence goes to 5009. The
                    // first-timer flag is already cleared, so that case now builds the map and
                    // fades back.
                    case 5055:
                        if (SceneManager.GetInstance().IsFinishFade()){
                            GameObject.DestroyObject(m_AllRewardWindow.gameObject);
                            mainmanager.m_isShortCutStart = false;
                            mainmanager.m_PlayerUI.SetVisible(true, true);
                            m_Sequence = 5009;
                        }
                        break;
                }
			}

			/// <summary>
			/// Only the per-entry title manager (and the game-center manager if set) are destroyed
			/// here. Map and gate objects are destroyed by their own cases before the state
			/// changes.
			/// </summary>
			public void Exit()
			{
				if(m_TitleManager != null)
				{
					GameObject.DestroyObject(m_TitleManager.gameObject);
				}
                if (m_GameCenterManager != null)
                {
                    GameObject.DestroyObject(m_GameCenterManager.gameObject);
                }
			}

            //時間切れをチェック
            bool isLimitOverCheck()
            {
                // The limit counts as passed only when the local clock is strictly later than the
                // backend's m_Limit value.
                DateTime serverTime = MainManager.GetInstance().m_MMBE.m_Limit;

                if (DateTime.Now > serverTime)
                {
                    MainManager.m_Instance.m_DebugerText = "NOW:" + DateTime.Now.ToString() + "\nLMT:" + serverTime.ToString();
                    return true;
                }
                return false;
            }
		}

        /*麻雀全実行*/

        //段位戦実行
		class StateMiniGameAllCtrl : IState
		{
			/// <summary>
			/// Mahjong play. 0 loads HongKong after the fade. 4 and 5 run a short delay and a fade.
			/// 6 and 6665 show an optional ad. 6666 is the paid start window. 7 and 8 run the start
			/// animation, and 10 and 11 begin play. 20 is the play loop, 21 to 25 handle continue
			/// and time extension, 50 is the result screen, 100 the stop window, 3000 to 3020 the
			/// no-money window, and 1000 to 1010 tear down and return to the title.
			/// </summary>
			MiniGameBase m_MiniGame;
			int m_Sequence;
			/// <summary>
			/// Frame-scaled counter shared by case 4 and case 11, reset in both.
			/// </summary>
			float m_ProductCount;

			ContinueWindowManager m_Conitnue;
			TimeChargeManager m_TimeChargeWindow;
            GateManager m_GateManager;
            NoMoneyWindowManager m_NoMoneyWindow;
            CountDownObject m_CountObj;
			/// <summary>
			/// Set by i_ConectClear when the config's DURATION_HEART_DOWN_NUM is 0, and read by the
			/// title map through i_CheckNoUseHeart. It is cleared when a game is paid for, or when
			/// the stage that loads is not the next one.
			/// </summary>
			public bool m_isNoUseHeart;
            /// <summary>
            /// Stage group of the last paid stage. The result screen compares it with the next
            /// stage's group to choose between the next round and the map.
            /// </summary>
            int m_PlayStageIsBlockNumber;
            float m_FreeCounter;
            /// <summary>
            /// Stays at -10 until the first paid start stores a real stage index.
            /// </summary>
            public int m_NowPlayingStageNumber = -10;

            /// <summary>
            /// Only the sequence resets. The objects and flags from the last visit persist until
            /// Exit or the next assignment.
            /// </summary>
            public void Enter(){
				m_Sequence = 0;
			}

			public void Exec()
			{
				MainManager mainmanager = MainManager.m_Instance;

				switch( m_Sequence ){
				    // Waits for the fade started by the title, then builds the game. The free-play
				    // flag survives only if the loaded stage follows the last played one. Example:
				    // last played 4, loaded 5 keeps it; loaded 7 clears it.
				    case 0:
					   if(SceneManager.GetInstance().IsFinishFade())
					   {
						   m_MiniGame = Singleton<MainResourceManager>.instance.CreateComponent<HongKong>("Component/HongKong");
						   m_MiniGame.Initialize(false);
                        
					       m_MiniGame.UpdateStartWindowItemNumberText();	
                           if (m_isNoUseHeart)
                           {
                               int nowNumber = ((HongKong)m_MiniGame).GetNowPlayStageNumber();
                               
                               if(nowNumber != m_NowPlayingStageNumber + 1){
                                m_isNoUseHeart = false;
                            }
                        }
						
                       mainmanager.i_BGMChange( ConvenienceVliable.GetInstance().GetPlayStartBgmName(), 2f );//BGM
						m_Sequence = 4;
						
					}
					break;
					// 1.5 * 60 = 90 units at 62.5 per second, which is about 1.44 seconds before
					// the fade starts.
					case 4:
						m_ProductCount += Time.deltaTime * 62.5f;
						if(m_ProductCount >= 1.5f * 60f)
						{
							m_ProductCount = 0.0f;
                            SceneManager.GetInstance().StartFadeOut();
							m_Sequence ++;	

                          

						}
						break;
					case 5:
						if(SceneManager.GetInstance().IsFinishFade()){
							SceneManager.GetInstance().ClearFade();
							m_Sequence = 6;
						}
						break;
                    // When an ad is due, a view is logged and the ad starts. 6665 waits for it to
                    // end and logs a completed view; the game does not change either way.
                    case 6:
                                    if (AdsManager.GetInstance().isAdsPrint(AdsManager.ePrintType.ePrintType_Normal))
                                    {
                                        AnalyticsManager.GetInstance().m_GAManager.PostMessage(GAManager.ePostMessageType.ePOST_ADS_VIEW_COUNT, "ゲーム開始時");
                                        AdsManager.GetInstance().AdsPrint(AdsManager.ePrintType.ePrintType_Normal, false);
                                        m_Sequence = 6665;
                                    }
                                    else
                                    {
                                        m_Sequence = 6666;
                                    }

                        break;
                    case 6665:
                        if (AdsManager.isAdsEnd())
                        {
                            if (AdsManager.isResult())
                            {
                                AnalyticsManager.GetInstance().m_GAManager.PostMessage(GAManager.ePostMessageType.ePOST_ADS_PUSH_COUNT, "ゲーム開始時");
                            }
                            else
                            {
                            }
                            AdsManager.AdsEndHandling();
                            m_Sequence = 6666;
                        }
                        break;
						// Start window. A start needs either free play or a heart, then money of
						// at least m_GamePlayCash for the stage. A heart is spent only when not
						// free. The passbook is written only when the cost is above 0, and shows
						// the stage index plus one. Example: index 2 with cost 500 logs the number
						// 3 and -500.
						case 6666:			//通常の条件付きプレイ
							//２がスタートメニュー
							((HongKong)m_MiniGame).UpdateTimeText();
                            m_MiniGame.UpdateStartWindowItemNumberText();
                            
                            m_MiniGame.ExecUpdate();
                           if( m_MiniGame.TouchStartWindowCheckButton(m_isNoUseHeart) ){
                               	if (m_isNoUseHeart || Global.GetInstance().m_HeartNum > 0){
                                    int NowPlayStagenumber = ((HongKong)m_MiniGame).GetNowPlayStageNumber();
                                    int GamePlayCost = COMMON.CommonPetData.getInstance().m_LimitTime.m_GamePlayCash[NowPlayStagenumber];

                                    if (Global.GetInstance().m_HaveMoney >= GamePlayCost)
                                    {
                                        if (!m_isNoUseHeart)
                                        {
                                            Global.GetInstance().UseLife();
                                            mainmanager.m_PlayerUI.SetHeartIconActionStart();
                                        }

                                        if (GamePlayCost > 0)
                                        {
                                            Global.GetInstance().m_PassBookInfomation.MemoryPassBook(DateTime.Now, "[NUM]段級プレイ代".Replace("[NUM]", ((NowPlayStagenumber + 1).ToString())), -GamePlayCost);
                                        }
                                        Global.GetInstance().m_HaveMoney -= GamePlayCost;

                                        Singleton<AudioManager>.instance.playSe2("MINIGAME_START");
                                        m_Sequence = 7;

                                        m_isNoUseHeart = false;
                                        m_NowPlayingStageNumber = NowPlayStagenumber;
                                        m_PlayStageIsBlockNumber = COMMON.CommonPetData.getInstance().m_LimitTime.GetStageGroop(NowPlayStagenumber);
                                        AnalyticsManager.GetInstance().m_GAManager.PostMessage(GAManager.ePostMessageType.ePOST_STAGE_TRY_COUNT, "Stage" + ((NowPlayStagenumber + 1).ToString()));
                                       
                                        ConvenienceVliable.GetInstance().PlusResetCountAndSendCheck(NowPlayStagenumber);
                                        break;
                                    }
                                    else
                                    {

                                        // Short money opens the no-money window (3000). There the
                                        // player can still start or go back to the map.
                                        Singleton<AudioManager>.instance.playSe2("TOUCH_NO");
                                        m_Sequence = 3000;
                                        break;
                                    }
                                }
                                else
                                {

                                    // No heart and no free play opens the heart-lost window. The
                                    // sequence stays 6666, so the start window is shown again when
                                    // the window closes.
                                    mainmanager.i_EmptyModeShift();
                                    break;
                                }
                       
							}
                  
							//コイン不足ボタン
                        if (m_MiniGame.TouchChargeItemButton() != -1)
                        {
                            // Each remaining check breaks on its first match, so one button is
                            // handled per frame. The true argument sets
                            // CoinChargeWindow.m_isFirstItem before the window is built.
                            mainmanager.i_CoinChargeModeShift(true);
                            break;
                        }
                        if (mainmanager.m_PlayerUI.TouchCoinChargeButton())
                        {
                            mainmanager.i_CoinChargeModeShift();
                            break;
                        }
                        if (mainmanager.m_PlayerUI.TouchAdsButton())
                        {
                            mainmanager.i_ADSModeShift();
                            break;
                        }
            
        	
							//クローズ
							if( m_MiniGame.TouchStartWindowCloseButton() )
							{
								// Closing the start window goes through the normal teardown
								// (1000), which returns to the title and so to the map.
								m_Sequence = 1000;
								break;
							}
                      else if (mainmanager.m_PlayerUI.TouchMoneyIconButton())
                            {
                            mainmanager.i_PassBookModeShift();
                            break;
                        }

							break;
					// The board and the start-window close begin only after the player UI finishes
					// its heart icon action.
					case 7:
					   if(mainmanager.m_PlayerUI.isEndHeartIconAction())
					   {
                           ((HongKong)m_MiniGame).BoardPopActionStart();
							((HongKong)m_MiniGame).SetCloseStartWindow();
							m_Sequence++;
						}
					break;
					// Play setup begins once the start window animation ends and the player UI is
					// hidden.
					case 8:
						m_MiniGame.ExecUpdate();

						if( m_MiniGame.isEndStartWindowAction() )
						{
                            mainmanager.m_PlayerUI.SetVisible(false, true);
							m_Sequence = 10;
						}
					break;

					// No-money window. Button A (3015) plays anyway; button B (3020) returns to
					// the map through the gate shortcut. Both wait for WindowContract before
					// acting.
					case 3000:
						m_NoMoneyWindow = Singleton<MainResourceManager>.instance.CreateComponent<NoMoneyWindowManager>("Component/NoMoneyWindowManager");
						m_Sequence = 3005;
						break;

					case 3005:
						if(m_NoMoneyWindow.WindowAugMent())
						{
							m_Sequence = 3010;
						}
						break;

					case 3010:
						if(m_NoMoneyWindow.TouchButtonA())
						{
							m_Sequence = 3015;
						}

						if(m_NoMoneyWindow.TouchButtonB())
						{
							m_Sequence = 3020;
						}
						break;

					// Same bookkeeping as the paid start in 6666. Unlike that path, the balance is
					// not checked here, so m_HaveMoney can end below zero. The heart icon action
					// is not started, and the UI is hidden directly.
					case 3015:
						if(m_NoMoneyWindow.WindowContract())
						{
							GameObject.DestroyObject(m_NoMoneyWindow.gameObject);
							int NowPlayStagenumber = ((HongKong)m_MiniGame).GetNowPlayStageNumber();
							int GamePlayCost = COMMON.CommonPetData.getInstance().m_LimitTime.m_GamePlayCash[NowPlayStagenumber];
							if (!m_isNoUseHeart)
							{
								Global.GetInstance().UseLife();
							}

                            if (GamePlayCost > 0)
                            {
                                Global.GetInstance().m_PassBookInfomation.MemoryPassBook(DateTime.Now, "[NUM]段級プレイ代".Replace("[NUM]", ((NowPlayStagenumber + 1).ToString())), -GamePlayCost);
                            }
							Global.GetInstance().m_HaveMoney -= GamePlayCost;

							((HongKong)m_MiniGame).BoardPopActionStart();
                            mainmanager.m_PlayerUI.SetVisible(false, true);
							((HongKong)m_MiniGame).SetCloseStartWindow();
							Singleton<AudioManager>.instance.playSe2("MINIGAME_START");
							m_Sequence = 7;
							m_isNoUseHeart = false;
							m_NowPlayingStageNumber = NowPlayStagenumber;
							m_PlayStageIsBlockNumber = COMMON.CommonPetData.getInstance().m_LimitTime.GetStageGroop(NowPlayStagenumber);
						}
						break;

					// i_GateShortCutSwitch makes the next title entry open the map, and 1000 tears
					// the game down.
					case 3020:
						if(m_NoMoneyWindow.WindowContract())
						{
							GameObject.DestroyObject(m_NoMoneyWindow.gameObject);
							mainmanager.i_GateShortCutSwitch();
							m_Sequence = 1000;
						}
						break;
				// The play count advances once per round started, including retries and next-round
				// starts that come back through 6.
				case 10:
				((HongKong)m_MiniGame).AdvancedNowStagePlayCount();
					m_Sequence++;
					break;
					// The screen saver stays off for the whole round and is turned back on when
					// the game ends, or in Exit.
					case 11:
                        AdsManager.GetInstance().AdsUnderBannerVisible(false);
					m_ProductCount = 0.0f;
					mainmanager.i_BGMChange( ConvenienceVliable.GetInstance().GetPlayingBgmName(), 2.0f );//BGM
				    m_Sequence = 20;
                        ///スクリーンセーバー阻止
                        mainmanager.i_SetEnableScreenSaverMode(false);
					break;

					// Play loop. The three results are checked in order. End goes to the result
					// screen (50), stop goes to the stop window (100), and continue opens the
					// continue window with the count from GetPaiRest.
					case 20:
						m_MiniGame.ExecUpdate();
						if ( m_MiniGame.isEndGame() ){
							//!!やっとおわり!!
							if( m_MiniGame.CheckSucccess() ){
							}
                            mainmanager.m_PlayerUI.SetVisible(true, true);
						    ((HongKong)m_MiniGame).BoardHideActionStart();
                            m_FreeCounter = 0f;
							m_Sequence = 50;

                            //スクリーンセーバー解禁
                            mainmanager.i_SetEnableScreenSaverMode(true);
                            break;
						}
						else if( m_MiniGame.isStopGame() )
						{
							//ストップウインドウでちゅんちゅんになったよ
							m_Sequence = 100;
							break;
						}else if( m_MiniGame.isConitnue() ){
                            // The UI is shown with the second argument false here, while the other
                            // shows in this state pass true.
                            mainmanager.i_BGMChange(ConvenienceVliable.GetInstance().GetContinueBgmName(), 2.0f);//BGM
                            mainmanager.m_PlayerUI.SetVisible(true, false);
							((HongKong)m_MiniGame).BoardHideActionStart();
							int PaiRest = ((HongKong)m_MiniGame).GetPaiRest();
							m_Conitnue = Singleton<MainResourceManager>.instance.CreateComponent<ContinueWindowManager>("Component/ContinueWindowManager");
							m_Conitnue.SetPaiRest(PaiRest);
							m_Sequence = 21;
							

							break;
						}

						break;
					// Continue window. A time-add choice opens the time charge window (22). Reset
					// counts a failure and restarts the round from 6. Game end counts a failure
					// and returns to the title with m_isShortCutStart set, which leads to the map.
					// The shared buttons are checked after these, in the same frame.
					case 21:
					if(m_Conitnue.isTimeAdd()){
						m_TimeChargeWindow = Singleton<MainResourceManager>.instance.CreateComponent<TimeChargeManager>("Component/TimeChargeManager");
						m_Sequence = 22;
					}else{
						// When the player must restore hearts, the heart-lost overlay opens and
						// SetCheckSequense puts the continue window back into its checking step
						// for when the overlay closes.
						m_Conitnue.ExecUpdate();
					if( m_Conitnue.isEmptyShift() ){
							mainmanager.i_EmptyModeShift();
							m_Conitnue.SetCheckSequense();
							break;
						}
						if( m_Conitnue.isReset() ){
							//リセット
							GameObject.DestroyObject( m_Conitnue.gameObject );
							m_MiniGame.Initialize(false);
							((HongKong)m_MiniGame).AdvancedNowStageFailCount();
							((HongKong)m_MiniGame).SetStaticStartMode();

							m_Sequence = 6;
						}else
						if( m_Conitnue.isGameEnd() ){
							((HongKong)m_MiniGame).AdvancedNowStageFailCount();
							((HongKong)m_MiniGame).BoardPopActionStart();
                            mainmanager.m_PlayerUI.SetVisible(false, true);
							GameObject.DestroyObject( m_Conitnue.gameObject );
							m_Sequence = 1000;
                            mainmanager.m_isShortCutStart = true;
						}
						//共通のボタンチェック
						 if (mainmanager.m_PlayerUI.TouchMoneyIconButton())
						{
							 mainmanager.i_PassBookModeShift();
							 break;
						}
						if (mainmanager.m_PlayerUI.TouchCoinChargeButton())
						{
                            mainmanager.i_CoinChargeModeShift();
							break;
						}
                        if (mainmanager.m_PlayerUI.TouchAdsButton())
                        {
                            mainmanager.i_ADSModeShift();
                            break;
                        }
						}
						break;

					// Time charge window. -1 means cancelled and returns to the continue window.
					// Otherwise enough coins for m_ValueList[resultnumber] start a 3-count
					// countdown; the coins are spent in case 25, not here. Too few coins open coin
					// charge, and 23 reopens the charge window after it.
					case 22:
						//やってき
						m_TimeChargeWindow.ExecUpdate();
						//チャージウインドウ操作されたみたい
						if( m_TimeChargeWindow.isEnd() ){
							//終わったみたい
							int resultnumber = m_TimeChargeWindow.GetSelectNumber();
							if( resultnumber == -1 ){
								//やめたみたい
								m_Conitnue.SetCheckSequense();
								m_Sequence = 21;
								GameObject.DestroyObject( m_TimeChargeWindow.gameObject );
							}else{
                                if (Global.GetInstance().m_CoinNum >= COMMON.CommonPetData.getInstance().m_ExtentionTime.m_ValueList[resultnumber]){
									
									mainmanager.i_BGMChange(ConvenienceVliable.GetInstance().GetPlayingBgmName(), 3f);//BGM
									m_CountObj = Singleton<MainResourceManager>.instance.CreateComponent<CountDownObject>("Component/CountDownObject");
									m_CountObj.StartCountDown(3);
									Singleton<AudioManager>.instance.playSe2("SE_countdown");
									((HongKong)m_MiniGame).BoardPopActionStart();
                                    mainmanager.m_PlayerUI.SetVisible(false ,true);
									GameObject.DestroyObject(m_Conitnue.gameObject);
									GameObject.DestroyObject(m_TimeChargeWindow.gameObject);
									m_Sequence = 25;

								}else{
									//コインたりなかった・・・
                                    mainmanager.i_CoinChargeModeShift();
									GameObject.DestroyObject(m_TimeChargeWindow.gameObject);
									m_Sequence = 23;
								}
							}
						} else if (mainmanager.m_PlayerUI.TouchMoneyIconButton())
						{
                            mainmanager.i_PassBookModeShift();
							break;
						}

						break;

					// Runs on the frame the coin charge mode returns, because Exec is frozen until
					// then.
					case 23:
						//タイマー購入へ
						m_TimeChargeWindow = Singleton<MainResourceManager>.instance.CreateComponent<TimeChargeManager>("Component/TimeChargeManager");
						m_Sequence = 22;
						break;

					// After the countdown, the coins for the chosen option are spent, m_TimeList
					// time is added to the game, and play resumes at 20.
					case 25:
						//カウントダウンおわた
						if( m_CountObj.isEnd()  ){
							int resultnumber = m_TimeChargeWindow.GetSelectNumber();
							Global.GetInstance().UseCoin(COMMON.CommonPetData.getInstance().m_ExtentionTime.m_ValueList[resultnumber], false);
							m_MiniGame.AddTime( COMMON.CommonPetData.getInstance().m_ExtentionTime.m_TimeList[resultnumber] );
							GameObject.DestroyObject(m_CountObj.gameObject);
							m_Sequence = 20;
						}

						break;

					// Result screen. A great finish with the first-timer flag accepts any button,
					// or an automatic timeout of 600 / 62.5 = 9.6 seconds, and returns to the map.
					// After a failure, left retries from 6 and right returns to the title, which
					// opens the map because the previous state is eMainGame.
					case 50:
					if (m_MiniGame.GetFinishState() == MiniGameBase.eFinishState.eGreat)
					{
						if (Global.GetInstance().m_firsttimercheck){
							m_FreeCounter += Time.deltaTime * 62.5f;
                            if (m_MiniGame.TouchLeftButton() || m_MiniGame.TouchRightButton() || m_MiniGame.TouchMenuButton() || m_FreeCounter >= 10f * 60f)
							{
								Singleton<AudioManager>.instance.playSe2("TOUCH_YES");
								i_ConectClear();
								mainmanager.i_GateShortCutSwitch();
								m_Sequence = 1000;
							}
							break;
						}

							if( m_MiniGame.TouchLeftButton() ){
								//多分つぎの街へ
								Singleton<AudioManager>.instance.playSe2("TOUCH_YES");
								i_ConectClear();
								// Left after a clear goes to the map when the timer is open or the
								// next stage is in another group. Otherwise the next round starts
								// at 6 with Initialize(true). Example: stage 4 in group 1 and
								// stage 5 in group 2 go to the map.
								int stageBlockNumber = COMMON.CommonPetData.getInstance().m_LimitTime.GetStageGroop(m_NowPlayingStageNumber + 1);
								if( Global.GetInstance().isOpenTimer !=false 		|| m_PlayStageIsBlockNumber != stageBlockNumber )
								{
									//ゲート解放済み or 街違い
									mainmanager.i_GateShortCutSwitch();
									m_Sequence = 1000;
								}else{
									//ゲート開放してないので、次戦へ
                                    m_MiniGame.Initialize(true);
                                    AdsManager.GetInstance().AdsUnderBannerVisible(false);
									((HongKong)m_MiniGame).BoardPopActionStart();
									m_Sequence = 6;
									break;
								
								}

							}
							else if( m_MiniGame.TouchRightButton() ){
								//最初から
								Singleton<AudioManager>.instance.playSe2("TOUCH_YES");
								// Right after a clear replays from the start with
								// Initialize(false) and does not call i_ConectClear.
								m_MiniGame.Initialize(false);
								((HongKong)m_MiniGame).SetStaticStartMode();
                                AdsManager.GetInstance().AdsUnderBannerVisible(false);
								((HongKong)m_MiniGame).BoardPopActionStart();
								m_Sequence = 6;
								break;
							}
							else if( m_MiniGame.TouchMenuButton() ){
								// Menu clears the round the same way as left, then hides the UI
								// and returns to the map through teardown.
								i_ConectClear();
								mainmanager.i_GateShortCutSwitch();
								//リザルトへもどる
								m_Sequence = 1000;
								mainmanager.m_PlayerUI.SetVisible(false, true);
								((HongKong)m_MiniGame).BoardPopActionStart();
								break;
							}
						}else{
							//失敗した場合
							if( m_MiniGame.TouchLeftButton() ){
                                Singleton<AudioManager>.instance.playSe2("MINIGAME_START");
								m_MiniGame.Initialize(false);
								((HongKong)m_MiniGame).SetStaticStartMode();
								m_Sequence = 6;
                                AdsManager.GetInstance().AdsUnderBannerVisible(false);
								((HongKong)m_MiniGame).BoardPopActionStart();
								break;
							}
							else if( m_MiniGame.TouchRightButton() ){
								m_Sequence = 1000;
								break;
							}
						}
					
					//共通項目
						//通帳
						if( mainmanager.m_PlayerUI.TouchMoneyIconButton() )
						{
							mainmanager.i_PassBookModeShift();
							break;
						}
						if( mainmanager.m_PlayerUI.TouchCoinChargeButton() )
						{
							mainmanager.i_CoinChargeModeShift();
							break;
						}
                        if (mainmanager.m_PlayerUI.TouchAdsButton())
                        {
                            mainmanager.i_ADSModeShift();
                            break;
                        }
					break;

					// Stop window. Left quits the round and reports a fail, while right and close
					// resume play at 20.
					case 100:
                        m_MiniGame.ExecUpdate();
                        //閉じた状態
						if( m_MiniGame.TouchStopWindowLeftButton() ){
							//やめた ちゅんちゅんへ
							ConvenienceVliable.GetInstance().i_SendFailInfomation("途中でやめた", 0);
							m_Sequence = 1000;
						}else
                        if (m_MiniGame.TouchStopWindowRightButton())
                         {
							//もどった
							m_Sequence = 20;
						}
						else if (m_MiniGame.TouchStopWindowCloseButton()){
							m_Sequence = 20;
						}

						break;

						//終了関連
					case 1000:
						// Teardown takes three frames: start the fade, destroy the game after it
						// finishes, then change state on the next frame.
						SceneManager.GetInstance().StartFadeIn();
						m_Sequence = 1005;
	
						break;
					case 1005:
						if( SceneManager.GetInstance().IsFinishFade() ){
							//処理
							if( m_MiniGame != null ){
								//ゴミがあったら削除
								m_MiniGame.DestroyUsedObject();
								GameObject.DestroyObject( m_MiniGame.gameObject );
								m_MiniGame = null;
							}

                            m_Sequence = 1010;
						}

						break;
                    // i_ChangeState calls this state's Exit, which finds m_MiniGame already null.
                    case 1010:
                        //無事ごみが消えたら終わり
                        mainmanager.i_ChangeState(MainManager.eGameState.eTitle);
                    break;

					default:
					Debug.Log("なぞのシーケンスアウト");
					break;
				}
			}

            #region Exit関数
            //Exit

			public void Exit()
			{
				// Destroys whatever the sequence left alive, such as windows still open when the
				// passbook forces a return to the title. It also turns the screen saver back on in
				// case play ended early.
				MainManager mainmanager = MainManager.m_Instance;	
				if( m_MiniGame != null ){
					//ゴミがあったら削除
					m_MiniGame.DestroyUsedObject();
					GameObject.DestroyObject( m_MiniGame.gameObject );
					m_MiniGame = null;
				}
                //いちおう
                mainmanager.i_SetEnableScreenSaverMode(true);

				if( m_Conitnue != null ){
					GameObject.DestroyObject( m_Conitnue.gameObject );
				}

				if( m_TimeChargeWindow != null ){
					GameObject.DestroyObject( m_TimeChargeWindow.gameObject );
				}
				if( m_GateManager != null ){
					GameObject.DestroyObject( m_GateManager.gameObject );
				}
				if( m_NoMoneyWindow != null ){
					GameObject.DestroyObject( m_NoMoneyWindow.gameObject );
				}

				if( m_CountObj != null ){
					GameObject.DestroyObject( m_CountObj.gameObject );
				}
			}
#endregion

			/// <summary>
			/// Runs on every clear except the result's replay button. It saves the cleared stage on
			/// the manager, and it only sets the free-play flag (never clears it) when the
			/// configured heart cost per play is 0.
			/// </summary>
			private void i_ConectClear()
			{
                MainManager.m_Instance.m_PrevClearStageNumber = m_NowPlayingStageNumber;
				//ハートをへらすかどうか
				if( COMMON.CommonPetData.getInstance().m_Config.DURATION_HEART_DOWN_NUM == 0)
				{
					m_isNoUseHeart = true;
				}



			}
		}
		/*サンプル。処理内容はスタブ化複製したら別ステート実装してください。別クラスのほうのstate参照*/
		class StateSample : IState
		{
			/// <summary>
			/// Empty IState implementation; every method does nothing.
			/// </summary>
			TitleManager m_TitleManager;
			
			public void Enter()
			{
				
			}

			public void Exec()
			{
				

			}

			public void Exit()
			{
				
			}
		}

        /// <summary>
        /// Name passed to the last i_BGMChange call. It starts empty, so the first request always
        /// plays.
        /// </summary>
        private string BgmName = string.Empty;
        
        string m_TITLE_BGM_NAME = string.Empty;
        string m_MAPSELECT_BGM_NAME = string.Empty;
        string m_PLAYSTART_BGM_NAME = string.Empty;
        string m_PLAYING_BGM_NAME = string.Empty;
        string m_RESULT_BGM_NAME = string.Empty;

        /// <summary>
        /// Each RegistAudio pairs a resource path with a key, and the playSe2 and i_BGMChange calls
        /// use those keys. The three BGM keys are then priority-loaded. Awake calls this before
        /// Global is initialized.
        /// </summary>
        public void i_InitializeAudio()
        {
            Singleton<AudioManager>.instance.Initialize();
            Singleton<AudioManager>.instance.isMuteBGM = false;
            Singleton<AudioManager>.instance.isMuteSE = false;
            
            Singleton<AudioManager>.instance.RegistAudio("Audio/BGM/BGM_NEW/11", "BGM11" );
            Singleton<AudioManager>.instance.RegistAudio("Audio/BGM/BGM_NEW/15", "BGM15" );
            Singleton<AudioManager>.instance.RegistAudio("Audio/BGM/BGM_NEW/16", "BGM16" );

            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/se_02", "TITLE_TOUCH");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/se_01", "TOUCH_YES");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/se_03", "TOUCH_NO");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/se_99", "FINISH");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/se_07", "TRUE");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/se_29", "RESULT_ITEM_GET");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/se_31", "ITEM_BUY");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/se_33", "MISS_TAKE");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/se_60", "CARD_OPEN");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/se_67", "COIN_GET");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/se_05", "BIG_GET");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/se_76", "EXPLODE");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/se_95", "MINIGAME_START");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/Se_HighScoreBonus", "SE_BIGBONUS");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/countdown", "SE_countdown");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/success", "SE_success");
            Singleton<AudioManager>.instance.RegistAudio("Audio/SFX/timeout", "SE_timeout");
            Singleton<AudioManager>.instance.PriorityLoad("BGM11");
            Singleton<AudioManager>.instance.PriorityLoad("BGM15");
            Singleton<AudioManager>.instance.PriorityLoad("BGM16");

        }

        /// <summary>
        /// A request for the name already stored is ignored, so the fade is not restarted. The
        /// given fade time applies only when the track changes.
        /// </summary>
        public void i_BGMChange(string setbgmName, float fadesecondtime = 2f)
        {
            if (BgmName != setbgmName)
            {
                BgmName = setbgmName;
                Singleton<AudioManager>.instance.PlayBgm(BgmName, fadesecondtime);
            }
        }

        /// <summary>
        /// Order matters here. The instance is stored before anything that could reach it, the
        /// cameras and audio are set up, Global is initialized, and then the states are built and
        /// the title is entered. That entry runs StateTitle.Enter before Start has created the
        /// player UI.
        /// </summary>
        private void Awake()
		{
            OT.view.InitView();
            SceneManager.GetInstance().SetScreenOrientation(OT.view.camera, ScreenOrientation.Portrait, true, false, false, false);
			Application.targetFrameRate = 60;

           
            m_Instance = this;

			// The main and front cameras use the fixed 480x800 aspect. The wall camera takes x and
			// width from the real screen, and y and height from the main camera, with the height
			// clamped to 0..1.
			m_FillCamera.rect = SceneManager.GetInstance().calcAspect( Screen.width , Screen.height);
			m_FrontCamera.rect = SceneManager.GetInstance().calcAspect( 480.0f , 800.0f);
			m_MainCamera.rect = SceneManager.GetInstance().calcAspect( 480.0f , 800.0f);
			Rect baseRect = SceneManager.GetInstance().calcAspect( Screen.width , Screen.height);
			m_WallCamera.rect = new Rect( baseRect.x , m_MainCamera.rect.y , baseRect.width , Mathf.Clamp( m_MainCamera.rect.height , 0.0f , 1.0f) );

            i_InitializeAudio();

            //GlobalArea初期化
            Global.GetInstance().Initialize();

            // The states are created once here and kept for the app's lifetime; i_ChangeState only
            // calls Exit and Enter on them.
            IState[] states =  new IState[]
                {
                      new StateTitle(),      //オプションはタイトルステートで実装
                      new StateMiniGameAllCtrl(),
                };
                // The array is indexed by (int)eGameState. Its slots must stay in enum order:
                // eTitle at 0 and eMainGame at 1. eMax is not a real state: it is their count.
                State = new  IState[(int)eGameState.eMax];
                for( int i = 0; i < states.Length; i ++){
                State[i] = states[i];
                }

                // The title state is entered directly, without an Exit call, because no state was
                // active yet.
                m_GameState = eGameState.eTitle;
                State[(int)m_GameState].Enter();

		}

        /// <summary>
        /// Defaults to the enum's first value, eMAINGAME_MODE, so Update runs the title's Exec from
        /// the first frame.
        /// </summary>
        eMODE_STATE m_Mode;
        eMODE_STATE m_PrevMode;

        /// <summary>
        /// Keeps one level of history. The screen saver and the coin charge window use m_PrevMode
        /// to decide where to return.
        /// </summary>
        void i_ChageGameMode(eMODE_STATE state) { m_PrevMode = m_Mode; m_Mode = state; }

		/// <summary>
		/// Each window is created by its i_ shift method and destroyed by Update when that mode
		/// ends.
		/// </summary>
		ChargeWindowManager m_ChargeWindow;
        CoinChargeWindow m_CoinChargeWindow;
        HeartLostWindowManager m_HeartLostWindow;
		PassbookWindow m_PassBookManager;
        CommonWindowManager m_CommonWindow;
        CutinScreenSaver m_ScreenSaver;
        /// <summary>
        /// Set by the passbook's map button in the title and when a continue ends the game. The
        /// title reads it in cases 0, 21 and 5050, and clears it in 5009, 5055 and 21, as well as
        /// on the passbook's back button.
        /// </summary>
        bool m_isShortCutStart;
        int m_PrevClearStageNumber;
        /// <summary>
        /// True while the passbook waits for a fade before forcing the title state.
        /// </summary>
        bool m_isPassBookFadeWait;

		/// <summary>
		/// The shared UI objects are created here, after Awake. The CommonPetData getInstance
		/// results are discarded.
		/// </summary>
		void Start()
		{
            Singleton<MainResourceManager>.instance.CreateComponent<WallPaperObject>("Component/WallPaperObject");
            Singleton<MainResourceManager>.instance.CreateComponent<DebugDataSaver>("Component/DebugDataSaver");
            Singleton<MainResourceManager>.instance.CreateComponent<DebugDataSaverAlpha>("Component/DebugDataSaverAlpha");
            COMMON.CommonPetData.getInstance();
			m_PlayerUI = Singleton<MainResourceManager>.instance.CreateComponent<PlayerUI>("Component/PlayerUI");

            COMMON.CommonPetData.getInstance();
		}

		/// <summary>
		/// Audio is updated every frame in every mode. The state's Exec and the screen-saver timer
		/// run only in eMAINGAME_MODE; the other modes poll their own window.
		/// </summary>
		void Update()
		{

            Singleton<AudioManager>.instance.Update();

            switch (m_Mode)
            {
                case eMODE_STATE.eMAINGAME_MODE:
                        State[(int)m_GameState].Exec();
                        i_ScreenSaverChecker();
                    break;

                // When the charge window ends by asking for a coin charge, the coin charge window
                // opens next. A plain end returns to the game.
                case eMODE_STATE.eCHARGE_ACTION:
                    if (m_ChargeWindow.isEndActionOrderShitCharge())
                    {
                        GameObject.DestroyObject(m_ChargeWindow.gameObject);
                        i_CoinChargeModeShift(false);
                    }
                    else if (m_ChargeWindow.isEndAction()){
                        GameObject.DestroyObject(m_ChargeWindow.gameObject);
                        i_ChageGameMode(eMODE_STATE.eMAINGAME_MODE); }
                        else
                        {
                            //チャージ中でもセーバー出たらヤバいので
                            i_ScreenSaverChecker();
                        }
                    break;
                // The coin charge goes back to the heart-lost window when it was opened from
                // there. Example: heart lost leads to coin charge, and closing coin charge reopens
                // the heart-lost window.
                case eMODE_STATE.eCOIN_CHARGE_ACTION:

                    if (m_CoinChargeWindow.isEndAction())
                    {
                        GameObject.DestroyObject(m_CoinChargeWindow.gameObject);

                        if (m_PrevMode == eMODE_STATE.eLOST_HEART_MODE)
                        {
                            i_EmptyModeShift();
                        }
                        else
                        {
                            i_ChageGameMode(eMODE_STATE.eMAINGAME_MODE);
                        }
                    }
                    else {
                        i_ScreenSaverChecker();
                    }

                    break;

                // The heart-lost window picks the next mode. Anything other than the main mode
                // opens coin charge, which records eLOST_HEART_MODE as its previous mode.
                case eMODE_STATE.eLOST_HEART_MODE:
                    if (m_HeartLostWindow.isEnd()){

                        if (m_HeartLostWindow.GetNextMode() == eMODE_STATE.eMAINGAME_MODE)
                        {
                            i_ChageGameMode(eMODE_STATE.eMAINGAME_MODE);
                        }
                        else
                        {
                            i_CoinChargeModeShift(false);
                        }

                        GameObject.DestroyObject(m_HeartLostWindow.gameObject);
                    }
                    else
                    {
                        i_ScreenSaverChecker();
                    }
                    break;

                // Back returns to the game. The map button, used outside the title, fades,
                // destroys the passbook and forces the title state, which opens the map because
                // the previous state is eMainGame. In the title it sets m_isShortCutStart instead
                // and resumes Exec.
                case eMODE_STATE.ePASSBOOK_MODE:
                    if (m_isPassBookFadeWait)
                    {
                        if (SceneManager.GetInstance().IsFinishFade())
                        {
                            GameObject.DestroyObject(m_PassBookManager.gameObject);
                            i_ChangeState(eGameState.eTitle);// 強制状態遷移
                            i_ChageGameMode(eMODE_STATE.eMAINGAME_MODE);
                            m_isPassBookFadeWait = false;
                        }
                    }
                    else {
                        if (m_PassBookManager.TouchBackButton())
                        {
                            m_isShortCutStart = false;
                            GameObject.DestroyObject(m_PassBookManager.gameObject);
                            i_ChageGameMode(eMODE_STATE.eMAINGAME_MODE);
                        }
                        if (m_PassBookManager.TouchMapBackButton())
                        {
                            if (m_GameState != eGameState.eTitle)
                            {
                                //フェードアウトしてから戻る
                                m_isPassBookFadeWait = true;
                                SceneManager.GetInstance().StartFadeIn();
                            }
                            else {
                                m_isShortCutStart = true;
                                GameObject.DestroyObject(m_PassBookManager.gameObject);
                                i_ChageGameMode(eMODE_STATE.eMAINGAME_MODE);
                            }
                        }
                    }

                    break;
                // Coin charge is special-cased because its window must be created through
                // i_CoinChargeModeShift. Any other next mode is set directly, without creating a
                // window.
                case eMODE_STATE.eCOMMON_WINDOW_MODE:
                    if (m_CommonWindow.isEnd())
                    {
                        GameObject.DestroyObject(m_CommonWindow.gameObject);

                        if (m_CommonWinModeNextState == eMODE_STATE.eCOIN_CHARGE_ACTION)
                        {
                            i_CoinChargeModeShift(false); 
                        }else i_ChageGameMode(m_CommonWinModeNextState);
                    }
                    else { i_ScreenSaverChecker(); }
                    break;

                // A completed ad is logged and adds one coin. Any ad end returns to the game.
                case eMODE_STATE.eADS_MODE:
                    if (AdsManager.isAdsEnd())
                    {
                        if (AdsManager.isResult())
                        {
                            //ここで加算処理
                            AnalyticsManager.GetInstance().m_GAManager.PostMessage(GAManager.ePostMessageType.ePOST_ADS_PUSH_COUNT, "右上の広告");
                            Global.GetInstance().AddCoin(false, 1);
                        }
                        else {
                        }

                        AdsManager.AdsEndHandling();
                        i_ChageGameMode(eMODE_STATE.eMAINGAME_MODE);
                    }
                    break;
                // Returns to the mode that was active when the saver appeared. Its window object
                // was not destroyed, so it continues.
                case eMODE_STATE.eCUTIN_SCREEEN_SAVER:
                    if (m_ScreenSaver.TouchCloseButton())
                    {
                        GameObject.DestroyObject(m_ScreenSaver.gameObject);
                        i_ChageGameMode(m_PrevMode);
                    }
                    break;

            }
		}

        /// <summary>
        /// Opens the charge window and switches the mode; the caller's sequence is frozen from the
        /// next frame.
        /// </summary>
        public void i_ChargeModeShift()
        {
            m_ChargeWindow = Singleton<MainResourceManager>.instance.CreateComponent<ChargeWindowManager>("Component/ChargeWindowManager");
            i_ChageGameMode(eMODE_STATE.eCHARGE_ACTION);
        }

        /// <summary>
        /// The static first-item flag is set before the window is created, so the new window sees
        /// it.
        /// </summary>
        public void i_CoinChargeModeShift( bool isItemStart = false )
        {
            CheatChecker.GetInstance().SetCommnad(CheatChecker.eCommand.eSHOP);
            if (isItemStart) {
                CoinChargeWindow.m_isFirstItem = true;
            }
            m_CoinChargeWindow = Singleton<MainResourceManager>.instance.CreateComponent<CoinChargeWindow>("Component/CoinChargeWindow");
            i_ChageGameMode(eMODE_STATE.eCOIN_CHARGE_ACTION);
        }

        /// <summary>
        /// Opens the heart-lost window used whenever a heart is needed and none is available.
        /// </summary>
        public void i_EmptyModeShift()
        {
            m_HeartLostWindow = Singleton<MainResourceManager>.instance.CreateComponent<HeartLostWindowManager>("Component/HeartLostWindowManager");
            i_ChageGameMode(eMODE_STATE.eLOST_HEART_MODE);
        }

        /// <summary>
        /// Opens the passbook over the current state. Update handles its back and map buttons.
        /// </summary>
        public void i_PassBookModeShift()
        {
            CheatChecker.GetInstance().SetCommnad(CheatChecker.eCommand.ePASSBOOK);
            m_PassBookManager = Singleton<MainResourceManager>.instance.CreateComponent<PassbookWindow>("Component/PassbookWindow");
            i_ChageGameMode(eMODE_STATE.ePASSBOOK_MODE);
        }

        /// <summary>
        /// Mode applied when the common window closes, set by i_CommonWindowModeShift.
        /// </summary>
        eMODE_STATE m_CommonWinModeNextState;

        /// <summary>
        /// Shows a one-line window with the given text and close-button label, then switches to
        /// nextState when it closes.
        /// </summary>
        public void i_CommonWindowModeShift(string windowtext, string closebuttontext, eMODE_STATE nextState = eMODE_STATE.eMAINGAME_MODE)
        {
            m_CommonWinModeNextState = nextState;
            m_CommonWindow = Singleton<MainResourceManager>.instance.CreateComponent<CommonWindowManager>("Component/CommonWindowManager");
            m_CommonWindow.SetText(windowtext, closebuttontext);
            i_ChageGameMode(eMODE_STATE.eCOMMON_WINDOW_MODE);
        }

        /// <summary>
        /// The title state object persists, so this flag waits until the next title entry and is
        /// cleared there.
        /// </summary>
        public void i_GateShortCutSwitch()
        {
           StateTitle title = (StateTitle)State[(int)eGameState.eTitle];
           title.isShortCutGate = true;
        }

        /// <summary>
        /// Reads the play state's free-play flag for the map's stage check.
        /// </summary>
        public bool i_CheckNoUseHeart()
        {
            StateMiniGameAllCtrl mainGame = (StateMiniGameAllCtrl)State[(int)eGameState.eMainGame];
            return mainGame.m_isNoUseHeart;

        }

        /// <summary>
        /// Returns -10 until a game has been paid for.
        /// </summary>
        public int i_GetPrevPlayStageNumber()
        {
            StateMiniGameAllCtrl mainGame = (StateMiniGameAllCtrl)State[(int)eGameState.eMainGame];
            return mainGame.m_NowPlayingStageNumber;
        }

        /// <summary>
        /// Logs the view and starts the ad immediately; eADS_MODE then waits for it to end.
        /// </summary>
        public void i_ADSModeShift()
        {
            AnalyticsManager.GetInstance().m_GAManager.PostMessage(GAManager.ePostMessageType.ePOST_ADS_VIEW_COUNT, "右上の広告");
            AdsManager.GetInstance().AdsPrint( AdsManager.ePrintType.ePrintType_Normal, false);
            i_ChageGameMode(eMODE_STATE.eADS_MODE);
        }

        /// <summary>
        /// Called from the idle check. The mode change records the current mode so the saver can
        /// return to it.
        /// </summary>
        public void i_ScreenSaverShift()
        {
            m_ScreenSaver = Singleton<MainResourceManager>.instance.CreateComponent<CutinScreenSaver>("Component/CutinScreenSaver");  
            i_ChageGameMode(eMODE_STATE.eCUTIN_SCREEEN_SAVER);
        }

        /// <summary>
        /// The idle check is on by default. The tutorial, play and Exit paths turn it off and on.
        /// </summary>
        bool m_isCutinCheck = true;
        float m_CutinTimer = 0f;
        /// <summary>
        /// Every call restarts the idle timer, so re-enabling the check needs a full idle period
        /// before the saver appears.
        /// </summary>
        public void i_SetEnableScreenSaverMode(bool isEnable)
        {
            m_isCutinCheck = isEnable;
            m_CutinTimer = 0f;
        }

        /// <summary>
        /// Any press, hold or release of button 0 resets the idle timer. Otherwise it grows by 62.5
        /// per second, and 10 * 60 * 2 = 1200 units, about 19.2 seconds, opens the saver. Only the
        /// modes whose Update branch calls this method count idle time.
        /// </summary>
        public void i_ScreenSaverChecker()
        {

            if (!m_isCutinCheck)
            {
                return;
            }

            if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
            {
                m_CutinTimer = 0;
                return;
            }

            m_CutinTimer += Time.deltaTime * 62.5f;
            if (m_CutinTimer >= 10f * 60f * 2f)
            {
                m_CutinTimer = 0;
                i_ScreenSaverShift();
            }
        }

	}
}
