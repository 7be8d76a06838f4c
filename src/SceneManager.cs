/*
 * Keeps one persistent component that fits a fixed design resolution into the screen with centered
 * bars, converts design coordinates to GUI pixels, draws full-viewport color fades and manages
 * orientation autorotation. `calcAspect`, reached through `SetScreenOrientation` or
 * `SetCameraRect`, must run first: it stores the design size and the viewport's pixel origin and
 * size. `CalcPos*`/`CalcSize*`, the fade drawing and the scaled `GUIStyle` builders all divide by
 * that stored design size. A `StartFade*` call sets the fade state and starting alpha. `OnGUI`
 * then dispatches through a handler table each call until the state reaches finish, which callers
 * detect with `IsFinishFade`.
 */
using System;
using UnityEngine;

public sealed class SceneManager : MonoBehaviour
{
    public delegate void OrientationChaged();

    /// <summary>
    /// Alpha step per 60 fps frame. At 60 fps one step is 0.05 × 1.0417 ≈ 0.052, so a full fade
    /// takes about 20 frames.
    /// </summary>
    private const float FADE_SPD = 0.05f;

    /// <summary>
    /// Set only by `GetInstance`.
    /// </summary>
    private static SceneManager s_Instance = null;

    private delegate void FadeAction();

    private int m_CurrentScene;

    private int m_PrevScene;

    /// <summary>
    /// Elapsed time in units of 1/62.5 s, so steps scale with frame time. At 60 fps deltaTime ≈
    /// 0.01667 gives 1.0417.
    /// </summary>
    private float m_DeltaFrame60;

    private float m_FadeAlpha;

    private float m_FadeSpd;

    private Color m_FadeColor;

    private Consts.eFadeState m_FadeState;

    private Texture2D m_FadeTexture;

    /// <summary>
    /// Indexed by the integer value of the current fade state.
    /// </summary>
    private SceneManager.FadeAction[] m_FadeActions;

    /// <summary>
    /// The four public autorotate flags hold the values saved by `LockScreenOrientation` and
    /// restored by `UnLockScreenOrientation`.
    /// </summary>
    public bool m_AutorotateToPortrait;

    public bool m_AutorotateToPortraitUpsideDown;

    public bool m_AutorotateToLandscapeLeft;

    public bool m_AutorotateToLandscapeRight;

    private ScreenOrientation m_OrientationPrev = ScreenOrientation.Portrait;

    public ScreenOrientation m_Orientation = ScreenOrientation.Portrait;

    public bool isCheat;

    /// <summary>
    /// Viewport in normalized camera coordinates, as computed by `calcAspect`.
    /// </summary>
    public Rect m_ScreenRect;

    /// <summary>
    /// The design width and height, which are also the divisors for every `CalcPos*`/`CalcSize*`
    /// call. While they are 0, before `calcAspect` runs, those results become infinite or NaN.
    /// </summary>
    public float m_Width;

    public float m_Height;

    public int m_BuffWidth;

    public int m_BuffHeight;

    public int m_FontSize;

    /// <summary>
    /// Viewport origin and size in screen pixels. Because the viewport is centered, the top offset
    /// equals the bottom offset, so this serves as the GUI top-left.
    /// </summary>
    public Vector2 m_ScreenLeftTop;

    public Vector2 m_ScreenSize;

    public byte m_ReadStageType;

    public byte m_ReadArea;

    public byte m_ReadPlayField;

    public int m_LatestQuitScene;

    private bool IsReady;

    private bool IsChangeScene;

    private float LoadingTime;

    public DateTime SaveTime;

    public bool fPuzzleInterruption;

    private float X_Ci = 1f;

    private float Y_Ci = 1f;

    public SceneManager.OrientationChaged onOrientationChanged
    {
        get;
        set;
    }

    private SceneManager()
    {
    }

    public int GetPrevScene()
    {
        return this.m_PrevScene;
    }

