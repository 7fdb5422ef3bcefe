/*
 * Loads Unity resources by name on demand and caches each result in one of three maps, so repeated
 * requests for a name reuse the first loaded object. The instance is created lazily, and Destroy
 * discards it together with its caches.
 */
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;

public class EffectManager {
	public class EffectProp {
		public string m_strName;
		public BoneAnimation m_pAni;
		public float m_fTime;
		public bool m_isBlink;
	}
	private static EffectManager m_pInst;
	private Dictionary<string, Object> m_kEffectMap;
	private Dictionary<string, Object> m_kParticleMap;
	private Dictionary<string, Object> m_kShopObjMap;

	public EffectManager() {
		m_kEffectMap = new Dictionary<string, Object>();
		m_kParticleMap = new Dictionary<string, Object>();
		m_kShopObjMap = new Dictionary<string, Object>();
	}
	
	public static EffectManager GetInst() {
		if (m_pInst == null) {
			m_pInst = new EffectManager();
		}
		return m_pInst;
	}
	
	public static void Destroy() {
		m_pInst = null;
	}

	public Object GetEffectObj(string name) {
		// A failed Resources.Load yields null, and that null is cached too, so later calls for the
		// same name return null without loading again.
		if (m_kEffectMap.ContainsKey(name) == false) {
			m_kEffectMap[name] = Resources.Load("Maps/effect/" + name + "/" + name);
		}
		return m_kEffectMap[name];
	}

	public Object GetShopCharAniObj(string name) {
		// Shares m_kShopObjMap with GetShopEquipAniObj and keys only by name, so whichever folder
		// first loaded a name supplies the object for both methods.
		if (m_kShopObjMap.ContainsKey(name) == false) {
			m_kShopObjMap[name] = Resources.Load("Effects/pickbox_char/" + name);
		}
		return m_kShopObjMap[name];
	}

	public Object GetShopEquipAniObj(string name) {
		if (m_kShopObjMap.ContainsKey(name) == false) {
			m_kShopObjMap[name] = Resources.Load("Effects/pickbox_equip/" + name);
		}
		return m_kShopObjMap[name];
	}

	public Object GetParticleObj(string name) {
		if (m_kParticleMap.ContainsKey(name) == false) {
			m_kParticleMap[name] = Resources.Load("Effects/prefab/" + name);
		}
		return m_kParticleMap[name];
	}
}
