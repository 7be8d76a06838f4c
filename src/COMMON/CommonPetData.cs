/*
 * Loads six tables of game data from text assets into one lazily created shared object.
 * getInstance builds that object under a lock. InitializeData gives each table holder a fresh
 * instance and passes it to TextParser.LoadAndParseData together with a resource path. Each Parse
 * reads lines from a TextAssist in a fixed order and takes typed columns from each line left to
 * right, so the read order in code must match the row and column order of the data file.
 * DataLimitTime also derives stage groups, gate values and gate patterns from the per-stage gate
 * numbers once reading is done.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Commons;
using COMMON;
namespace COMMON{
    public class CommonPetData
    {
		/// <summary>
		/// Expected layout: line one holds the basis and multiple seconds, line two a count N, and
		/// the next three lines each hold N integers for score rows A, B and C. Parse only appends,
		/// so a second call on the same instance adds a second copy of every score list instead of
		/// replacing it.
		/// </summary>
		public class DataConcentration:Commons.TextParser.IParseAble
		{
			public float m_BasisSec;
			public float m_MultipleSec;
			public List<int> m_ScoreA = new List<int>();
			public List<int> m_ScoreB = new List<int>();
			public List<int> m_ScoreC = new List<int>();
			public DataConcentration()
			{
			}
			public void Parse (TextAsset asset)
			{
				Commons.TextParser.TextAssist textAssist = new Commons.TextParser.TextAssist (asset);
				Commons.TextParser.LineAccesser lineAccesser = textAssist.ReadLine ();
				m_BasisSec = lineAccesser.ReadColumnFloat32 ();
				m_MultipleSec = lineAccesser.ReadColumnFloat32 ();
				lineAccesser = textAssist.ReadLine ();
				// The single count N sizes all three score rows that follow.
				int ScoreNum = lineAccesser.ReadColumnInt32 ();
				lineAccesser = textAssist.ReadLine ();
				for (int i = 0; i < ScoreNum; i++) {
					m_ScoreA.Add (lineAccesser.ReadColumnInt32 ());
				}
				lineAccesser = textAssist.ReadLine ();
				for (int i = 0; i < ScoreNum; i++) {
					m_ScoreB.Add (lineAccesser.ReadColumnInt32 ());
				}
				lineAccesser = textAssist.ReadLine ();
				for (int i = 0; i < ScoreNum; i++) {
					m_ScoreC.Add (lineAccesser.ReadColumnInt32 ());
				}
				// Advances one more line without reading any column from it.
				lineAccesser = textAssist.ReadLine ();
			}
		}
		/// <summary>
		/// Uses the same file layout and reading steps as DataConcentration: two seconds values, a
		/// count N, then three rows of N scores.
		/// </summary>
		public class DataMemory:Commons.TextParser.IParseAble
		{
			public float m_BasisSec;
			public float m_MultipleSec;
			public List<int> m_ScoreA = new List<int>();
			public List<int> m_ScoreB = new List<int>();
			public List<int> m_ScoreC = new List<int>();
			public DataMemory()
			{
			}
			public void Parse (TextAsset asset)
			{
				Commons.TextParser.TextAssist textAssist = new Commons.TextParser.TextAssist (asset);
				Commons.TextParser.LineAccesser lineAccesser = textAssist.ReadLine ();
				m_BasisSec = lineAccesser.ReadColumnFloat32 ();
				m_MultipleSec = lineAccesser.ReadColumnFloat32 ();
				lineAccesser = textAssist.ReadLine ();
				int ScoreNum = lineAccesser.ReadColumnInt32 ();
				lineAccesser = textAssist.ReadLine ();
				for (int i = 0; i < ScoreNum; i++) {
					m_ScoreA.Add (lineAccesser.ReadColumnInt32 ());
				}
				lineAccesser = textAssist.ReadLine ();
				for (int i = 0; i < ScoreNum; i++) {
					m_ScoreB.Add (lineAccesser.ReadColumnInt32 ());
				}
				lineAccesser = textAssist.ReadLine ();
				for (int i = 0; i < ScoreNum; i++) {
					m_ScoreC.Add (lineAccesser.ReadColumnInt32 ());
				}
				lineAccesser = textAssist.ReadLine ();
			}
		}
		/// <summary>
		/// Same layout as DataConcentration but with only two score rows, A and B.
		/// </summary>
		public class DataBrainAge:Commons.TextParser.IParseAble
		{
			public float m_BasisSec;
			public float m_MultipleSec;
			public List<int> m_ScoreA = new List<int>();
			public List<int> m_ScoreB = new List<int>();
			public DataBrainAge()
			{
			}
			public void Parse (TextAsset asset)
			{
				Commons.TextParser.TextAssist textAssist = new Commons.TextParser.TextAssist (asset);
				Commons.TextParser.LineAccesser lineAccesser = textAssist.ReadLine ();
				m_BasisSec = lineAccesser.ReadColumnFloat32 ();
				m_MultipleSec = lineAccesser.ReadColumnFloat32 ();
				lineAccesser = textAssist.ReadLine ();
				int ScoreNum = lineAccesser.ReadColumnInt32 ();
				lineAccesser = textAssist.ReadLine ();
				for (int i = 0; i < ScoreNum; i++) {
					m_ScoreA.Add (lineAccesser.ReadColumnInt32 ());
				}
				lineAccesser = textAssist.ReadLine ();
				for (int i = 0; i < ScoreNum; i++) {
					m_ScoreB.Add (lineAccesser.ReadColumnInt32 ());
				}
				lineAccesser = textAssist.ReadLine ();
			}
		}
       	/// <summary>
       	/// Holds per-stage settings in parallel lists, so index i in every list refers to the same
       	/// stage. The file has one row per field and StageNum columns per row.
       	/// </summary>
       	public class DataLimitTime : Commons.TextParser.IParseAble
		{
			public List<string> m_StageName = new List<string> ();
			public List<float> m_LimitTime = new List<float> (); //制限時間
			public List<float> m_ClearTime = new List<float> (); //クリア時にもらえる秒数
			public List<int> m_ClearSecondCash = new List<int> (); //クリア時にもらえる秒数
			public List<int> m_GamePlayCash = new List<int> (); //ゲーム開始時に持ってるキャッシュの量
			public List<int> m_GimickMoverNum = new List<int>(); //ギミック移動牌が出てくる回数
			public List<int> m_GimickMoverCount = new List<int>(); //ギミック移動牌の動くタイミング
			public List<long> m_CtrlGateNum = new List<long>(); //ゲート管理番号合計（ゲートをボタンで開くのに必要な数）
			public List<int> m_GateChargeValue = new List<int>(); //ゲートの開放に必要な量
			public List<int> m_GateOpenTime = new List<int>(); //ゲートの開いてる時間
			public List<int> m_HaipaiTotalNum = new List<int>(); //牌の数
			//パティシパント陣営のみ...A-Fは筒子系（壱筒は別）、Wind:東西南北、Sangen:中と發云々、Seazon:春夏秋冬、Flower:梅や竹
			//数は対：出てくる数
			public List<int> m_HaipaiOrderA = new List<int>();
			public List<int> m_HaipaiNumberA = new List<int>();
			public List<int> m_HaipaiOrderB = new List<int>();
			public List<int> m_HaipaiNumberB = new List<int>();
			public List<int> m_HaipaiOrderC = new List<int>();
			public List<int> m_HaipaiNumberC = new List<int>();
			public List<int> m_HaipaiOrderD = new List<int>();
			public List<int> m_HaipaiNumberD = new List<int>();
			public List<int> m_HaipaiOrderE = new List<int>();
			public List<int> m_HaipaiNumberE = new List<int>();
			public List<int> m_HaipaiOrderF = new List<int>();
			public List<int> m_HaipaiNumberF = new List<int>();
			public List<int> m_HaipaiOrderWind = new List<int>();
			public List<int> m_HaipaiNumberWind = new List<int>();
			public List<int> m_HaipaiOrderWindSub = new List<int>();
			public List<int> m_HaipaiNumberWindSub = new List<int>();
			public List<int> m_HaipaiOrderSangen = new List<int>();
			public List<int> m_HaipaiNumberSangen = new List<int>();
			public List<int> m_HaipaiOrderSangenSub = new List<int>();
			public List<int> m_HaipaiNumberSangenSub = new List<int>();
			public List<int> m_HaipaiOrderSeazon = new List<int>();
			public List<int> m_HaipaiNumberSeazon = new List<int>();
			public List<int> m_HaipaiOrderSeazonSub = new List<int>();
			public List<int> m_HaipaiNumberSeazonSub = new List<int>();
			public List<int> m_HaipaiOrderFlower = new List<int>();
			public List<int> m_HaipaiNumberFlower = new List<int>();
			public List<int> m_HaipaiOrderFlowerSub = new List<int>();
			public List<int> m_HaipaiNumberFlowerSub = new List<int>();
			public List<int> m_StageGroopList = new List<int>();
			public List<string> m_GatePattern = new List<string>();
			public List<int> m_PageGateValue = new List<int>();
			/// <summary>
			/// Treats m_StageGroopList as consecutive group sizes and returns the first group whose
			/// running end covers stageNum. With sizes [3,2,4], stages 0-2 give 0, 3-4 give 1 and
			/// 5-8 give 2. A stageNum past the total, a negative stageNum or an empty list also
			/// gives 0.
			/// </summary>
			public int GetStageGroop(int stageNum)
			{
				int retStageGroop = 0;
				int sentakuPageNum = 0;
				for(int i = 0; i < m_StageGroopList.Count; ++i){
					sentakuPageNum += m_StageGroopList[i];
					if(stageNum <= sentakuPageNum-1){
						retStageGroop = i;
						break;
					}
				}
				return retStageGroop;
			}
           
            public DataLimitTime()
            {
	
            }
            public void Parse(TextAsset asset)
            {
                TextParser.TextAssist assist = new TextParser.TextAssist(asset);
                TextParser.LineAccesser accesser = assist.ReadLine();
                // The first line holds the stage count that sets how many columns every later row
                // is read for.
                int StageNum = accesser.ReadColumnInt32();
                accesser = assist.ReadLine();
				for(int i=0; i<StageNum ; ++i)
				{
					m_StageName.Add (accesser.ReadColumnString ());
				}
				accesser = assist.ReadLine();
				for(int i=0; i<StageNum ; ++i)
				{
					m_LimitTime.Add (accesser.ReadColumnFloat32 ());
				}
				accesser = assist.ReadLine();
				for(int i=0; i<StageNum ; ++i)
				{
					m_ClearTime.Add (accesser.ReadColumnFloat32 ());
				}
				accesser = assist.ReadLine();
				for(int i = 0; i < StageNum; ++i)
				{
					m_ClearSecondCash.Add (accesser.ReadColumnInt32 ());
				}
				accesser = assist.ReadLine();
				for(int i = 0; i < StageNum;++i){
					m_GamePlayCash.Add (accesser.ReadColumnInt32 ());
				}
				accesser = assist.ReadLine();
				for(int i = 0; i < StageNum;++i){
					m_GimickMoverNum.Add (accesser.ReadColumnInt32 ());
				}
				accesser = assist.ReadLine();
				for(int i = 0; i < StageNum; ++i){
					m_GimickMoverCount.Add (accesser.ReadColumnInt32 ());
				}
				accesser = assist.ReadLine();
				for(int i = 0; i < StageNum;++i)
				{
					m_CtrlGateNum.Add (accesser.ReadColumnInt64());
				}
				accesser = assist.ReadLine();
				// Gate patterns go into a local list first, because only the stages that end a
				// group are copied into m_GatePattern further down.
				List<string> GatePatt = new List<string>();
				for(int i = 0; i < StageNum;++i){
					GatePatt.Add (accesser.ReadColumnString());
				}
				accesser = assist.ReadLine();
				for(int i = 0; i < StageNum; ++i){
					m_GateChargeValue.Add (accesser.ReadColumnInt32());
				}
				accesser = assist.ReadLine();
				for(int i = 0; i < StageNum;++i){
					m_GateOpenTime.Add (accesser.ReadColumnInt32 ());
				}
				accesser = assist.ReadLine();
				for(int i = 0; i < StageNum; ++i){
					m_HaipaiTotalNum.Add (accesser.ReadColumnInt32 ());
				}
				// The row after the tile totals is loaded here, so it feeds the first list in the
				// loop below.
				accesser = assist.ReadLine();
				// Gathers the 28 order and number lists in the same order as their rows in the
				// file, so one loop can fill them all. Reordering these Add calls reassigns the
				// rows to different lists.
				List<List<int>> orderAndNumLists = new List<List<int>>();
				orderAndNumLists.Add (m_HaipaiOrderA);
				orderAndNumLists.Add (m_HaipaiNumberA);
				orderAndNumLists.Add (m_HaipaiOrderB);
				orderAndNumLists.Add (m_HaipaiNumberB);
				orderAndNumLists.Add (m_HaipaiOrderC);
				orderAndNumLists.Add (m_HaipaiNumberC);
				orderAndNumLists.Add (m_HaipaiOrderD);
				orderAndNumLists.Add (m_HaipaiNumberD);
				orderAndNumLists.Add (m_HaipaiOrderE);
				orderAndNumLists.Add (m_HaipaiNumberE);
				orderAndNumLists.Add (m_HaipaiOrderF);
				orderAndNumLists.Add (m_HaipaiNumberF);
				orderAndNumLists.Add (m_HaipaiOrderWind);
				orderAndNumLists.Add (m_HaipaiNumberWind);
				orderAndNumLists.Add (m_HaipaiOrderWindSub);
				orderAndNumLists.Add (m_HaipaiNumberWindSub);
				orderAndNumLists.Add (m_HaipaiOrderSangen);
				orderAndNumLists.Add (m_HaipaiNumberSangen);
				orderAndNumLists.Add (m_HaipaiOrderSangenSub);
				orderAndNumLists.Add (m_HaipaiNumberSangenSub);
				orderAndNumLists.Add (m_HaipaiOrderSeazon);
				orderAndNumLists.Add (m_HaipaiNumberSeazon);
				orderAndNumLists.Add (m_HaipaiOrderSeazonSub);
				orderAndNumLists.Add (m_HaipaiNumberSeazonSub);
				orderAndNumLists.Add (m_HaipaiOrderFlower);
				orderAndNumLists.Add (m_HaipaiNumberFlower);
				orderAndNumLists.Add (m_HaipaiOrderFlowerSub);
				orderAndNumLists.Add (m_HaipaiNumberFlowerSub);
				for(int i = 0; i < orderAndNumLists.Count; ++i){
					for(int j = 0; j < StageNum; ++j){
						orderAndNumLists[i].Add (accesser.ReadColumnInt32());
					}
					// Advancing after each list pairs row k with list k. After the last list the
					// reader sits one line past the final row.
					accesser = assist.ReadLine();
				}
				//ステージ番号構成のドサクサの確認
				int setNum = 0;
				// A nonzero gate number closes a group that includes that stage. For gate numbers
				// [0,0,5,0,7,0], the groups become [3,2] and the gate values [5,7], with the
				// patterns taken from stages 2 and 4. The trailing stage is added after the loop.
				for(int i = 0; i < m_CtrlGateNum.Count;++i)
				{
					setNum += 1; //これでゲート１枚分
					if(m_CtrlGateNum[i] != 0){
						m_StageGroopList.Add (setNum);
						m_PageGateValue.Add ((int)m_CtrlGateNum[i]);
						m_GatePattern.Add (GatePatt[i]);
						setNum = 0;
					}
				}
				// The remainder group is always appended. The result is a size of 0 when the last
				// stage carried a gate, and m_PageGateValue ends up one entry shorter than
				// m_StageGroopList.
				m_StageGroopList.Add (setNum);
				// The final group takes the last stage's pattern. With zero stages GatePatt is
				// empty, and this index throws ArgumentOutOfRangeException.
				m_GatePattern.Add (GatePatt[GatePatt.Count-1]);
			}
		}
		/// <summary>
		/// Reads three lines: the starting heart count, then three heart values on one line, then
		/// the automatic recovery time.
		/// </summary>
		public class DataConfig:Commons.TextParser.IParseAble
		{
			public int START_HEART_NUM;
			public int BASIC_HEART_DOWN_NUM;
			public int DURATION_HEART_DOWN_NUM;
			public int RECOVERY_HEART_VALUE;
			public int AUTO_RECOVERY_HEART_TIME;
			
			public DataConfig()
			{
				
			}
			public void Parse(TextAsset asset)
			{
				TextParser.TextAssist assist = new TextParser.TextAssist(asset);
				TextParser.LineAccesser accesser = assist.ReadLine();
				START_HEART_NUM = accesser.ReadColumnInt32 ();
				accesser = assist.ReadLine ();
				BASIC_HEART_DOWN_NUM = accesser.ReadColumnInt32 ();
				DURATION_HEART_DOWN_NUM = accesser.ReadColumnInt32 ();
				RECOVERY_HEART_VALUE = accesser.ReadColumnInt32 ();
				accesser = assist.ReadLine ();
				AUTO_RECOVERY_HEART_TIME = accesser.ReadColumnInt32 ();
			}
		}
		/// <summary>
		/// Holds pairs read one per line after a leading count, so m_TimeList[i] and m_ValueList[i]
		/// always come from the same line.
		/// </summary>
		public class DataExtentionTime:Commons.TextParser.IParseAble
		{
			public List<int> m_TimeList = new List<int> ();
			public List<int> m_ValueList = new List<int>();
			
			public DataExtentionTime()
			{
				
			}
			public void Parse(TextAsset asset)
			{
				TextParser.TextAssist assist = new TextParser.TextAssist(asset);
				TextParser.LineAccesser accesser = assist.ReadLine();
				// The count is read once in the loop initializer. Each pass then moves to its own
				// line before reading the time and value columns.
				for(int listcount = accesser.ReadColumnInt32 (),i=0; i<listcount; ++i)
				{
					accesser = assist.ReadLine ();
					m_TimeList.Add (accesser.ReadColumnInt32 ());
					m_ValueList.Add  (accesser.ReadColumnInt32 ());
				}
			}
		}
		/// <summary>
		/// Holds the shared instance. It is assigned only inside getInstance, after every table is
		/// loaded.
		/// </summary>
		private static volatile CommonPetData uniqueInstance;
        public DataConcentration m_Concent;
        public DataMemory m_Memory;
		public DataBrainAge m_BrainAge;
        public DataLimitTime m_LimitTime;
        public DataConfig m_Config;
		public DataExtentionTime m_ExtentionTime;
		
        public CommonPetData()
        {
        }
		
        /// <summary>
        /// Lock object that serializes the first construction in getInstance.
        /// </summary>
        private static readonly object padlock = new object();
		
        /// <summary>
        /// Double-checked locking; the field is volatile and set only once every table is parsed,
        /// so another thread never sees a half-loaded instance.
        /// </summary>
        public static CommonPetData getInstance()
        {
            if (uniqueInstance == null)
            {
                lock (padlock)
                {
                    if (uniqueInstance == null)
                    {
                        CommonPetData instance = new CommonPetData();
                        instance.InitializeData();
                        uniqueInstance = instance;
                    }
                }
            }
			
            return uniqueInstance;
        }
		
		public void Initialize()
		{
			
		}
        /// <summary>
        /// Replaces all six holders with new objects before loading, so each Parse starts from
        /// empty lists. No table reads another during parsing.
        /// </summary>
        public void InitializeData()
        {
            m_Concent = new DataConcentration();
            m_Memory = new DataMemory();
	        m_BrainAge = new DataBrainAge();
            m_LimitTime = new DataLimitTime();
            m_Config = new DataConfig();
			m_ExtentionTime = new DataExtentionTime();
            Commons.TextParser.LoadAndParseData<DataConcentration>("Data/Concentration", m_Concent, true);
            Commons.TextParser.LoadAndParseData<DataMemory>("Data/Memory", m_Memory, true);
			Commons.TextParser.LoadAndParseData<DataBrainAge>("Data/BrainAge", m_BrainAge, true);
            Commons.TextParser.LoadAndParseData<DataLimitTime>("Data/LimitTime", m_LimitTime, true);
            Commons.TextParser.LoadAndParseData<DataConfig>("Data/Config", m_Config, true);
			Commons.TextParser.LoadAndParseData<DataExtentionTime>("Data/ExtentionTime", m_ExtentionTime, true);
            return;
        }
    }
}
