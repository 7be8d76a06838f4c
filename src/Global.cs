/*
 * Holds the persistent player state as a singleton: hearts and coins (each split into earned and
 * charged amounts), stage clear flags, tutorial bit flags, charge item stock, money with a
 * passbook log, a stage-gate timer and audio mute flags. WriteBinary and ReadBinary store these in
 * one fixed order through IBinarySaveAble. Initialize loads the data, and pause or quit saves it.
 * Update runs every frame, adding one heart each time m_HeartTime passes and ending the gate timer
 * once its end time is reached.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using CommonTypes;
using COMMON;

public class Global : MonoBehaviour , IBinarySaveAble
{
    /// <summary>
    /// Each value is a distinct bit, so several fit in the single int m_FirstTimeTutorialFlags;
    /// FIRST_WINDOW | NO2_TUTORIAL is 1 | 4 = 5.
    /// </summary>
    public enum eTUTORIAL_FLAG
    {
        FIRST_WINDOW    = 1 << 0, // 最初に表示された画面のチュートリアルをクリアしたか
        NO1_TUTORIAL    = 1 << 1, // ステージ１のチュートリアル	
        NO2_TUTORIAL    = 1 << 2, // ステージ２のチュートリアル	
        NO3_TUTORIAL    = 1 << 3, // ステージ３のチュートリアル	
        NO4_TUTORIAL    = 1 << 4, // ステージ４のチュートリアル	
        NO5_TUTORIAL    = 1 << 5, // ステージ５のチュートリアル	
        NO6_TUTORIAL    = 1 << 6, // ステージ６のチュートリアル	
        NO7_TUTORIAL    = 1 << 7, // ステージ７のチュートリアル	
        NO8_TUTORIAL    = 1 << 8, // ステージ８のチュートリアル	
        NO9_TUTORIAL    = 1 << 9, // ステージ９のチュートリアル	
        NOx_TUTORIAL    = 1 << 10, // NONEチュートリアル
    }

    /// <summary>
    /// Ordered log of money changes; balances are derived from list order, not stored.
    /// </summary>
    public class PassbookInfomation
    {
        /// <summary>
        /// 記録するやつらよ
        /// </summary>
        public List<infoamtion> m_list = new List<infoamtion>();

        public class infoamtion
        {
            public DateTime RecordTime = new DateTime();                                               // 記録された日付
            public string InOutName = String.Empty;                                                      // ガチャから出たか？ステージクリアー報酬か？ショップで購入した分か？お友達特典か？
            public long   m_GetValue = 0;   // かんじょう

            /// <summary>
            /// Builds "yy.MM.dd_name_amount": the year minus 2000 (not padded), then month and day
            /// padded to two digits. For a negative amount, the sign is written as "_-" and
            /// ChangeCurrency formats the absolute value.
            /// </summary>
            public string ReturnText()
            {
                if (m_GetValue < 0)
                {
                    return (RecordTime.Year - 2000).ToString() + "." + RecordTime.Month.ToString("00") + "." + RecordTime.Day.ToString("00") + "_" + InOutName + "_-" + Utility.StringsUtility.ChangeCurrency(Math.Abs(m_GetValue));
                }
                else
                {
                    return (RecordTime.Year - 2000).ToString() + "." + RecordTime.Month.ToString("00") + "." + RecordTime.Day.ToString("00") + "_" + InOutName + "_" + Utility.StringsUtility.ChangeCurrency(m_GetValue);
                }
            }
        }

        public PassbookInfomation()
        {

        }

        /// <summary>
        /// Appends without sorting, so the insertion order is the order that ReturnTrueText sums.
        /// </summary>
        public void MemoryPassBook(DateTime time, string inoutName, long GetValue)
        {
            infoamtion info = new infoamtion();
            info.RecordTime = time;
            info.InOutName = inoutName;
            info.m_GetValue = GetValue;

            m_list.Add(info);
        }

        /// <summary>
        /// 引数はリストナンバー、リストからデータを検索して、記入の日時、出入り、金額を一つの文字列に返す。
        /// </summary>
        /// <returns></returns>
        public string ReturnTrueText(int num)
        {
            // The balance is the sum of entries 0 through num inclusive. With values +100, -30,
            // +50 and num 1, the balance is 70, so the text ends in "_" plus ChangeCurrency(70). A
            // num outside the list makes the indexer throw.
            long balance = 0;

            for (int c = 0; c <= num; c++)
            {
                balance += m_list[c].m_GetValue;
            }

            return m_list[num].ReturnText() + "_" + Utility.StringsUtility.ChangeCurrency(balance);
        }
    }


    /// <summary>
    /// FirstGameInit sets this to a GUID in "N" format (32 hex digits, no hyphens); it is the first
    /// value written to the save.
    /// </summary>
    public string UniqueID;                                         // ユニークIDを作るのだ
    private static Global s_Instance = null;

    // 消えないやつ
    public bool m_isFirstStartApp;                 // 一度ゲームを起動してます
    public bool isBGMMuteFlg;                  // BGMミュートフラグ
    public bool isSFXMuteFlg;                  // SFXミュートフラグ  
    /// <summary>
    /// The total shown is earned plus charged; only the earned part is capped at START_HEART_NUM,
    /// by AddLife and by recovery.
    /// </summary>
    public int m_HeartNum {
        get { return _HeartNum + _ChargeHeartNum; }
    }
    /// <summary>
    /// Total coins, earned plus charged; UseCoin spends the charged part first.
    /// </summary>
    public int m_CoinNum {
        get { return _CoinNum + _ChargeCoinNum; }
    }
    private int _HeartNum;                                 // 現在のライフ数
    private int _ChargeHeartNum;                           // 課金でためたライフのぶん
    private int _CoinNum;                                  // 所持コイン（おゼゼ）
    private int _ChargeCoinNum;                            // 課金でためた所持コイン（おゼゼ）
    /// <summary>
    /// The moment the next earned heart is due; i_HeartTimeset advances or restarts it.
    /// </summary>
    private DateTime m_HeartTime;                               // 時刻
    /// <summary>
    /// Bit set of eTUTORIAL_FLAG values; SetFirstTimeTutotial only adds bits, and only
    /// FirstGameInit clears them.
    /// </summary>
    private int m_FirstTimeTutorialFlags;                          // 最初に表示された時のチュートリアル

    /// <summary>
    /// Indexed by stage number; CheckOpenStage pads it with false on demand.
    /// </summary>
    public List<bool> m_StageOpen = new List<bool>();                   // ステージ別クリアフラグ

    /// <summary>課金したアイテムのストックしてある数を格納するリスト</summary>
    private List<int> m_ChargeItemList = new List<int>();

    public DateTime m_AdsSpaceTime = new DateTime();                            // 広告の表示を制御するときの時間
    public long m_HaveMoney = 0;                                 // 所持金
    public PassbookInfomation m_PassBookInfomation = new PassbookInfomation();      // 通帳というかログ用
    //　ステージタイマー周りStageTime
    public bool isOpenTimer = false;
    public int m_OpenGateStageNum = 0;
    public DateTime m_OpenTime = new DateTime();
    public bool m_isGateTouchFlag = false;

    public DateTime m_PlayStartDate = new DateTime();                                // プレイ開始日

    public int m_SetPlanNumber = 0;                                // 何プランを選んだか
    public int m_StartWindowInformationNumber = 0;                           // スタート時の広告表示用の数字

    public int m_TempralySPNumSaver = 0;
    public bool m_firsttimercheck = false;


    /// <summary>
    /// Returns the index of the last true flag. [true, false, true] gives 2, while an empty list or
    /// one with no true flag gives 0, the same value as only stage 0 cleared.
    /// </summary>
    public int GetMostClearStageNumber() {
        int MostClearStageNumber = 0;
        for (int i = 0; i < m_StageOpen.Count; i++)
        {
            if (m_StageOpen[i])
                MostClearStageNumber = i;
        }
        return MostClearStageNumber;
    }

    public bool IsFirstTimeTutorial( eTUTORIAL_FLAG checkTutorial )
    {
        // Returns true if any bit of the argument is set, so a combined flag is true when at least
        // one of its stages is set.
        if((m_FirstTimeTutorialFlags & (int)checkTutorial) != 0)
            return true;
        return false;

    }

    public void SetFirstTimeTutotial( eTUTORIAL_FLAG checkTutorial )
    {
        m_FirstTimeTutorialFlags |= (int)checkTutorial;
    }

    //----------------------------------------------------------

    /// <summary>シングルトンインスタンスを取得</summary>
    /// <returns>シングルトンインスタンス</returns>
    public static Global GetInstance()
    {
        // Creates the object on first use; this does not load saved data, which Initialize does.
        if (s_Instance == null)
        {
            GameObject go = new GameObject("Global");
            s_Instance    = go.AddComponent<Global>();
        }
        return s_Instance;
    }

    //----------------------------------------------

    private void OnApplicationPause(bool pause)
    {
        // Saves only when the app is pausing; resuming does nothing.
        if (pause)
        {
            i_SaveGlobalData();
        }else {
        }
    }

    void OnApplicationQuit()
    {
        i_SaveGlobalData();
    }

    /// <summary>初期化時処理</summary>
    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    void Update()
    {
        // Heart recovery runs before the gate timer, once per frame.
        i_HeartRecoveryTimeCheck();
        i_TimerUpdate();
    }

    #region GlobalDateSaveAndLoad
    // 読んでみる
    private bool i_SafeReadBool(BinaryReader br)
    {
        // Any read failure, for example a stream that ends before the trailing fields, logs and
        // returns false instead of aborting the load. The reads after it then fall back to
        // defaults the same way.
        try {
            return br.ReadBoolean();
        }catch {
            Debug.Log("-BinaryRead- failed");
            return false;
        }
    }

    private long i_SafeReadLong(BinaryReader br)
    {
        try {
            // Same fallback as i_SafeReadBool, returning 0.
            return br.ReadInt64();
        }catch {
            Debug.Log("-BinaryRead- failed");
            return 0;
        }
    }

    private int i_SafeReadInt(BinaryReader br)
    {
        try {
            // Same fallback, returning 0; a failed count therefore yields an empty list in
            // i_ReadBinary.
            return br.ReadInt32();
        }catch {
            Debug.Log("-BinaryRead- failed");
            return 0;
        }
    }

    private string i_SafeReadString(BinaryReader br)
    {
        try {
        // Same fallback, returning an empty string.
        return br.ReadString ();
        }catch {
            Debug.Log("-BinaryRead- failed");
            return string.Empty;
        }
    }

    /// <summary>
    /// Resets everything to a new-player state without saving; the next pause or quit writes it.
    /// </summary>
    public void FirstGameInit()
    {
        UniqueID = System.Guid.NewGuid().ToString("N");

        m_isFirstStartApp = true;

        // Hearts start full. On the next frame m_HeartTime is already past, so i_HeartTimeset sees
        // full hearts and restarts the timer from now, while the clamp keeps the count at the
        // maximum.
        _HeartNum             = CommonPetData.getInstance().m_Config.START_HEART_NUM; // はーと的な
        _ChargeHeartNum       = 0;                                                       // ついんきゅ所持
        m_HeartTime           = DateTime.Now;                                            // かいふくかんかくはじめる
        m_StageOpen.Clear();
        m_FirstTimeTutorialFlags = 0;
        
        _CoinNum              = 0;                                                  // おかね
        _ChargeCoinNum        = 0;                                                  // 課金でためたおかね
      
        m_ChargeItemList.Clear();
        // AddChargeItem indexes by enum value, so a zeroed slot must exist for each item before
        // the calls below.
        const int ITEM_NUM = 4;
        for ( int c = 0; c < ITEM_NUM; c++ )
        {
            m_ChargeItemList.Add(0);
        }

        m_HaveMoney           = 0;
        m_PassBookInfomation  = new PassbookInfomation();

        isOpenTimer = false;
        m_OpenGateStageNum = 0;
        m_OpenTime = new DateTime();
        m_isGateTouchFlag = false;

        m_PlayStartDate = DateTime.Now;


        // 課金アイテムの初期値を入れる
        AddChargeItem(Consts.eCHARGE_ITEMs.eMASK, 1);       // マスク
        // Each item starts with 1, added onto the zeroed slot.
        AddChargeItem(Consts.eCHARGE_ITEMs.eHINT, 1);       // ヒント
        AddChargeItem(Consts.eCHARGE_ITEMs.eSHUFFLE, 1);    // シャッフル
        AddChargeItem(Consts.eCHARGE_ITEMs.eBOMB, 1);       // ばくはつ
    }

    /// <summary>
    /// Byteコードに書き出し
    /// </summary>
    /// <param name="bw"></param>
    public void WriteBinary( BinaryWriter bw ){

        // The write order here is the file format; i_ReadBinary reads the same sequence, so both
        // must change together. Fields appended at the end leave shorter files readable, because
        // the safe reads default the missing ones.
        bw.Write( UniqueID );
        bw.Write( _HeartNum );                                 // 現在のライフ数
        // ToBinary keeps the DateTime Kind, and ReadBinary restores it with FromBinary.
        bw.Write( m_HeartTime.ToBinary() );                         // 時刻
        bw.Write( _ChargeHeartNum );                           // 課金でためたライフのぶん
        bw.Write( _CoinNum );                                       // おゼゼ
        bw.Write( _ChargeCoinNum );                                // おゼゼ課金
        // The count comes before the flags so that the reader knows how many bools follow.
        bw.Write( m_StageOpen.Count );                              // 最新ステージ番号
        for( int i = 0; i < m_StageOpen.Count; i++ ){
            bw.Write( m_StageOpen[i] );                         // ステージ別クリアフラグ
        }
        bw.Write( m_FirstTimeTutorialFlags );                       // 最初に表示された時のチュートリアル
        bw.Write( m_AdsSpaceTime.ToBinary() );                      // 広告の表示を制御するときの時間
        bw.Write( m_ChargeItemList.Count );                         // 課金アイテムの配列を決め打ち
        for(int i = 0; i < m_ChargeItemList.Count; i++)
        {
            bw.Write(m_ChargeItemList[i]);                          // 課金アイテム個数情報の格納
        }
        bw.Write(m_HaveMoney);                                      // 所持金
        // Each passbook entry is written as time, name and amount, in list order, so running
        // balances survive a reload.
        bw.Write( m_PassBookInfomation.m_list.Count );              // いくつ記録してあるかをカウント
        for( int i = 0; i < m_PassBookInfomation.m_list.Count; i++ ){
            bw.Write(m_PassBookInfomation.m_list[i].RecordTime.ToBinary());
            bw.Write(m_PassBookInfomation.m_list[i].InOutName);
            bw.Write(m_PassBookInfomation.m_list[i].m_GetValue);
        }

        bw.Write(isOpenTimer);
        bw.Write(m_OpenGateStageNum);
        bw.Write(m_OpenTime.ToBinary());
        bw.Write(m_isGateTouchFlag);
        bw.Write(m_PlayStartDate.ToBinary());
        bw.Write(isBGMMuteFlg);
        bw.Write(isSFXMuteFlg);
    }

    /// <summary>
    /// Byteコードから読み込み
    /// </summary>
    /// <param name="br"></param>
    public void ReadBinary( BinaryReader br, FileHeader header ){

        // Both branches read the same layout; isChangedAppVersion does not alter parsing.
        if( header.isChangedAppVersion == true ) {

            i_ReadBinary( br, header );
        }else{

            i_ReadBinary( br, header );
        }

        // コピった時に動くやーつ
        Singleton<AudioManager>.instance.isMuteBGM = isBGMMuteFlg;
        // Pushes the loaded mute flags to AudioManager so they take effect right after loading.
        Singleton<AudioManager>.instance.isMuteSE  = isSFXMuteFlg;
    }

    /// <summary>
    /// Byteコードから読み込み
    /// </summary>
    /// <param name="br"></param>
    private void i_ReadBinary( BinaryReader br, FileHeader header ){

        // Reads in WriteBinary order. List fields are appended to whatever the lists already hold.
        UniqueID = i_SafeReadString(br);
        _HeartNum = i_SafeReadInt( br );
        m_HeartTime = DateTime.FromBinary( i_SafeReadLong( br ) );
        _ChargeHeartNum = i_SafeReadInt( br );
        _CoinNum = i_SafeReadInt( br );
        _ChargeCoinNum = i_SafeReadInt( br );

        int readNum;
        readNum = i_SafeReadInt( br );
        for( int i = 0; i < readNum; i++ ){
            m_StageOpen.Add( i_SafeReadBool( br ) );
        }
        m_FirstTimeTutorialFlags = i_SafeReadInt( br );
        m_AdsSpaceTime = DateTime.FromBinary( i_SafeReadLong( br ) );

        // 課金アイテム個数の読み込み
        readNum = i_SafeReadInt( br );
        for ( int i = 0; i < readNum; i++ )
        {
            m_ChargeItemList.Add( i_SafeReadInt( br ) );
        }

        // 課金アイテムの配列を途中で4つに増やしたので配列が4つ以下しか格納されてない場合は4つに増やす
        if ( m_ChargeItemList.Count != 4 )
        {
            // Pads the list to four slots with zeros: 2 read gives 2 added. More than 4 makes num
            // negative, so nothing is added or removed.
            int num = 4 - m_ChargeItemList.Count;
            for ( int i = 0; i < num; i++ )
            {
                m_ChargeItemList.Add( 0 );
            }
        }

        // 所持金
        m_HaveMoney = i_SafeReadLong( br );
        // Entries are rebuilt through MemoryPassBook in their stored order.
        readNum = i_SafeReadInt( br );
        for( int i = 0; i < readNum; i++ ){
            DateTime tempTime = new DateTime();
            string tempInoutName = String.Empty;
            long tempGetValue = 0;

            tempTime = DateTime.FromBinary( i_SafeReadLong( br ) );
            tempInoutName = i_SafeReadString( br );
            tempGetValue = i_SafeReadLong( br );

            m_PassBookInfomation.MemoryPassBook( tempTime, tempInoutName, tempGetValue );
        }

        // Trailing fields; a file that ends early leaves these false, 0 or a zero-tick DateTime.
        isOpenTimer = i_SafeReadBool(br);
        m_OpenGateStageNum = i_SafeReadInt(br);
        m_OpenTime = DateTime.FromBinary( i_SafeReadLong( br ) );
        m_isGateTouchFlag = i_SafeReadBool(br);
        m_PlayStartDate = DateTime.FromBinary(i_SafeReadLong(br));
        isBGMMuteFlg = i_SafeReadBool(br);
        isSFXMuteFlg = i_SafeReadBool(br);
    }
    #endregion

    /// <summary>セーブデータ読み込み</summary>
    private void i_LoadGlobalData()
    {
         Singleton<CommonUtil.Save>.instance.LoadGlobal( this );
    }

    /// <summary>
    /// Called on pause and on quit.
    /// </summary>
    public void i_SaveGlobalData()
    {
        // 保存をするぜ
          Singleton<CommonUtil.Save>.instance.WriteGlobal( this );
    }

    //-------------------------------------------
    // はーとさん
    //-------------------------------------------

    /// <summary>初期化処理</summary>
    public void Initialize()
    {
        // ファイル読み込み
        i_LoadGlobalData();
    }



    public void UseLife()
    {
        // This runs before the count changes: if earned hearts were full, the recovery timer
        // restarts from now. Charged hearts are spent before earned ones, and the earned count has
        // no lower bound here.
        i_HeartTimeset();
        if (_ChargeHeartNum > 0) {
            _ChargeHeartNum--;
        } else {
                _HeartNum -= 1;
            }
    }

    public void AddLife(bool isCharge, int num)
    {
        if (isCharge) {
            _ChargeHeartNum += num;
        } else {
            // The earned path adds exactly one heart whatever num is, clamped to
            // 0..START_HEART_NUM; with a maximum of 5 and 5 held, AddLife(false, 3) leaves 5.
            _HeartNum = Mathf.Clamp(_HeartNum + 1, 0, CommonPetData.getInstance().m_Config.START_HEART_NUM);
            }
    }

    private void i_HeartRecoveryTimeCheck()
    {
        // 更新時間を超えてたら復活させる
        if (m_HeartTime < DateTime.Now) {
            // Adds at most one heart per frame. With a 30-minute interval, 2 of 5 hearts and
            // m_HeartTime 65 minutes past, successive frames give 3 hearts at 35 minutes past, 4
            // at 5 minutes past, then 5 with the next one due in 25 minutes.
            i_HeartTimeset();
            _HeartNum = Mathf.Clamp(_HeartNum + 1, 0, CommonPetData.getInstance().m_Config.START_HEART_NUM);
        }
    }

    // 回復時間のテキスト測定
    public string NextRecoveryTimeText()
    {
        string dataText = string.Empty;

        // フルチャージ
        if (_HeartNum >= CommonPetData.getInstance().m_Config.START_HEART_NUM) {
            // Only earned hearts are compared; charged hearts do not count toward FULL.
            dataText = "FULL";
        } else {
            TimeSpan remaining = m_HeartTime - DateTime.Now;
            // TimeSpan.Hours is the 0–23 component, so any whole days in the remaining time are
            // not shown.
            dataText = remaining.Hours.ToString("00") + ":" + remaining.Minutes.ToString("00") + ":" + remaining.Seconds.ToString("00");
        }
        return dataText;
    }

    // hartのタイムスタンプ記録
    private void i_HeartTimeset()
    {
        // When full, the timer restarts from now. When overdue, it advances one interval from the
        // old due time, keeping the schedule. Otherwise it is left unchanged.
        if (_HeartNum >= CommonPetData.getInstance().m_Config.START_HEART_NUM) {
            m_HeartTime = DateTime.Now.AddMinutes(CommonPetData.getInstance().m_Config.AUTO_RECOVERY_HEART_TIME);
        } else if (m_HeartTime < DateTime.Now) {
            m_HeartTime = m_HeartTime.AddMinutes(CommonPetData.getInstance().m_Config.AUTO_RECOVERY_HEART_TIME);
        }
    }

    public bool CheckOpenStage(int stageNumber)
    {
        // Bounds the padding loop: at most 499 false entries are added per call.
        int c = 0; // エラーが起きたらフリーズするのでもし、起きたら数字を増やして止まらないように

        while (true) {
            c++;
            if (c >= 500) {
                Debug.Log("さすがに大杉っしょ" + stageNumber + "," + m_StageOpen.Count);
                break;
            }
            // Pads with false until the index stageNumber exists. If the cap stops it first, or
            // stageNumber is negative, the indexer below throws.
            if (stageNumber + 1 > m_StageOpen.Count) {
                m_StageOpen.Add(false);
            } else {
                break;
            }
        }

        return m_StageOpen[stageNumber];
    }

    public void SetOpenStage(int StageNumber)
    {
        CheckOpenStage(StageNumber);

        try {
            // The catch logs an out-of-range index, such as one left short by the CheckOpenStage
            // cap, instead of throwing.
            m_StageOpen[StageNumber] = true;
        } catch (Exception e) {
            Debug.Log("StageNumber:" + StageNumber + "\n" + e);
        }

    }

    public void CheatAllStageClear()
    {
        // Marks indices 0 through one less than the number of stage names as open.
        for (int i = 0; i < CommonPetData.getInstance().m_LimitTime.m_StageName.Count; i++) {
            SetOpenStage(i);
        }
    }

    //-------------------------------------------
    // おかね
    //-------------------------------------------

    // おかねを追加する
    public void AddCoin(bool isCharge, int num)
    {
        // お金の増加
        if (isCharge) {
            // Charged and earned coins are kept apart, so UseCoin can spend the charged part
            // first.
            _ChargeCoinNum += num;
        } else {
            _CoinNum += num;
        }

        // Every add, of either kind, plays this sound.
        Singleton<AudioManager>.instance.playSe2("SE_BIGBONUS");
    }

    public void UseCoin(int usenum, bool isSE = true)
    {
        int getnum = usenum;    // 報酬

        // 課金でためたおかねがあるか
        if (_ChargeCoinNum >= 0) {
            // Charged coins cover as much of the cost as they can, and the earned coins take the
            // rest. With 30 charged, 100 earned and a cost of 50, charged drops to 0 and earned to
            // 80. Earned coins have no lower bound here.
            int getnumtochargecoin = Mathf.Clamp(usenum, 0, _ChargeCoinNum); // 取得を超えるのがないかを見る
            _ChargeCoinNum -= getnumtochargecoin;
            getnum -= getnumtochargecoin;  // 取得を減らす。
            _CoinNum -= getnum;
        } else {
            _CoinNum -= getnum;
        }

        if ( isSE )
        {
            Singleton<AudioManager>.instance.playSe2("SE_BIGBONUS");
        }
    }

    //-------------------------------------------
    // 課金アイテム
    //-------------------------------------------

    public int GetChargeItemNum( Consts.eCHARGE_ITEMs eIDs )
    {
        // The enum value is the list index, so it must be below the list's count (4 after init or
        // load).
        return m_ChargeItemList [(int)eIDs];
    }

    public void AddChargeItem( Consts.eCHARGE_ITEMs eIDs, int num  )
    {
        // Counts are changed without bounds; UseChargeItems can take a count below zero.
        m_ChargeItemList [(int)eIDs] += num;
    }

    public void UseChargeItems( Consts.eCHARGE_ITEMs eIDs )
    {
        m_ChargeItemList [(int)eIDs] -= 1;
    }

    //Stage Time
    public void SetTimerMode(int gatestagenum,int minuteTime)
    {
        // Only one gate timer runs at a time; a call while one is running is ignored.
        if (isOpenTimer == true) {
            return;
        }

        isOpenTimer = true;
        m_isGateTouchFlag = true;
        m_OpenGateStageNum = gatestagenum;
        // The end time is now plus minuteTime minutes.
        m_OpenTime = DateTime.Now.AddMinutes(minuteTime);
        m_firsttimercheck = true;
    }

    public void KillTimer()
    {
        isOpenTimer = false;
        m_isGateTouchFlag = false;
        // Ending the timer opens the stage after the gate stage.
        GetInstance().SetOpenStage(m_OpenGateStageNum + 1);
    }

    public string GetStageTimerText()
    {
        string timerText = string.Empty;
        // Minutes and seconds are already below 60; once the end time has passed, the short
        // "00:00" form is returned instead of hh:mm:ss.
        TimeSpan remaining = GetInstance().m_OpenTime - DateTime.Now;
        timerText += remaining.Hours.ToString("00") + ":" + (remaining.Minutes % 60).ToString("00") + ":" + (remaining.Seconds % 60).ToString("00");
        if (remaining.TotalSeconds < 0)
        {
            return "00:00";
        }
        return timerText;
    }

    private void i_TimerUpdate()
    {
        // Compares TimeManager's m_Time against an end time that SetTimerMode took from
        // DateTime.Now.
        if (isOpenTimer && TimeManager.GetInstance().m_Time >= m_OpenTime)
        {
            KillTimer();
        }
    }
}
