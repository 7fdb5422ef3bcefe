/*
 * Base behaviour for map objects. The virtual hooks default to doing nothing, returning the target
 * position unchanged, or returning None. Awake caches the transform, Start lifts the object by the
 * map's tile offset, and FixedUpdate keeps depth tied to vertical position.
 */
using System;
using UnityEngine;

public class ObjBase : MonoBehaviour
{
	public enum ObjType
	{
		None = 0,
		Box,
		Sp,
		Hp,
		ItemBox,
		Trap,
		Warp,
		Bush,
		ATrap,
	}
	
	public bool m_isHalfUp;
	public bool m_isSorting = true;
	public bool m_isTileCollision;

	public Transform m_kTf;
	private Vector3 m_kTempPos;

    public bool m_isArrowPass;
    public bool m_isUnitColliderCheck;

    public virtual Vector3 CollisionEvent (int iIndex, int iTileX, int iTileY, Unit pUnit, Vector3 kTargetPos) { return kTargetPos; }

    // 화살 충돌처리
    // 화살이 충돌을 일으킬 객체와 화살오브젝트를 인자로 가짐
    // Arrow.ArrowObj는 화살 하나를 가지고 있는 구조체임
    public virtual bool ArrowCollisionEvent( Arrow arrow, Arrow.ArrowObj arrowObj)
    {
        // The arrow is destroyed only when neither the arrow nor this object allows pass-through
        // and this object's 2D collider contains the arrow's local position; the method returns
        // true when the arrow was stopped.
        if (arrow.GetIsArrowPass() == false && m_isArrowPass == false && GetComponent<Collider2D>() != null &&
            GetComponent<Collider2D>().OverlapPoint(arrowObj.m_pArrowObj.transform.localPosition) == true)
        {
            arrow.DestroyArrow(arrowObj, gameObject, arrowObj.m_pArrowObj.transform.position, Effect_obj.Type.ObjHit);
            return true;
        }
        return false;
    }

    public virtual void NotCollisionEvent (Unit pUnit) { }
	
	public virtual ObjBase.ObjType GetObjType()
	{
		return ObjBase.ObjType.None;
	}
	
	protected void Awake()
	{
        m_kTf = transform;
		m_kTempPos = Vector3.zero;
	}

    protected void Start()
    {
        float fAdjTile = MapManager.m_fTileAdjY;
        // Half-up objects sit 0.3 above the usual tile offset.
        if (m_isHalfUp)
        {
            fAdjTile += 0.3f;
        }

        // The offset is added, not assigned, so each call shifts the object again; subclasses hide
        // Start with new and call base.Start once.
        m_kTf.localPosition += new Vector3(0, fAdjTile, 0);
    }
	
	public virtual void TimeStamp(float fDeldu)
	{

	}
	
	protected void FixedUpdate()
	{
		if (m_isSorting)
		{
			// z follows world y minus 100, so draw depth follows vertical position on the map.
			m_kTempPos.Set(m_kTf.localPosition.x, m_kTf.localPosition.y, m_kTf.position.y - 100.0f);
			m_kTf.localPosition = m_kTempPos;
		}
		
	}

}
