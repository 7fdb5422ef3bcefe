/*
 * A pool of GameObjects built by a caller-supplied initializer. PopObject takes an idle object
 * from the stack, creating a batch of m_iAllocateCount first if the stack is empty; it then
 * activates the object and records it in m_pObjList. PushObject deactivates the object and returns
 * it to the stack, and Dispose destroys both idle objects and objects still handed out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ObjectPool
{
    public delegate GameObject Initializer();

    private int m_iAllocateCount;
    private Initializer initializer;
    private Stack<GameObject> m_pObjStack;

    public List<GameObject> m_pObjList;

    /// <summary>
    /// Leaves the stack and list null; Dispose checks for this and returns.
    /// </summary>
    public ObjectPool()
    { }

    public ObjectPool(int ac, Initializer fn)
    {
        m_iAllocateCount = ac;
        initializer = fn;
        m_pObjStack = new Stack<GameObject>();
        m_pObjList = new List<GameObject>();
    }
    
    public void Allocate()
    {
        for (int i = 0; i < m_iAllocateCount; ++i)
        {
            m_pObjStack.Push(initializer());
        }
    }

    public GameObject PopObject()
    {
        if (m_pObjStack.Count <= 0)
        {
            Allocate();
        }

        GameObject pTemp = m_pObjStack.Pop();
        m_pObjList.Add(pTemp);

        pTemp.gameObject.SetActive(true);

        return pTemp;
    }

    public void PushObject(GameObject obj)
    {
        obj.gameObject.SetActive(false);
        // The object is removed from the handed-out list before it becomes idle again.
        m_pObjList.Remove(obj);
        m_pObjStack.Push(obj);
    }
    
    public void Dispose()
    {
        if( m_pObjStack == null || m_pObjList == null )
        {
            return;
        }

        // Handed-out objects are moved onto the stack first, so the single loop below destroys
        // everything.
        m_pObjList.ForEach( delegate(GameObject obj)
                            {
                                m_pObjStack.Push(obj);
                            });

        while( m_pObjStack.Count > 0 )
        {
            GameObject.Destroy( m_pObjStack.Pop() ) ;
                
        }
        m_pObjList.Clear();
        m_pObjStack.Clear();
    }

}
