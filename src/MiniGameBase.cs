/*
 * Base MonoBehaviour for a mini-game that owns one MiniGameTotal component and forwards most
 * start-window, stop-window, telop and result calls to it. InitAwake must run before any other
 * instance method, because it is the only place that sets m_MiniGameTotalCtrl and m_HighScoreDate.
 * The nested HighScoreDate keeps one high score and one play count per game ID, plus a special
 * score and a reset time. It loads through the Save singleton when constructed, saves itself when
 * a score is rewritten, and serializes in a fixed binary layout. Subclasses supply the game loop
 * by overriding the virtual methods at the end.
 */
using UnityEngine;

public class MiniGameBase : MonoBehaviour
{
    /// <summary>
    /// The state is stored by SetResultProductionStart and read back through GetFinishState.
    /// </summary>
    public enum eFinishState
    {
        eFinish,///FINISH達成
        eGreat,///GREAT達成
        eGAMEOVER,///ゲームオーバー
        eTIME_OUT,///タイムアップ
    };
    /// <summary>
    /// ハイスコア類データ
    /// </summary>
    public class HighScoreDate : CommonTypes.IBinarySaveAble
    {
        /// <summary>
        /// Indexed by (int)Consts.eMiniGameIDs. The constructor sizes it to 21, so any ID cast
        /// outside 0..20 throws IndexOutOfRangeException.
        /// </summary>
        private int[] HighScore;///ハイスコア
        /// <summary>
        /// Uses the same indexing as HighScore. AddPlayCount does not save by itself, so an
        /// increment is written out when a later RewriteHighScore or RewriteSpecialScore saves the
        /// whole object.
        /// </summary>
        private int[] m_PlayCount;///プレイした件数
        private int m_SpecialHighScore;
        /// <summary>
        /// Midnight of the day the scores were last cleared. CheckHighScoreReset compares the
        /// current time with this value plus one day.
        /// </summary>
        private System.DateTime m_HighScoreResetTime;

        /// <summary>
        /// Both arrays are allocated before loading, because ReadBinary and FirstGameInit fill them
        /// in place by looping over their Length.
        /// </summary>
        public HighScoreDate()
        {
            HighScore = new int[21];
            m_PlayCount = new int[21];
            i_LoadHighData();
        }
        /// <summary>
        /// ハイスコアを取得する
        /// </summary>
        /// <param name="id">各ミニゲームのID</param>
        /// <returns>id指定したミニゲームのハイスコア</returns>
        public int GetHighScore(Consts.eMiniGameIDs id)
        {
            return HighScore[(int)id];
        }
        public int GetSpecialScore()
        {
            return m_SpecialHighScore;
        }

        /// <summary>
        /// ハイスコアを変更する
        /// </summary>
        /// <param name="id">各ゲームのID</param>
        /// <param name="Score">保留ハイスコア</param>
        public void RewriteHighScore(Consts.eMiniGameIDs id, int Score)
        {
            // The score is written without any comparison, so the caller must decide whether it
            // beats the record. The save writes the whole object, including the current play
            // counts.
            HighScore[(int)id] = Score;
            i_SaveHighScoreData();
        }
        /// <summary>
        /// ハイスコア変更
        /// </summary>
        public void RewriteSpecialScore(int Score)
        {
            m_SpecialHighScore = Score;
            i_SaveHighScoreData();
        }

        /// <summary>
        /// プレイ回数加算
        /// </summary>
        /// <param name="id">ゲームID</param>
        public void AddPlayCount(Consts.eMiniGameIDs id)
        {
            // Only memory changes here. No save is triggered.
            m_PlayCount[(int)id]++;
        }
        /// <summary>
        /// プレイ回数取得
        /// </summary>
        public int GetPlayCount(Consts.eMiniGameIDs id)
        {
            return m_PlayCount[(int)id];
        }
        /// <summary>
        /// リセットタイムチェック
        /// </summary>
        public void CheckHighScoreReset()
        {
            // The time comes from TimeManager rather than from System.DateTime.Now.
            System.DateTime currentTime = TimeManager.GetInstance().m_Time;

            // Example: if the reset time is midnight of day D, a check at 23:59 on D does nothing,
            // but any time from 00:00 on D+1 onward clears the scores. A reset time left at the
            // default DateTime makes the first check clear them.
            if (currentTime >= m_HighScoreResetTime.AddDays(1))
            {
                // Only the scores and the special score are cleared; play counts are kept. Nothing
                // is saved here, so the cleared values persist only when a later save runs.
                for (int i = 0; i < HighScore.Length; i++)
                {
                    HighScore[i] = 0;
                }
                m_SpecialHighScore = 0;
                // The stored time is cut back to midnight, so the next reset falls at the
                // following midnight no matter what hour this check ran. A check at 15:00 on D+1
                // stores 00:00 on D+1.
                m_HighScoreResetTime = new System.DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 0, 0, 0);
            }
        }