    private void Awake()
    {
        this.m_CurrentScene = 0;
        this.m_PrevScene = 0;
        this.m_FadeAlpha = 0f;
        this.m_FadeState = Consts.eFadeState.eNone;
        // The order must match the integer values of `Consts.eFadeState`, because `OnGUI` casts
        // the state to an index here. The last entry reuses `FadeIn`, and `FadeIn` alone moves the
        // in-out state on to fading out.
        SceneManager.FadeAction[] actions = new SceneManager.FadeAction[]
        {
            new SceneManager.FadeAction(this.FadeNone),
            new SceneManager.FadeAction(this.FadeIn),
            new SceneManager.FadeAction(this.FadeOut),
            new SceneManager.FadeAction(this.FadeFinish),
            new SceneManager.FadeAction(this.FadeIn)
        };
        this.m_FadeActions = new SceneManager.FadeAction[actions.Length];
        for (int i = 0; i < actions.Length; i++)
        {
            this.m_FadeActions[i] = actions[i];
        }
        this.m_FadeSpd = FADE_SPD;
        this.m_FadeColor = new Color(0f, 0f, 0f, 0f);
        this.m_FadeTexture = new Texture2D(1, 1);
        // Passing the component keeps its whole `GameObject` alive across scene loads.
        UnityEngine.Object.DontDestroyOnLoad(this);
    }

    private void Update()
    {
        // Clears both flags only when a change is pending, the loaded level index equals
        // `m_CurrentScene`, and the scene has reported ready through `SetSceneReady`.
        if (this.IsChangeScene && this.m_CurrentScene == Application.loadedLevel && this.IsReady)
        {
            this.IsChangeScene = false;
            this.IsReady = false;
        }
    }

    private void OnGUI()
    {
        // Runs once per `OnGUI` call, and Unity may call `OnGUI` several times per frame, so one
        // fade step is applied on each call.
        this.m_DeltaFrame60 = Time.deltaTime * 62.5f;
        this.m_FadeActions[(int)this.m_FadeState]();
    }

    private void OnApplicationPause(bool value)
    {
    }

    private void OnApplicationQuit()
    {
    }

    private void FadeNone()
    {
    }

    private void FadeIn()
    {
        // The lowest GUI depth draws above every other `OnGUI` script, so the overlay covers all
        // GUI.
        GUI.depth = int.MinValue;
        this.m_FadeAlpha += this.m_FadeSpd * this.m_DeltaFrame60;
        if (this.m_FadeAlpha >= 1f)
        {
            this.m_FadeAlpha = 1f;
            // In the in-out state, reaching full alpha switches to fading out. Otherwise the fade
            // finishes, held opaque.
            if (this.m_FadeState == Consts.eFadeState.eFadeInOut)
            {
                this.m_FadeState = Consts.eFadeState.eFadeOut;
            }
            else
            {
                this.m_FadeState = Consts.eFadeState.eFinish;
            }
        }
        // A 1×1 texture carries the fade color and alpha. `DrawTexture` stretches it over the
        // viewport, and `Apply` uploads the changed pixel before drawing.
        this.m_FadeTexture.SetPixel(0, 0, new Color(this.m_FadeColor.r, this.m_FadeColor.g, this.m_FadeColor.b, this.m_FadeAlpha));
        this.m_FadeTexture.Apply();
        // Covers only the design area inside the bars, from design (0,0) to (`m_Width`,
        // `m_Height`).
        GUI.DrawTexture(new Rect(this.CalcPosX(0f), this.CalcPosY(0f), this.CalcSizeX(this.m_Width), this.CalcSizeY(this.m_Height)), this.m_FadeTexture);
    }

