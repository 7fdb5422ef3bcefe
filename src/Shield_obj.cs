/*
 * A map object that reports itself as ATrap. When BushAreaCheck is called and it shares an
 * isometric tile with any bush, its look changes: if the given unit is on the local player's team,
 * the sprite becomes half transparent; otherwise its renderer is turned off. Nothing here undoes
 * either change.
 */
using UnityEngine;


public class Shield_obj : ObjBase
{
	bool m_isOnBush;
	int m_iBushGroupNum = 0;

	// Use this for initialization
	public new void Start ()
	{
		base.Start ();
	}

    public void BushAreaCheck(Unit pUnit)
    {
        Transform tf = transform;
        foreach( Bush_obj obj in BushManager.GetInst().GetBushList())
        {
            // Skips bush entries that have been destroyed or are null.
            if( obj )
            {
                int iMyTileX;
                int iMyTileY;
                // This object's own tile is worked out again for each bush, and it gives the same
                // result each time.
                MapManager.GetInst().GetIsoTilePos(tf.position, out iMyTileX, out iMyTileY);
                int iBushTileX, iBushTileY;
                MapManager.GetInst().GetIsoTilePos(obj.transform.position, out iBushTileX, out iBushTileY);
                if ( iMyTileX == iBushTileX && iMyTileY == iBushTileY)
                {
                    if(pUnit.m_pGameScene.m_pMe.IsMyTeam(pUnit) == true)
					{
                        tk2dSprite spr = GetComponent<tk2dSprite>();
                        Color c = spr.color;
                        c.a = 0.5f;
                        spr.color = c;
                    }
                    else
                    {
						GetComponent<Renderer>().enabled = false;
                    }
                }
            }
        }
    }

    public override ObjBase.ObjType GetObjType()
    {
        return ObjType.ATrap;
    }
}