        private void i_SaveHighScoreData()
        {
            Singleton<CommonUtil.Save>.instance.WriteHighScore(this);
        }
        private void i_LoadHighData()
        {
            Singleton<CommonUtil.Save>.instance.LoadHighScore(this);
        }

        /// <summary>
        /// Zeroes every score and play count and starts the daily reset window at today's midnight.
        /// ReadBinary calls it when the app version has changed.
        /// </summary>
        public void FirstGameInit()
        {
            for (int i = 0; i < HighScore.Length; i++)
            {
                HighScore[i] = 0;
                
            }
            for (int j = 0; j < m_PlayCount.Length; j++)
            {
                m_PlayCount[j] = 0;
            }
            m_SpecialHighScore = 0;

            System.DateTime currentTime = TimeManager.GetInstance().m_Time;
            m_HighScoreResetTime = new System.DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 0, 0, 0);
        }

        /// <summary>
        /// The layout is 21 scores, then 21 play counts, each an Int32, then the special score as
        /// an Int32 and the reset time as an Int64: 180 bytes in total. i_ReadBinary must read in
        /// exactly this order.
        /// </summary>
        public void WriteBinary(System.IO.BinaryWriter bw)
        {
            //ハイスコア各種
            for (int i = 0; i < HighScore.Length; i++)
            {
                bw.Write(HighScore[i]);
            }
            for (int i = 0; i < m_PlayCount.Length; i++)
            {
                bw.Write(m_PlayCount[i]);
            }
            bw.Write(m_SpecialHighScore);
            bw.Write(m_HighScoreResetTime.ToBinary());
        }

        public void ReadBinary(System.IO.BinaryReader br, CommonTypes.FileHeader header)
        {
            // After a version change the stored bytes are not read at all, and the reader is left
            // unadvanced. Saved scores and counts are discarded in favour of fresh values.
            if (header.isChangedAppVersion == true)
            {
                FirstGameInit();
            }
            else
            {
                i_ReadBinary(br, header);
            }

        }

        /// <summary>
        /// The order mirrors WriteBinary. If the stream holds fewer than 180 bytes, BinaryReader
        /// throws EndOfStreamException partway through, leaving earlier fields already overwritten.
        /// </summary>
        private void i_ReadBinary(System.IO.BinaryReader br, CommonTypes.FileHeader header)
        {
            for (int i = 0; i < HighScore.Length; i++)
            {
                HighScore[i] = br.ReadInt32();
            }
            for (int i = 0; i < m_PlayCount.Length; i++)
            {
                m_PlayCount[i] = br.ReadInt32();
            }
            m_SpecialHighScore = br.ReadInt32();
            // DateTime.FromBinary restores both the ticks and the Kind written by ToBinary.
            m_HighScoreResetTime = System.DateTime.FromBinary(br.ReadInt64());
        }
    }
    #region 変数
    /// <summary>
    /// Dereferenced by nearly every public method below, so calling them before InitAwake throws
    /// NullReferenceException.
    /// </summary>
    private MiniGameTotal m_MiniGameTotalCtrl;
    public OTSprite m_StopButton;///念のため

    /// <summary>
    /// The attribute keeps Unity from serializing this public field or showing it in the inspector.
    /// </summary>
    [System.NonSerialized]
    public int m_PlayPrice;
    private HighScoreDate m_HighScoreDate;
    private Consts.eMiniGameIDs m_MiniGameId;
    /// <summary>
    /// Returned by CheckSucccess. It is set by subclasses, since nothing in this class assigns it.
    /// </summary>
    protected bool m_isSuccess;///成功したか失敗したか
    protected bool m_isSpecialScore;
    private int m_HighScoreBonusBonus;///ハイスコア突破ボーナス
    private int m_MostHighScore;///最高記録
    private eFinishState m_FinishState;

    #endregion 変数
    #region 公開関数
    /// <summary>
    /// MiniGameTotalやHighScoreの生成,初期化やミニゲームそれぞれのIDとの接続
    /// </summary>
    /// <param name="MiniGameIds">それぞれのミニゲームのID</param>
    public void InitAwake(Consts.eMiniGameIDs MiniGameIds)
    {
        // The component is created from a resource path and parented under this object, so it
        // moves with this game's object and is destroyed with it.
        m_MiniGameTotalCtrl = Singleton<MAIN.MainResourceManager>.instance.CreateComponent<MiniGameTotal>("Component/MiniGameTotal");
        m_MiniGameTotalCtrl.gameObject.transform.parent = this.gameObject.transform;
        m_MiniGameId = MiniGameIds;
        m_HighScoreDate = new HighScoreDate();
        // Stale scores from an earlier day are cleared before AwakeAction receives the data, so
        // the window never shows yesterday's record.
        m_HighScoreDate.CheckHighScoreReset();
        m_MiniGameTotalCtrl.AwakeAction(m_MiniGameId, m_HighScoreBonusBonus, m_HighScoreDate, m_MostHighScore);
    }
    /// <summary>
    /// メニュー画面で使ってたしいろんなミニゲームでも使うらしいので残しておく
    /// </summary>
    public void UpdateStartWindowItemNumberText()
    {
        m_MiniGameTotalCtrl.UpdateStartWindowItemNumberText();
    }
    public int TouchChargeItemButton()
    {
        return m_MiniGameTotalCtrl.TouchChargeItemButton();
    }
    /// <summary>
    /// ウィンドウのテキストを変更.ミニゲームの開始前に起動することを前提とする
    /// </summary>
    /// <param name="title">読み込んだタイトルテキスト</param>
    /// <param name="PaiNum">読み込んだ上手に出来た数テキスト</param>
    /// <param name="TimeNum">読み込んだ所要時間テキスト</param>
    /// <param name="SyodanNum">難易度テキスト</param>
    /// <param name="buttonText">スタートウィンドウ表示時のボタンテキスト</param>
    public void SetStartWindowText(string title, int PaiNum, int TimeNum, int SyodanNum, string buttonText, int SP_NUM, int SP_COUNT, int PLAY_VALUE)
    {
        m_MiniGameTotalCtrl.SetStartWindowText(title, PaiNum, TimeNum, SyodanNum, buttonText, SP_NUM, SP_COUNT, PLAY_VALUE);
    }
    /// <summary>
    /// スペシャルスコアかどうかを設定する
    /// </summary>
    /// <param name="isSpecial">true : スペシャルスコア</param>
    public void SetSpecialScore(bool isSpecial)
    {
        m_isSpecialScore = isSpecial;
    }



    /// <summary>
    /// フィニッシュボタンが起動可能状態かチェック
    /// </summary>
    /// <returns>true : ゲームクリア成功,失敗</returns>
    public bool CheckSucccess()
    {
        return m_isSuccess;
    }

    /// <summary>
    /// プレイ回数を返すよ
    /// </summary>
    public int GetPlayCount()
    {
        return m_HighScoreDate.GetPlayCount(m_MiniGameId);
    }
    /// <summary>
    /// プレイ回数をプラス1
    /// </summary>
    public void AdvancePlayCount()
    {
        m_HighScoreDate.AddPlayCount(m_MiniGameId);
        // Besides counting the play, this hides the window through its alpha.
        m_MiniGameTotalCtrl.SetWindowAlphaVisible(false);
    }

    /// <summary>
    /// ゲーム一色を作る途中で使うとこ
    /// </summary>
    /// <returns>false :　もし演出が途中のままだった時</returns>
    public bool FinishTelopAction()
    {
        return m_MiniGameTotalCtrl.FinishTelopAction();
    }

    /// <summary>
    /// スタートウィンドウの左ボタン
    /// </summary>
    public bool TouchLeftButton()
    {
        return m_MiniGameTotalCtrl.TouchLeftButton();
    }

    /// <summary>
    /// スタートウィンドウの右ボタン
    /// </summary>
    public bool TouchRightButton()
    {
        return m_MiniGameTotalCtrl.TouchRightButton();
    }
    /// <summary>
    /// ゲーム中に止まっているオブジェクトが起動させるウィンドウのボタン
    /// </summary>
    public bool TouchMenuButton()
    {
        return m_MiniGameTotalCtrl.TouchMenuButton();
    }
    /// <summary>
    /// ゲーム中のウィンドウの左ボタン
    /// </summary>
    public bool TouchStopWindowLeftButton()
    {
        return m_MiniGameTotalCtrl.TouchStopWindowLeftButton();
    }
    /// <summary>
    /// 〃の右ボタン
    /// </summary>
    public bool TouchStopWindowRightButton()
    {
        return m_MiniGameTotalCtrl.TouchStopWindowRightButton();
    }
    /// <summary>
    ///〃の閉じるボタン
    /// </summary>
    public bool TouchStopWindowCloseButton()
    {
        // Always returns false; the close button is not forwarded to MiniGameTotal.
        return false;
    }
    /// <summary>
    /// スタートウィンドウの開始ボタン
    /// </summary>
    public bool TouchStartWindowCheckButton(bool isFreeHeart = false)
    {
        return m_MiniGameTotalCtrl.TouchStartWindowCheckButton(isFreeHeart);
    }
    /// <summary>
    /// スタートウィンドウの閉じるボタン
    /// </summary>
    public bool TouchStartWindowCloseButton()
    {
        return m_MiniGameTotalCtrl.TouchStartWindowCloseButton();
    }

    /// <summary>
    /// スタート時スキップ
    /// </summary>
    public bool TouchAdsButton()
    {
        ///とりあえず起動をなくす
        return false;
    }
    /// <summary>
    /// ストップボタンのタッチ判定
    /// </summary>
    /// <returns>true : ストップボタンが押された</returns>
    public bool TouchStopButton()
    {
        // The pointer is read in OT world space so it can be hit-tested against the sprite's
        // bounds.
        Vector2 mousePos = OT.view.mouseWorldPosition;

        if (Utility.JudgementUtility.JudgementPointToSprite(mousePos, m_StopButton))
        {
            // While the button is held over the sprite, it shows the touch tint.
            if (Input.GetMouseButton(0))
            {
                
                m_StopButton.tintColor = Consts.TOUCH_COLOR;

            }
            // The method returns true only on the frame the mouse button is released over the
            // sprite, after playing the confirm sound and restoring the tint.
            if (Input.GetMouseButtonUp(0))
            {
                Singleton<AudioManager>.instance.playSe2("TOUCH_YES");
                m_StopButton.tintColor = Consts.DEFAULT_COLOR;
                return true;
            }
        }
        else
        {
            // Moving off the sprite restores the default tint, so a press that drifts away neither
            // stays highlighted nor counts as a touch.
            m_StopButton.tintColor = Consts.DEFAULT_COLOR;
        }
        return false;
    }

    /// <summary>
    /// 現在のゲーム状態の取得
    /// </summary>
    public eFinishState GetFinishState()
    {
        return m_FinishState;
    }
    /// <summary>
    /// リザルトの数値表示
    /// </summary>
    public void SetResultProductionStart(int Score, int BonusScore, int time, int cleartime, eFinishState state)
    {
        // The state is stored before forwarding, so GetFinishState reports the latest result even
        // while the result animation is still running.
        m_FinishState = state;
        m_MiniGameTotalCtrl.SetResultProductionStart(Score, BonusScore, time, cleartime, state, m_isSpecialScore);
    }
    public void SetResultTextNumbers(int Level, int time, int nConcent, int Memory, int BrainAge, bool isStageClear, int AtoScon, int spaceTime, int getcoinnum)
    {
        m_MiniGameTotalCtrl.SetResultTextNumbers(Level, time, nConcent, Memory, BrainAge, isStageClear, AtoScon, spaceTime, getcoinnum);
    }

    public bool ResultProduction()
    {
        return m_MiniGameTotalCtrl.ResultProduction();
    }
    //!< 脳トレ専用
    public bool isAdsCheck()
    {
        // This delegates to TouchAdsButton, which always returns false, so this check is never
        // true.
        return TouchAdsButton();
    }

    public void SetAdsAttack()
    {
        m_MiniGameTotalCtrl.SetAdsAttack();
    }

    /// <summary>
    /// 脳トレ専用
    /// </summary>
    public bool AdsProduction()
    {
        return m_MiniGameTotalCtrl.AdsProduction();
    }

    public void SetResultWindowVisible(bool isVis)
    {
        m_MiniGameTotalCtrl.SetResultWindowVisible(isVis);
    }

    public void FrakeStop()
    {
        m_MiniGameTotalCtrl.FrakeStop();
    }
    /// <summary>
    /// ゲーム一色の〜終了をセット
    /// </summary>
    public void SetBaseTelopFinishAction(eFinishState state)
    {
        m_MiniGameTotalCtrl.SetTelopOnlyActionSet(state);
    }
    /// <summary>
    /// ゲーム一色の演出
    /// </summary>
    public bool BaseTelopPnlyAction()
    {
        return m_MiniGameTotalCtrl.ActionTelopOnly();
    }
    ///表示フラグはすでに切り替わってるから、値のセットをここで行い、次のアクションに移ってください
    public void SetStopWindowFirstAction()
    {
        m_MiniGameTotalCtrl.SetStopWindowFirstAction();
    }
    /// <summary>
    /// ゲーム中のメニューウィンドウ,プレイしますか？で使用
    /// </summary>
    public bool StopWindowOpenAction()
    {
        return m_MiniGameTotalCtrl.StopWindowOpen();
    }
    /// <summary>
    /// 同上
    /// </summary>
    public bool StopWindowCloseAction()
    {
        return m_MiniGameTotalCtrl.StopWindowClose();
    }


    public void SetStartWindowFirstAction()
    {
        m_MiniGameTotalCtrl.SetStartWindowFirstAction();
    }
    public bool StartWindowOpenAction()
    {
        return m_MiniGameTotalCtrl.StartWindowOpen();
    }
    public bool StartWindowCloseAction()
    {
        return m_MiniGameTotalCtrl.StartWindowClose();
    }



    /// <summary>
    /// 開始時スタートウィンドウのアクション
    /// </summary>
    public virtual void Initialize(bool isNext = false)
    {
        // Each virtual below only logs and pauses the editor with Debug.Break, and the bool ones
        // return false. Every concrete mini-game must override all of them.
        Debug.Log("上書きできてないんだよなぁ");
        Debug.Break();
    }
    public virtual void ExecUpdate()
    {
        Debug.Log("上書きできてないんだよなぁ");
        Debug.Break();
    }

    public virtual bool isEndStartWindowAction()
    {
        Debug.Log("上書きできてないんだよなぁ");
        Debug.Break();
        return false;
    }
    /// <summary>
    /// ミニゲーム終了時
    /// </summary>
    public virtual bool isEndGame()
    {
        Debug.Log("上書きできてないんだよなぁ");
        Debug.Break();
        return false;
    }
    public virtual bool isStopGame()
    {
        Debug.Log("上書きできてないんだよなぁ");
        Debug.Break();
        return false;
    }
    /// <summary>
    /// ミニゲーム終了時使用済みオブジェクトを削除するのに使う
    /// </summary>
    public virtual void DestroyUsedObject()
    {
        Debug.Log("上書きできてないんだよなぁ");
        Debug.Break();
    }
    /// <summary>
    /// It reports false unless a subclass overrides it.
    /// </summary>
    public virtual bool isConitnue()
    {
        Debug.Log("上書きできてないんだよなぁ");
        Debug.Break();
        return false;
    }
    /// <summary>
    /// A subclass decides how addTime changes its own timer.
    /// </summary>
    public virtual void AddTime(int addTime)
    {
        Debug.Log("上書きできてないんだよなぁ");
        Debug.Break();
    }

    #endregion 公開関数


}