    private void FadeOut()
    {
        GUI.depth = int.MinValue;
        // Reaching 0 clamps the alpha and finishes with a transparent pixel.
        this.m_FadeAlpha -= this.m_FadeSpd * this.m_DeltaFrame60;
        if (this.m_FadeAlpha <= 0f)
        {
            this.m_FadeAlpha = 0f;
            this.m_FadeState = Consts.eFadeState.eFinish;
        }
        this.m_FadeTexture.SetPixel(0, 0, new Color(this.m_FadeColor.r, this.m_FadeColor.g, this.m_FadeColor.b, this.m_FadeAlpha));
        this.m_FadeTexture.Apply();
        GUI.DrawTexture(new Rect(this.CalcPosX(0f), this.CalcPosY(0f), this.CalcSizeX(this.m_Width), this.CalcSizeY(this.m_Height)), this.m_FadeTexture);
    }

    /// <summary>
    /// Keeps drawing the last pixel, so a finished fade-in keeps the screen covered until
    /// `ClearFade` or a new fade.
    /// </summary>
    private void FadeFinish()
    {
        GUI.depth = int.MinValue;
        GUI.DrawTexture(new Rect(this.CalcPosX(0f), this.CalcPosY(0f), this.CalcSizeX(this.m_Width), this.CalcSizeY(this.m_Height)), this.m_FadeTexture);
    }

    /// <summary>
    /// The stored color alpha is unused. Drawing uses `m_FadeAlpha`, and the texture is primed here
    /// so the first frame shows the starting alpha.
    /// </summary>
    public void StartFadeIn()
    {
        this.m_FadeSpd = FADE_SPD;
        this.m_FadeAlpha = 0f;
        this.m_FadeColor = new Color(0f, 0f, 0f, 0f);
        this.m_FadeTexture.SetPixel(0, 0, new Color(this.m_FadeColor.r, this.m_FadeColor.g, this.m_FadeColor.b, this.m_FadeAlpha));
        this.m_FadeTexture.Apply();
        this.m_FadeState = Consts.eFadeState.eFadeIn;
    }

    public void StartFadeIn(float fadeSpd)
    {
        this.m_FadeSpd = fadeSpd;
        this.m_FadeAlpha = 0f;
        this.m_FadeColor = new Color(0f, 0f, 0f, 0f);
        this.m_FadeTexture.SetPixel(0, 0, new Color(this.m_FadeColor.r, this.m_FadeColor.g, this.m_FadeColor.b, this.m_FadeAlpha));
        this.m_FadeTexture.Apply();
        this.m_FadeState = Consts.eFadeState.eFadeIn;
    }

    public void StartFadeIn(float fadeSpd, float r, float g, float b)
    {
        this.m_FadeSpd = fadeSpd;
        this.m_FadeAlpha = 0f;
        this.m_FadeColor = new Color(r, g, b, 0f);
        this.m_FadeTexture.SetPixel(0, 0, new Color(this.m_FadeColor.r, this.m_FadeColor.g, this.m_FadeColor.b, this.m_FadeAlpha));
        this.m_FadeTexture.Apply();
        this.m_FadeState = Consts.eFadeState.eFadeIn;
    }

    /// <summary>
    /// Starts fully opaque at alpha 1 and counts down in `FadeOut`.
    /// </summary>
    public void StartFadeOut()
    {
        this.m_FadeSpd = FADE_SPD;
        this.m_FadeAlpha = 1f;
        this.m_FadeColor = new Color(0f, 0f, 0f, 0f);
        this.m_FadeTexture.SetPixel(0, 0, new Color(this.m_FadeColor.r, this.m_FadeColor.g, this.m_FadeColor.b, this.m_FadeAlpha));
        this.m_FadeTexture.Apply();
        this.m_FadeState = Consts.eFadeState.eFadeOut;
    }

    public void StartFadeOut(float fadeSpd)
    {
        this.m_FadeSpd = fadeSpd;
        this.m_FadeAlpha = 1f;
        this.m_FadeColor = new Color(0f, 0f, 0f, 0f);
        this.m_FadeTexture.SetPixel(0, 0, new Color(this.m_FadeColor.r, this.m_FadeColor.g, this.m_FadeColor.b, this.m_FadeAlpha));
        this.m_FadeTexture.Apply();
        this.m_FadeState = Consts.eFadeState.eFadeOut;
    }

