/*
 * Binds one recommended-friend record to a list row, filling its name, grade, nation flag and
 * character thumbnail. It keeps the record so a later button press can send a friend request
 * through the lobby scene controller.
 */
using UnityEngine;

public class slobby_recommendFriendContent : MonoBehaviour 
{
	//원본
	public GameObject	m_pName;
	public GameObject	m_pGrade;
    public GameObject	m_pNation;
	public GameObject	m_pImage;
	public GameObject	m_pRequestBtn;
    public GameObject   m_pBackGround;

	//데이터
	private FriendManager.RecommendFriendInfo m_pRecommendFriendInfo;

	public void InitRecommendFriend( FriendManager.RecommendFriendInfo recommendFriend )
	{
		// A null record hides the row, and the previously stored record is kept.
		if( recommendFriend != null )
		{
			m_pRecommendFriendInfo = recommendFriend;

			gameObject.SetActive( true );
			
			m_pName.GetComponent<UILabel>().text = recommendFriend.m_strName;
			// The grade sprite name is built from the rank point through ExpTable, and the
			// thumbnail from the mounted character's name.
			m_pGrade.GetComponent<UISprite>().spriteName = "ui_grade_" + ExpTable.GetInst().GetGradeByRankPoint( recommendFriend.m_iRankPoint );
			m_pImage.GetComponent<UISprite>().spriteName = "char_" + CharManager.GetInst ().GetCharInfo( recommendFriend.m_iMountChar ).GetName() + "_thumnail";
			m_pImage.GetComponent<UISprite>().MakePixelPerfect();
            m_pNation.GetComponent<UISprite>().spriteName = "game_flag_" + recommendFriend.m_strNation;
		}
		else
		{
			gameObject.SetActive( false );
		}
	}

	public void RequestFriend()
	{
		// Does nothing until InitRecommendFriend has received a non-null record; the request sends
		// the record's serial.
		if( m_pRecommendFriendInfo != null )
		{
			GameObject.Find( "SceneMaker" ).GetComponent<slobby_sceneMaker>().WebRequestRecommendFriendRequest( m_pRecommendFriendInfo.m_iSrl );
		}
	}
}
