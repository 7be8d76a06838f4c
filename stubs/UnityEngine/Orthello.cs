// Stand-in for the Orthello 2D sprite framework (OT, OTView, OTSprite, OTTextSprite,
// OTClippingAreaSprite, actions). Sprites hold state only; nothing is drawn. World units are
// screen pixels with the screen centre at 0,0. A blank sprite (from a blank prefab) gets a place
// of its own, one under another, so that no two overlap and a tap can reach each of them.
using System.Collections.Generic;
using UnityEngine;

public static class OT
{
    public enum World { World2D, WorldTopDown2D }
    public static World world { get { return World.World2D; } }
    public static OTView view { get; } = new OTView();
}

public class OTView
{
    public Camera camera { get; private set; }
    public void InitView() { camera = new Camera(); }
    /// <summary>The touch point in world units.</summary>
    public Vector2 mouseWorldPosition
    {
        get { return new Vector2(Input.mousePosition.x - Screen.width / 2f, Input.mousePosition.y - Screen.height / 2f); }
    }
}

public class OTSprite : MonoBehaviour
{
    internal static int s_NextPlace;
    /// <summary>Size and spacing of the places blank sprites get.</summary>
    public const float BLANK_SIZE = 40f, BLANK_SPACING = 50f;

    [SerializeField] int m_FrameIndex;
    [SerializeField] bool m_Visible = true;
    [SerializeField] Color m_TintColor = Color.white;
    [SerializeField] float m_Alpha = 1f;
    [SerializeField] Vector2 m_Size = new Vector2(BLANK_SIZE, BLANK_SIZE);
    [SerializeField] float m_Rotation;
    readonly List<OTActionController> m_Controllers = new List<OTActionController>();

    public int frameIndex { get { return m_FrameIndex; } set { m_FrameIndex = value; } }
    public bool visible { get { return m_Visible; } set { m_Visible = value; } }
    public Color tintColor { get { return m_TintColor; } set { m_TintColor = value; } }
    public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
    public float rotation { get { return m_Rotation; } set { m_Rotation = value; } }
    public Vector2 worldPosition { get { return transform.position; } set { transform.position = value; } }
    public Vector2 position { get { return transform.localPosition; } set { transform.localPosition = value; } }
    public Vector2 worldSize { get { return m_Size; } set { m_Size = value; } }
    public Vector2 size { get { return m_Size; } set { m_Size = value; } }

    public void ForceUpdate() { }
    public void AddController(OTActionController controller) { m_Controllers.Add(controller); controller.m_Owner = this; }

    /// <summary>Gives a blank sprite its own place: the next slot down a column from the screen top.</summary>
    internal virtual void TakePlace()
    {
        position = new Vector2(0f, Screen.height / 2f - BLANK_SPACING / 2f - BLANK_SPACING * s_NextPlace++);
    }
}

public class OTTextSprite : OTSprite
{
    [SerializeField] string m_Text = string.Empty;
    public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
}

/// <summary>A blank clipping area clips nothing and so covers the whole world.</summary>
public class OTClippingAreaSprite : OTSprite
{
    public const float WHOLE_WORLD = 1000000f;
    [SerializeField] int m_ClipLayer = -1;
    public int clipLayer { get { return m_ClipLayer; } set { m_ClipLayer = value; } }

    internal override void TakePlace()
    {
        position = Vector2.zero;
        worldSize = new Vector2(WHOLE_WORLD, WHOLE_WORLD);
    }
}

public enum OTEasing { Linear, QuadIn }

public abstract class OTAction
{
    internal abstract void Apply(OTSprite sprite);
}

/// <summary>Sets the owner's size; with nothing drawn, the change is applied at once.</summary>
public class OTActionSize : OTAction
{
    readonly Vector2 m_To;
    public OTActionSize(Vector2 toSize, float duration, OTEasing easing) { m_To = toSize; }
    internal override void Apply(OTSprite sprite) { sprite.size = m_To; }
}

public class OTActionController
{
    internal OTSprite m_Owner;
    readonly Dictionary<string, OTAction> m_Actions = new Dictionary<string, OTAction>();
    public void Add(string name, OTAction action) { m_Actions[name] = action; }
    public void Run(string name) { if (m_Owner != null) m_Actions[name].Apply(m_Owner); }
    public void Stop() { }
}