    public void StartFadeOut(float fadeSpd, float r, float g, float b)
    {
        this.m_FadeSpd = fadeSpd;
        this.m_FadeAlpha = 1f;
        this.m_FadeColor = new Color(r, g, b, 0f);
        this.m_FadeTexture.SetPixel(0, 0, new Color(this.m_FadeColor.r, this.m_FadeColor.g, this.m_FadeColor.b, this.m_FadeAlpha));
        this.m_FadeTexture.Apply();
        this.m_FadeState = Consts.eFadeState.eFadeOut;
    }

    /// <summary>
    /// Starts at alpha 0, rises to 1 through `FadeIn`, then falls back to 0 before finishing.
    /// </summary>
    public void StartFadeInOut(float fadeSpd, float r, float g, float b)
    {
        this.m_FadeSpd = fadeSpd;
        this.m_FadeAlpha = 0f;
        this.m_FadeColor = new Color(r, g, b, 0f);
        this.m_FadeTexture.SetPixel(0, 0, new Color(this.m_FadeColor.r, this.m_FadeColor.g, this.m_FadeColor.b, this.m_FadeAlpha));
        this.m_FadeTexture.Apply();
        this.m_FadeState = Consts.eFadeState.eFadeInOut;
    }

    /// <summary>
    /// Stops drawing immediately but leaves the alpha and pixel as they are; the next `StartFade*`
    /// resets them.
    /// </summary>
    public void ClearFade()
    {
        this.m_FadeSpd = FADE_SPD;
        this.m_FadeState = Consts.eFadeState.eNone;
    }

    public bool IsFinishFade()
    {
        return this.m_FadeState.Equals(Consts.eFadeState.eFinish);
    }

    /// <summary>
    /// Creates a new `GameObject` on first use; later calls return the same component.
    /// </summary>
    public static SceneManager GetInstance()
    {
        if (SceneManager.s_Instance == null)
        {
            SceneManager.s_Instance = new GameObject("SceneManager").AddComponent<SceneManager>();
        }
        return SceneManager.s_Instance;
    }

    public void SetScreenOrientation(Camera camera, ScreenOrientation orientation, bool portrait, bool portraitDown, bool left, bool right)
    {
        // Landscape uses an 800×480 design area and portrait 480×800. Other orientation values
        // leave the camera rect unchanged.
        if (orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight)
        {
            camera.rect = this.calcAspect(800f, 480f);
        }
        else if (orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown)
        {
            camera.rect = this.calcAspect(480f, 800f);
        }
        Screen.orientation = orientation;
        Screen.autorotateToPortrait = portrait;
        Screen.autorotateToPortraitUpsideDown = portraitDown;
        Screen.autorotateToLandscapeLeft = left;
        Screen.autorotateToLandscapeRight = right;
        // The requested orientation is applied first, then autorotation is enabled, so the device
        // can turn only among the orientations allowed above.
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    /// <summary>
    /// Saves the current flags, then disables the other axis so only the present axis may rotate.
    /// Calls must pair with `UnLockScreenOrientation`: a second lock would save the already
    /// restricted flags.
    /// </summary>
    public void LockScreenOrientation()
    {
        this.m_AutorotateToPortrait = Screen.autorotateToPortrait;
        this.m_AutorotateToPortraitUpsideDown = Screen.autorotateToPortraitUpsideDown;
        this.m_AutorotateToLandscapeLeft = Screen.autorotateToLandscapeLeft;
        this.m_AutorotateToLandscapeRight = Screen.autorotateToLandscapeRight;
        if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
        }
        else
        {
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
        }
    }

    public void UnLockScreenOrientation()
    {
        Screen.autorotateToPortrait = this.m_AutorotateToPortrait;
        Screen.autorotateToPortraitUpsideDown = this.m_AutorotateToPortraitUpsideDown;
        Screen.autorotateToLandscapeLeft = this.m_AutorotateToLandscapeLeft;
        Screen.autorotateToLandscapeRight = this.m_AutorotateToLandscapeRight;
    }

