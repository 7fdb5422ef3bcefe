// Stands in for SmoothMoves' BoneAnimation: records which clip plays and for how long (each clip lasts `length`, 1 s by default).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	[Serializable]
	public class AnimationStateSM
	{
		internal string m_strName;
		public float speed = 1f;
		public float length = 1f;
		public int frameInt;
		internal float m_fTime;
	}

	public class BoneAnimation : MonoBehaviour
	{
		readonly List<AnimationStateSM> m_lStates = new List<AnimationStateSM>();
		string m_strPlaying;

		public bool playAutomatically = true;
		public Color mMeshColor = Color.white;

		public AnimationStateSM this[string clipName]
		{
			get
			{
				AnimationStateSM s = m_lStates.Find(x => x.m_strName == clipName);
				if (s == null) m_lStates.Add(s = new AnimationStateSM { m_strName = clipName });
				return s;
			}
		}

		// The clip without a name is the default clip.
		public void Play() { Play(""); }

		public void Play(string clipName)
		{
			m_strPlaying = clipName;
			this[clipName].m_fTime = 0f;
		}

		public bool IsPlaying(string clipName)
		{
			return m_strPlaying == clipName;
		}

		public void Stop(string clipName)
		{
			if (m_strPlaying == clipName) m_strPlaying = null;
		}

		public void Rewind() { Rewind(m_strPlaying ?? ""); }

		public void Rewind(string clipName)
		{
			this[clipName].m_fTime = 0f;
		}

		public void SetMeshColor(Color color)
		{
			// The colour is only stored and no mesh is tinted, unlike SmoothMoves.
			mMeshColor = color;
		}

		void Update()
		{
			if (m_strPlaying == null) return;
			AnimationStateSM s = this[m_strPlaying];
			s.m_fTime += Time.deltaTime * s.speed;
			// Every clip stops at its length, because the stub has no wrap mode, so a looping clip
			// never loops.
			if (s.m_fTime >= s.length) m_strPlaying = null;
		}
	}
}
