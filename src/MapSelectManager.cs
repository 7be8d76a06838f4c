/*
 * Builds a scrollable town map from CommonPetData's limit-time data: one button per stage, in
 * groups from top to bottom, with a gate row after each group whose last stage has a nonzero
 * m_CtrlGateNum. Awake builds everything once from the templates, then ReInitialize paints open
 * and locked stages. i_ExecScrrolUpdate, called each frame, runs a three-state drag machine. It
 * shifts every object from its stored base position by one shared scroll distance. The Touch
 * methods read the same state, so a press that has turned into a drag selects nothing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 街のマップ。番街ごとにステージボタンを並べ、ゲートで終わる番街の後にゲートとゲート情報を置く。
/// ボタンはテンプレートから作る（コピーを置いてからテンプレートを消す）。
/// 作ったものの名前: ステージボタン "StageButton"+n（n は 0 から）、その文字 "StageButtonText"+n、
/// ゲート "Gate"+g（g はマップの上から 0, 1…）、ゲート情報 "GateInfoWindow"+g。
/// </summary>
public class MapSelectManager : MonoBehaviour
{
	[SerializeField] private OTSprite			m_StageButtonBase = null;		// ステージボタンのテンプレート
	[SerializeField] private OTTextSprite		m_StageButtonTextBase = null;	// ステージ名のテンプレート
	[SerializeField] private GateParts			m_GatePartsBase = null;			// ゲートのテンプレート
	[SerializeField] private GateInfoWindow		m_GateInfoWindowBase = null;	// ゲート情報のテンプレート

	[SerializeField] private OTSprite			m_BackButton = null;
	[SerializeField] private OTTextSprite		m_BackButtonText = null;

	private const float BASE_Y_POS			= 250.0f;	// 一番上のステージの高さ
	private const float STAGE_SPACE_X		= 120.0f;	// ステージは左右交互に置く
	private const float STAGE_SPACE_Y		= 100.0f;
	private const float GATE_SPACE_Y		= 120.0f;	// ゲートの段の高さ
	private const float GATE_INFO_X			= 120.0f;	// ゲート情報はゲートの右

	/// <summary>
	/// These two lists run in parallel and are indexed by stage number. TouchStageButton returns
	/// that same number, and i_isOpenStage checks it.
	/// </summary>
	private List<OTSprite>			m_StageButtonList = new List<OTSprite>();
	private List<Vector2>			m_StageBasePos = new List<Vector2>();
	/// <summary>
	/// The five gate lists run in parallel. Entry g of each list belongs to the same gate; they are
	/// added together in i_CreateGate and cleared together in DestroyModels.
	/// </summary>
	private List<GateParts>			m_GateList = new List<GateParts>();
	private List<int>				m_GateStageList = new List<int>();		// ゲートで終わるステージ番号
	private List<Vector2>			m_GateBasePos = new List<Vector2>();
	private List<GateInfoWindow>	m_GateInfoList = new List<GateInfoWindow>();
	private List<Vector2>			m_GateInfoBasePos = new List<Vector2>();

	// スクロール制御
	private enum eSCROOL_STATE {
		eNONE,
		ePUSHING,		// 押しただけ（まだタップ扱い）
		eSCROOLING,		// 指に付いてくる
	}
	private eSCROOL_STATE m_ScroolState = eSCROOL_STATE.eNONE;
	/// <summary>
	/// This is the pointer position the drag was last measured from. i_Scrool moves it on every
	/// step, so each step adds only the movement since the previous one.
	/// </summary>
	private Vector2 m_TouchSpot = new Vector2();
	private float m_ScroolDistance = 0.0f;
	private float m_ScroolLimit = 0.0f;
	private const float SCROOL_NO_MOVE_LIMIT = 10.0f;

	void Awake()
	{
		m_BackButtonText.text = "戻る";
		i_CreateModels();
		ReInitialize();
	}

	/// <summary>
	/// 番街ごとにステージボタンを作り、ゲートで終わる番街（m_CtrlGateNum が 0 でない）の後にゲートを置く。
	/// </summary>
	private void i_CreateModels()
	{
		COMMON.CommonPetData.DataLimitTime limit = COMMON.CommonPetData.getInstance().m_LimitTime;
		float ypos = BASE_Y_POS;
		int stageNum = 0;

		for (int groop = 0; groop < limit.m_StageGroopList.Count; groop++) {
			for (int i = 0; i < limit.m_StageGroopList[groop]; i++) {
				// Even stage numbers go left and odd ones go right, and each stage sits
				// STAGE_SPACE_Y lower than the last. Example: with groups of 3 and 2 and a gate
				// after stage 2, stages 0–2 sit at y 250, 150 and 50, the gate row at -50, and
				// stages 3 and 4 at -170 and -270.
				float xpos = (stageNum % 2 == 0) ? -STAGE_SPACE_X : STAGE_SPACE_X;
				i_CreateStageButton(stageNum, limit.m_StageName[stageNum], new Vector2(xpos, ypos));
				ypos -= STAGE_SPACE_Y;
				stageNum++;
			}

			// The group's last stage decides whether a gate follows. The check against zero skips
			// the case where no stage exists yet, such as a first group with a count of zero.
			int gateStage = stageNum - 1;
			if (gateStage >= 0 && limit.m_CtrlGateNum[gateStage] != 0) {
				i_CreateGate(gateStage, ypos);
				ypos -= GATE_SPACE_Y;
			}
		}

		GameObject.DestroyObject(m_StageButtonBase.gameObject);
		GameObject.DestroyObject(m_StageButtonTextBase.gameObject);
		GameObject.DestroyObject(m_GatePartsBase.gameObject);
		GameObject.DestroyObject(m_GateInfoWindowBase.gameObject);

		// 一番下のボタンが画面の下に届くまでスクロールできる
		OTSprite bottom = m_StageButtonList[m_StageButtonList.Count - 1];
		// This is the lower edge of the bottom button. Example: a button centred at -450 with
		// height 80 has its edge at -490, and a screen 640 high puts the frame bottom at -320, so
		// the limit is 170. A button already above the frame bottom gives 0, and then there is no
		// scrolling.
		float bottom_button_ypos = bottom.worldPosition.y - bottom.worldSize.y / 2.0f;
		float bottom_frame_ypos = -Screen.height / 2.0f;
		m_ScroolLimit = Mathf.Max(0.0f, bottom_frame_ypos - bottom_button_ypos);
	}

	private void i_CreateStageButton(int stageNum, string stageName, Vector2 pos)
	{
		OTSprite button = OTSprite.Instantiate(m_StageButtonBase);
		button.name = "StageButton" + stageNum.ToString();
		button.worldPosition = pos;
		button.transform.parent = this.gameObject.transform;

		// 文字はボタンの子にして一緒に動かす
		OTTextSprite text = OTTextSprite.Instantiate(m_StageButtonTextBase);
		text.name = "StageButtonText" + stageNum.ToString();
		text.text = stageName;
		text.worldPosition = pos;
		text.transform.parent = button.transform;

		m_StageButtonList.Add(button);
		m_StageBasePos.Add(pos);
	}

	private void i_CreateGate(int gateStage, float ypos)
	{
		COMMON.CommonPetData.DataLimitTime limit = COMMON.CommonPetData.getInstance().m_LimitTime;
		int gateNum = m_GateList.Count;

		GateParts gate = GateParts.Instantiate(m_GatePartsBase);
		gate.name = "GateParts" + gateNum.ToString();
		// 先頭のスプライトがゲート本体
		gate.GetComponentInChildren<OTSprite>().name = "Gate" + gateNum.ToString();
		// ゲートの先の番街
		gate.SetGateID(limit.GetStageGroop(gateStage + 1));
		Vector2 gatePos = new Vector2(-GATE_INFO_X, ypos);
		gate.SetPosition(gatePos);
		gate.transform.parent = this.gameObject.transform;

		// ゲートの先の最初のステージの名前と賞金、ゲートの入場料
		GateInfoWindow info = GateInfoWindow.Instantiate(m_GateInfoWindowBase);
		info.name = "GateInfoWindow" + gateNum.ToString();
		// The name and m_ClearSecondCash come from index gateStage + 1, the first stage past the
		// gate. The fee shown is the gate stage's own m_CtrlGateNum cast to int.
		info.SetText(limit.m_StageName[gateStage + 1], limit.m_ClearSecondCash[gateStage + 1], (int)limit.m_CtrlGateNum[gateStage]);
		Vector2 infoPos = new Vector2(GATE_INFO_X, ypos);
		info.SetPosition(infoPos);
		info.transform.parent = this.gameObject.transform;

		m_GateList.Add(gate);
		m_GateStageList.Add(gateStage);
		m_GateBasePos.Add(gatePos);
		m_GateInfoList.Add(info);
		m_GateInfoBasePos.Add(infoPos);
	}

	/// <summary>
	/// ステージ 0 はいつでも開いている。それ以外は Global に開いた記録があるもの
	/// </summary>
	private bool i_isOpenStage(int stageNum)
	{
		return stageNum == 0 || Global.GetInstance().CheckOpenStage(stageNum);
	}

	private void i_StageButtonColorSet()
	{
		for (int i = 0; i < m_StageButtonList.Count; i++) {
			m_StageButtonList[i].tintColor = i_isOpenStage(i) ? Consts.DEFAULT_COLOR : Consts.DONT_TOUCH_COLOR;
		}
	}

	/// <summary>
	/// 開いているステージのボタンの上で離したらその番号、それ以外は -1。ドラッグ中は選べない
	/// </summary>
	public int TouchStageButton()
	{
		// While dragging, no stage can be chosen. Every button goes back to its open or locked
		// colour, so a press that became a drag leaves no highlight.
		if (m_ScroolState == eSCROOL_STATE.eSCROOLING) {
			i_StageButtonColorSet();
			return -1;
		}

		Vector2 mpos = OT.view.mouseWorldPosition;
		for (int i = 0; i < m_StageButtonList.Count; i++) {
			OTSprite button = m_StageButtonList[i];
			// 鍵のかかったステージは反応しない
			if (!i_isOpenStage(i)) {
				button.tintColor = Consts.DONT_TOUCH_COLOR;
				continue;
			}
			if (Utility.JudgementUtility.JudgementPointToSprite(mpos, button)) {
				// Holding over an open button tints it. Only the release frame returns an index,
				// and it returns whichever open button the pointer is over at that moment.
				if (Input.GetMouseButton(0)) {
					button.tintColor = Consts.TOUCH_COLOR;
				}
				if (Input.GetMouseButtonUp(0)) {
					button.tintColor = Consts.DEFAULT_COLOR;
					return i;
				}
			} else {
				button.tintColor = Consts.DEFAULT_COLOR;
			}
		}
		return -1;
	}

	/// <summary>
	/// タイマーが動いているゲート（Global の m_OpenGateStageNum）をタッチしたか
	/// </summary>
	public bool TouchGate()
	{
		// Only one gate can react: the one whose m_GateStageList entry equals Global's
		// m_OpenGateStageNum while the timer runs. The first match's Touch result is returned.
		if (!Global.GetInstance().isOpenTimer || m_ScroolState == eSCROOL_STATE.eSCROOLING) {
			return false;
		}
		for (int i = 0; i < m_GateList.Count; i++) {
			if (m_GateStageList[i] == Global.GetInstance().m_OpenGateStageNum) {
				return m_GateList[i].Touch();
			}
		}
		return false;
	}

	public bool TouchBackButton()
	{
		Vector2 mpos = OT.view.mouseWorldPosition;
		if (Utility.JudgementUtility.JudgementPointToSprite(mpos, m_BackButton)) {
			if (Input.GetMouseButton(0)) {
				m_BackButton.frameIndex = 32;
			}
			if (Input.GetMouseButtonUp(0)) {
				Singleton<AudioManager>.instance.playSe2("TOUCH_NO");
				m_BackButton.frameIndex = 31;
				return true;
			}
		} else {
			m_BackButton.frameIndex = 31;
		}
		return false;
	}

	/// <summary>
	/// 縦のドラッグでマップを動かす（押している間は指に付いてくる）。タイマーの動いているゲートの表示も更新
	/// </summary>
	public void i_ExecScrrolUpdate()
	{
		Vector2 mpos = OT.view.mouseWorldPosition;

		switch (m_ScroolState) {
			case eSCROOL_STATE.eNONE:
				if (Input.GetMouseButtonDown(0)) {
					m_TouchSpot = mpos;
					m_ScroolState = eSCROOL_STATE.ePUSHING;
				}
				break;
			case eSCROOL_STATE.ePUSHING:
				if (Input.GetMouseButtonUp(0)) {
					m_ScroolState = eSCROOL_STATE.eNONE;
				} else if (Mathf.Abs(mpos.y - m_TouchSpot.y) >= SCROOL_NO_MOVE_LIMIT) {
					m_ScroolState = eSCROOL_STATE.eSCROOLING;
					i_Scrool(mpos);
				}
				break;
			case eSCROOL_STATE.eSCROOLING:
				i_Scrool(mpos);
				if (Input.GetMouseButtonUp(0)) {
					m_ScroolState = eSCROOL_STATE.eNONE;
				}
				break;
		}

		i_GateTimesUpdate();
	}

	/// <summary>
	/// 時間を出すのはタイマーの動いているゲートだけ
	/// </summary>
	private void i_GateTimesUpdate()
	{
		for (int i = 0; i < m_GateList.Count; i++) {
			if (m_GateStageList[i] == Global.GetInstance().m_OpenGateStageNum) {
				m_GateList[i].TimesUpdate();
			}
		}
	}

	private void i_Scrool(Vector2 mpos)
	{
		// Dragging upward adds to the distance. Example: with a limit of 170 and a distance of
		// 160, a 25-unit move up gives 185, which clamps to 170. Moving down past the top clamps
		// to 0.
		m_ScroolDistance = Mathf.Clamp(m_ScroolDistance + mpos.y - m_TouchSpot.y, 0.0f, m_ScroolLimit);
		m_TouchSpot = mpos;

		Vector2 scrool = new Vector2(0.0f, m_ScroolDistance);
		for (int i = 0; i < m_StageButtonList.Count; i++) {
			// Each object is set to its base position plus the same offset. This keeps buttons,
			// gates and info windows aligned, and no error builds up over many frames.
			m_StageButtonList[i].worldPosition = m_StageBasePos[i] + scrool;
		}
		for (int i = 0; i < m_GateList.Count; i++) {
			m_GateList[i].SetPosition(m_GateBasePos[i] + scrool);
			m_GateInfoList[i].SetPosition(m_GateInfoBasePos[i] + scrool);
		}
	}

	/// <summary>
	/// ドラッグ中なら止める
	/// </summary>
	public void i_ScroolInitialize()
	{
		m_ScroolState = eSCROOL_STATE.eNONE;
		i_StageButtonColorSet();
	}

	/// <summary>
	/// 作ったボタンとゲートを消す
	/// </summary>
	public void DestroyModels()
	{
		for (int i = 0; i < m_StageButtonList.Count; i++) {
			GameObject.DestroyObject(m_StageButtonList[i].gameObject);
		}
		for (int i = 0; i < m_GateList.Count; i++) {
			GameObject.DestroyObject(m_GateList[i].gameObject);
			GameObject.DestroyObject(m_GateInfoList[i].gameObject);
		}
		m_StageButtonList.Clear();
		m_StageBasePos.Clear();
		m_GateList.Clear();
		m_GateStageList.Clear();
		m_GateBasePos.Clear();
		m_GateInfoList.Clear();
		m_GateInfoBasePos.Clear();
	}

	/// <summary>
	/// ゲートが開いた後に開いているステージとゲートの表示を作り直す
	/// </summary>
	public void ReInitialize()
	{
		// Refreshes without rebuilding: it stops any drag, repaints buttons by open state, resets
		// each gate's colour and updates the open gate's time. The scroll distance is left as it
		// was.
		i_ScroolInitialize();
		for (int i = 0; i < m_GateList.Count; i++) {
			m_GateList[i].SetDefaultColor();
		}
		i_GateTimesUpdate();
	}
}