    public void SetCameraRect(Camera camera, float width, float height)
    {
        camera.rect = this.calcAspect(width, height);
    }

    /// <summary>
    /// Shrinks the viewport on the axis where the screen is relatively longer and centers it. For
    /// 480×800 design (0.6) on 1080×1920 (0.5625), ratio is 0.9375: height 0.9375, y 0.03125. On
    /// 1440×1920 (0.75), ratio is 1.25: width 0.8, x 0.1.
    /// </summary>
    public Rect calcAspect(float width, float height)
    {
        float designAspect = width / height;
        float screenAspect = (float)Screen.width / (float)Screen.height;
        float ratio = screenAspect / designAspect;
        Rect result = new Rect(0f, 0f, 1f, 1f);
        if (1f > ratio)
        {
            result.x = 0f;
            result.y = (1f - ratio) / 2f;
            result.width = 1f;
            result.height = ratio;
        }
        else
        {
            float viewWidth = 1f / ratio;
            result.x = (1f - viewWidth) / 2f;
            result.y = 0f;
            result.width = viewWidth;
            result.height = 1f;
        }
        // Every call replaces the stored design size and viewport, so the last call decides the
        // mapping used by all `Calc*` methods and fades.
        this.m_Width = width;
        this.m_Height = height;
        this.m_ScreenRect = result;
        this.m_ScreenLeftTop = new Vector2(this.m_ScreenRect.x * Screen.width, this.m_ScreenRect.y * Screen.height);
        this.m_ScreenSize = new Vector2(this.m_ScreenRect.width * Screen.width, this.m_ScreenRect.height * Screen.height);
        return result;
    }

    public void SetSceneReady(bool ready)
    {
        this.IsReady = ready;
    }

    /// <summary>
    /// Treats LoadingTime in the same milliseconds as targetFrame × 1000/60 and returns the 60 fps
    /// frames still missing, or 0. For targetFrame 30 (500) and LoadingTime 200: d = −300, giving
    /// 18 frames.
    /// </summary>
    public int CalcWaitFrame(int targetFrame)
    {
        float targetTime = targetFrame * 1000f / 60f;
        float d = this.LoadingTime - targetTime;
        int result = 0;
        if (d < 0f)
        {
            result = Mathf.RoundToInt(d * 60f / 1000f);
            result = Mathf.Abs(result);
        }
        else
        {
            result = 0;
        }
        return result;
    }

    public int GetCurrentScene()
    {
        return this.m_CurrentScene;
    }

    public ScreenOrientation Orientation { get { return Screen.orientation; } set { Screen.orientation = value; } }

    public GUIStyle GetWindowStyle(int fontSize, TextAnchor anchor, Color32 color)
    {
        GUIStyle style = this.i_CloneStyle(GUI.skin.window, fontSize, anchor, FontStyle.Normal, color);
        style.border = new RectOffset(0, 0, 0, 0);
        return style;
    }

    public GUIStyle GetButtonStyle(int fontSize, TextAnchor anchor)
    {
        return this.i_CloneStyle(GUI.skin.button, fontSize, anchor, FontStyle.Normal, Color.white);
    }

    public GUIStyle GetButtonStyle(int fontSize, TextAnchor anchor, Color32 color)
    {
        return this.i_CloneStyle(GUI.skin.button, fontSize, anchor, FontStyle.Normal, color);
    }

    public GUIStyle GetButtonStyle(int fontSize, TextAnchor anchor, FontStyle fontStyle, Color32 color)
    {
        return this.i_CloneStyle(GUI.skin.button, fontSize, anchor, fontStyle, color);
    }

    public GUIStyle GetButtonStyle(int fontSize, TextAnchor anchor, FontStyle fontStyle)
    {
        return this.i_CloneStyle(GUI.skin.button, fontSize, anchor, fontStyle, Color.white);
    }

