using UnityEngine;

/// <summary>
/// Behaviour component of dynamic font object
/// </summary>
public class ALTDynamicFont : MonoBehaviour {
	public TextMesh m_TextMesh;
	
	private MeshRenderer m_MeshRenderer;
	private Transform m_Transform;

	/// <summary>
	/// Text which will be displayed. Set on TextMesh.text
	/// </summary>
	public string text{
		get{
			return m_TextMesh.text;
		}
		set{
			m_TextMesh.text=value;
		}
	}
	/// <summary>
	/// Visibility. Set on MeshRenderer.enabled
	/// </summary>
	public bool visible{
		get{
			return m_MeshRenderer.enabled;
		}
		set{
			m_MeshRenderer.enabled=value;
		}
	}
	/// <summary>
	/// Font color. Set on TextMesh.color
	/// </summary>
	public Color tintColor{
		get{
			return m_TextMesh.color;
		}
		set{
			m_TextMesh.color=value;
		}
	}
	/// <summary>
	/// Font color. Set on TextMesh.color
	/// </summary>
	public Color32 tintColor32{
		get{
			// Reading converts the float colour to 0–255 bytes, so finer values are rounded.
			return m_TextMesh.color;
		}
		set{
			m_TextMesh.color=value;
		}
	}
	/// <summary>
	/// Bounding box in global space
	/// </summary>
	public Rect worldRect{
		get{
			return GetRect(false);
		}
	}
	void Awake(){
		InitComponents();
	}

	/// <summary>
	/// Gets the required component
	/// </summary>
	public void InitComponents(){
		// Only empty fields are filled, so a TextMesh assigned in the inspector is kept.
		if (m_MeshRenderer == null) {
			m_MeshRenderer = GetComponent<MeshRenderer>();
		}
		if (m_TextMesh == null) {
			m_TextMesh = GetComponent<TextMesh>();
		}
		if (m_Transform == null) {
			m_Transform = transform;
		}
	}

	/// <summary>
	/// With no parent, local and world space coincide and the point is returned unchanged.
	/// </summary>
	private Vector2 toWorld(Vector2 v){
		if(m_Transform.parent!=null){
			return m_Transform.parent.localToWorldMatrix.MultiplyPoint3x4(v);
		}
		return v;
	}
	
	private Vector2 fromWorld(Vector2 v){
		if(m_Transform.parent!=null){
			return m_Transform.parent.worldToLocalMatrix.MultiplyPoint3x4(v);
		}
		return v;
	}



	/// <summary>
	/// Gets the bounding box
	/// </summary>
	/// <param name='local'>
	/// Local Space or global space
	/// </param>
	private Rect GetRect(bool local){
		// worldRect can be read before Awake has run, so components are fetched here if needed.
		if (m_MeshRenderer== null) {
			InitComponents();
		}
		Vector3 center = m_MeshRenderer.bounds.center;
		Vector3 extents = m_MeshRenderer.bounds.extents;
		
		// With a parent scaled by 2, world centre (4,0) and extents (2,1) become local centre
		// (2,0) and extents (1,0.5).
		if(local && m_Transform.parent!=null){
			Vector3 localMax = m_Transform.parent.worldToLocalMatrix.MultiplyPoint3x4(center+extents);
			center = m_Transform.parent.worldToLocalMatrix.MultiplyPoint3x4(center);
			extents = localMax - center;
		}
		Rect r;
		// Centre (3,1) and extents (2,0.5) give Rect(1, 0.5, 4, 1). Top-down mode uses z in place
		// of y.
		if(OT.world == OT.World.WorldTopDown2D){
			r = new Rect(center.x - extents.x, center.z - extents.z,
			                     extents.x * 2.0f, extents.z * 2.0f);
		}else{
			r = new Rect(center.x - extents.x, center.y - extents.y,
			                     extents.x * 2.0f, extents.y * 2.0f);
		}
		return r;
	}
}