    public GUIStyle GetBoxStyle(int fontSize, TextAnchor anchor)
    {
        return this.i_CloneStyle(GUI.skin.box, fontSize, anchor, FontStyle.Normal, Color.white);
    }

    public GUIStyle GetBoxStyle(int fontSize, TextAnchor anchor, Color32 color)
    {
        return this.i_CloneStyle(GUI.skin.box, fontSize, anchor, FontStyle.Normal, color);
    }

    public GUIStyle GetBoxStyle(int fontSize, TextAnchor anchor, FontStyle fontStyle, Color32 color)
    {
        return this.i_CloneStyle(GUI.skin.box, fontSize, anchor, fontStyle, color);
    }

    public GUIStyle GetBoxStyle(int fontSize, TextAnchor anchor, FontStyle fontStyle)
    {
        return this.i_CloneStyle(GUI.skin.box, fontSize, anchor, fontStyle, Color.white);
    }

    public GUIStyle GetTextFieldStyle(int fontSize, TextAnchor anchor)
    {
        return this.i_CloneStyle(GUI.skin.textField, fontSize, anchor, FontStyle.Normal, Color.white);
    }

    public GUIStyle GetTextFieldStyle(int fontSize, TextAnchor anchor, Color32 color)
    {
        return this.i_CloneStyle(GUI.skin.textField, fontSize, anchor, FontStyle.Normal, color);
    }

    public GUIStyle GetTextFieldStyle(int fontSize, TextAnchor anchor, FontStyle fontStyle, Color32 color)
    {
        return this.i_CloneStyle(GUI.skin.textField, fontSize, anchor, fontStyle, color);
    }

    public GUIStyle GetTextFieldStyle(int fontSize, TextAnchor anchor, FontStyle fontStyle)
    {
        return this.i_CloneStyle(GUI.skin.textField, fontSize, anchor, fontStyle, Color.white);
    }

    public GUIStyle GetLabelStyle(int fontSize, TextAnchor anchor)
    {
        return this.i_CloneStyle(GUI.skin.label, fontSize, anchor, FontStyle.Normal, Color.white);
    }

    public GUIStyle GetLabelStyle(int fontSize, TextAnchor anchor, Color32 color)
    {
        return this.i_CloneStyle(GUI.skin.label, fontSize, anchor, FontStyle.Normal, color);
    }

    public GUIStyle GetLabelStyle(int fontSize, TextAnchor anchor, FontStyle fontStyle, Color32 color)
    {
        return this.i_CloneStyle(GUI.skin.label, fontSize, anchor, fontStyle, color);
    }

    public GUIStyle GetLabelStyle(int fontSize, TextAnchor anchor, FontStyle fontStyle)
    {
        return this.i_CloneStyle(GUI.skin.label, fontSize, anchor, fontStyle, Color.white);
    }

    public GUIStyle GetToggleStyle(int fontSize, TextAnchor anchor)
    {
        return this.i_CloneStyle(GUI.skin.toggle, fontSize, anchor, FontStyle.Normal, Color.white);
    }

    public GUIStyle GetToggleStyle(int fontSize, TextAnchor anchor, Color32 color)
    {
        return this.i_CloneStyle(GUI.skin.toggle, fontSize, anchor, FontStyle.Normal, color);
    }

    public GUIStyle GetToggleStyle(int fontSize, TextAnchor anchor, FontStyle fontStyle, Color32 color)
    {
        return this.i_CloneStyle(GUI.skin.toggle, fontSize, anchor, fontStyle, color);
    }

    public GUIStyle GetToggleStyle(int fontSize, TextAnchor anchor, FontStyle fontStyle)
    {
        return this.i_CloneStyle(GUI.skin.toggle, fontSize, anchor, fontStyle, Color.white);
    }

    public GUIStyle GetTextAreaStyle(int fontSize, TextAnchor anchor)
    {
        return this.i_CloneStyle(GUI.skin.textArea, fontSize, anchor, FontStyle.Normal, Color.white);
    }

    public GUIStyle GetTextAreaStyle(int fontSize, TextAnchor anchor, Color32 color)
    {
        return this.i_CloneStyle(GUI.skin.textArea, fontSize, anchor, FontStyle.Normal, color);
    }

    public GUIStyle GetTextAreaStyle(int fontSize, TextAnchor anchor, FontStyle fontStyle, Color32 color)
    {
        return this.i_CloneStyle(GUI.skin.textArea, fontSize, anchor, fontStyle, color);
    }

    public GUIStyle GetTextAreaStyle(int fontSize, TextAnchor anchor, FontStyle fontStyle)
    {
        return this.i_CloneStyle(GUI.skin.textArea, fontSize, anchor, fontStyle, Color.white);
    }

    /// <summary>
    /// Copies a skin style and sets only the normal-state text color. The design font size is
    /// scaled by viewport height and truncated: 24 on an 800-high design shown 1800 px tall becomes
    /// 54.
    /// </summary>
    private GUIStyle i_CloneStyle(GUIStyle original, int fontSize, TextAnchor anchor, FontStyle fontstyle, Color32 color)
    {
        return new GUIStyle(original)
        {
            normal =
            {
                textColor = color
            },
            fontStyle = fontstyle,
            fontSize = (int)this.CalcSizeY(fontSize),
            alignment = anchor
        };
    }

    /// <summary>
    /// Maps a design coordinate to a GUI pixel. With width 480, 1080 px viewport and left offset 0,
    /// x = 240 gives 540.
    /// </summary>
    public float CalcPosX(float x)
    {
        return x / this.m_Width * this.m_ScreenSize.x + this.m_ScreenLeftTop.x;
    }

    public float CalcPosY(float y)
    {
        return y / this.m_Height * this.m_ScreenSize.y + this.m_ScreenLeftTop.y;
    }

    public float CalcSizeX(float x)
    {
        return x / this.m_Width * this.m_ScreenSize.x;
    }

    public float CalcSizeY(float y)
    {
        return y / this.m_Height * this.m_ScreenSize.y;
    }

    public Rect CalcRect(float x, float y, float width, float height)
    {
        return new Rect(this.CalcPosX(x), this.CalcPosY(y), this.CalcSizeX(width), this.CalcSizeY(height));
    }

    /// <summary>
    /// x and y are offsets from the viewport center, and the rect of the given design size is
    /// centered on that point.
    /// </summary>
    public Rect CalcRectCenter(float x, float y, float width, float height)
    {
        return new Rect(this.CalcPosX(x) + this.m_ScreenSize.x / 2f - this.CalcSizeX(width) / 2f, this.CalcPosY(y) + this.m_ScreenSize.y / 2f - this.CalcSizeY(height) / 2f, this.CalcSizeX(width), this.CalcSizeY(height));
    }

    /// <summary>
    /// Returns 0.6 divided by the screen aspect: 1080×1920 gives 0.6 / 0.5625 ≈ 1.067.
    /// </summary>
    public float CalcScreenMaxHeightRate()
    {
        float designAspect = 0.6f;
        float screenAspect = (float)Screen.width / (float)Screen.height;
        return designAspect / screenAspect;
    }

    public bool GetReturnPuzzleEnable()
    {
        return this.fPuzzleInterruption;
    }

    /// <summary>
    /// A 1080 px width gives 1.5. The clamp keeps the result between 1 and 2, so a 540 px width
    /// still gives 1.
    /// </summary>
    public float GetAdsSizeRate_X()
    {
        return Mathf.Clamp(Screen.width / 720f * this.X_Ci, 1f, 2f);
    }

    public float GetAdsSizeRate_Y()
    {
        return Mathf.Clamp(Screen.height / 1280f * this.Y_Ci, 1f, 2f);
    }
}
