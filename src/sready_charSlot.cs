/*
 * Draws one player slot in the ready room. RefreshInfo looks up its child widgets on the first
 * call, then either clears the slot when there is no user or a computer user, or fills in skills,
 * friend button, pet, character, name, grade, flag, kick button, ready marker, team and a name
 * background chosen from last season's rank. Visibility depends on whether the local user is room
 * master and on the game mode.
 */
using UnityEngine;

public class sready_charSlot : MonoBehaviour 
{
    // 캐릭터 이미지
    UISprite m_pCharSpr;
    // 유저의 아이디(닉네임)
    UILabel m_pIdLabel;
    // 유저의 국가
    UISprite m_pNationSpr;    
    // 유저의 등급 표시
    UISprite m_pGradeBadge;
    // 유저의 팀
    UISprite m_pTeam;
    // kick 버튼
    UISprite m_pKick;

    /// <summary>
    /// The pet, ready marker, friend button, skill slots and name background widgets are found
    /// under this slot in RefreshInfo, like the fields above.
    /// </summary>
    UISprite m_pPetImage;
    UISprite m_pisReady;

    GameObject m_pFriend;
    GameObject m_pSkills;

    GameObject m_pNameBack;

    void Start()
    { }

    void Update()
    { }

    /// <summary>
    /// A computer user is handled the same as an empty slot.
    /// </summary>
    public void RefreshInfo(User pUser, int index)
    {
        if (pUser != null && pUser.m_isCom)
        {
            pUser = null;
        }

        // The widget lookups run only once, using the character sprite being null as the sign that
        // they have not been done yet.
        if (m_pCharSpr == null)
        {            
            m_pCharSpr    = GetComponent<UISprite>();
            m_pIdLabel    = transform.Find("userId").GetComponent<UILabel>();       
            m_pNationSpr  = transform.Find("nation").GetComponent<UISprite>();          
            m_pGradeBadge = transform.Find("gradeBadge").GetComponent<UISprite>();      
            m_pTeam       = transform.Find("team").GetComponent<UISprite>();
            m_pKick       = transform.Find("kick").GetComponent<UISprite>();
            m_pPetImage   = transform.Find("PetImage").GetComponent<UISprite>();
            m_pisReady    = transform.Find("isReady").GetComponent<UISprite>();
            m_pFriend     = transform.Find("FriendBtn").gameObject;
            m_pSkills     = transform.Find("SkillSlots").gameObject;
            m_pNameBack   = transform.Find("NickBackGround").gameObject;
        }

        // 유저가 아무도 없을때
        if (pUser == null)
        {
            m_pCharSpr.spriteName = "result_lose_thumbnail";
            m_pCharSpr.MakePixelPerfect();
            m_pIdLabel.text       = string.Empty;
            m_pNationSpr.gameObject.SetActive(false);
            m_pGradeBadge.gameObject.SetActive(false);
                
            m_pTeam.gameObject.SetActive(false);

            m_pKick.gameObject.SetActive(false);

            m_pPetImage.spriteName = "pet_shadow";
            m_pisReady.gameObject.SetActive(false);

            m_pFriend.gameObject.SetActive(false);

            m_pSkills.gameObject.SetActive(false);
            m_pNameBack.GetComponent<UISprite>().spriteName = "lobby_namechange_bg";
        }
        // 유저가 있을때
        else
        {   
            // The j counter packs filled skills into the leftmost skill children, skipping empty
            // slot entries. For example, slots A, empty, B show A in child 0 and B in child 1, and
            // the loop below hides children from 2 up to the configured maximum.
            int j = 0;
            m_pSkills.gameObject.SetActive(true);
            for (int i = 0; i < pUser.m_pCharInfo.GetSkillSlotList().Count; i++)
            {
                if (pUser.m_pCharInfo.GetSkillSlotList()[i].m_pSkill != null)
                {
                    m_pSkills.transform.GetChild(j).gameObject.SetActive(true);
                    m_pSkills.transform.GetChild(j).GetComponent<UISprite>().spriteName = pUser.m_pCharInfo.GetSkillSlotList()[i].m_pSkill.GetSkill().GetResImgName();
                    m_pSkills.transform.GetChild(j).GetComponent<UISprite>().MakePixelPerfect();
                    m_pSkills.transform.GetChild(j).Find("Comment").GetComponent<UISprite>().spriteName = pUser.m_pCharInfo.GetSkillSlotList()[i].m_pSkill.GetSkill().GetResCommentName();
                    m_pSkills.transform.GetChild(j).Find("Comment").GetComponent<UISprite>().MakePixelPerfect();
                    ++j;
                }         
            }
            // The maximum skill count comes from a constant parsed as an integer, and the skill
            // container needs at least that many children.
            for(int i = j; i < int.Parse(ConstManager.GetInst().GetConstValue("CHARACTER_MAX_SKILL_CNT")); i++)
            {
                m_pSkills.transform.GetChild(i).gameObject.SetActive(false);
            }

            // The local user's own slot shows the already-friend button sprite.
            if( pUser == UserManager.GetInst().m_pMe)
            {
                m_pFriend.gameObject.SetActive(true);
                m_pFriend.transform.Find("BackGround").GetComponent<UISprite>().spriteName = "lobby_friendalready_btn";
            }
            else
            {
                m_pFriend.gameObject.SetActive(true);
                bool isMyFriend = false;
                for (int i = 0; i < FriendManager.GetInst().GetFriendsList().Count; ++i)
                {
                    // The user's unique id must parse as an integer to be compared with each
                    // friend's serial number.
                    if (int.Parse(pUser.m_strUniqueId) == FriendManager.GetInst().GetFriendsList()[i].m_iFriendUserSrl)
                    {
                        isMyFriend = true;
                        break;
                    }
                }

                if (isMyFriend)
                {
                    m_pFriend.transform.Find("BackGround").GetComponent<UISprite>().spriteName = "lobby_friendalready_btn";
                }
                else
                {
                    m_pFriend.transform.Find("BackGround").GetComponent<UISprite>().spriteName = "lobby_friendplus_btn";
                }
            }
            

            // 여기서 로드 해서 보여주고
            if (pUser.m_pPetInfo != null)
            {
                // Pet and character sprites are built from the names as "pet_name_thumbnail" and
                // "char_name_thumnail", so each atlas needs sprites named exactly that way.
                m_pPetImage.spriteName = "pet_" + pUser.m_pPetInfo.GetPet().GetName() + "_thumbnail";
            }
            else
            {
                m_pPetImage.spriteName = "pet_shadow";
            }
            

            if (pUser.m_isRandom)
            {
                // A user who chose random shows the thumbnail of character id 99 instead of their
                // own character.
                m_pCharSpr.spriteName = "char_" + CharManager.GetInst().GetCharInfo(99).GetName() + "_thumnail";
            }
            else
            {
                m_pCharSpr.spriteName = "char_" + pUser.m_pCharInfo.GetChar().GetName() + "_thumnail";    
            }

            m_pCharSpr.MakePixelPerfect();                               
            m_pIdLabel.text = pUser.m_strName;
            m_pGradeBadge.gameObject.SetActive(true);

            // The grade badge depends on the current game mode and is shown as sprite "ui_grade_"
            // plus that number.
            int gradePath = pUser.GetGradeBadge(UserManager.GetInst().m_iGameMode);

            m_pGradeBadge.spriteName = "ui_grade_" + gradePath;
            
            string nationCode = pUser.m_strNationCode;
            // A nation code without a matching flag falls back to the "none" flag.
            if (SubUtil.IsExistFlag(nationCode) == false)
            {
                nationCode = "none";
            }
                
            m_pNationSpr.spriteName = "game_flag_" + nationCode;
            m_pNationSpr.gameObject.SetActive(true);

            // 케릭 터치 시 강퇴 버튼 온/오프 여부 판단                           
            m_pKick.gameObject.SetActive(false);

            // A room master sees the button on every slot except the master's own, and any other
            // player sees it only on the master's slot.
            if (UserManager.GetInst().IsRoomMaster())
            {
                if (UserManager.GetInst().GetMasterUser() != pUser)
                {
                    m_pKick.gameObject.SetActive(true);
                }
            }
            else
            {
                if (UserManager.GetInst().GetMasterUser() == pUser)
                {
                    m_pKick.gameObject.SetActive(true);
                }                
            }
            if (pUser.m_isReady == true)
            {
                // Slot 0 never has its ready marker changed here; other slots show green when
                // ready and red when not.
                if (index != 0)
                {
                    m_pisReady.gameObject.SetActive(true);
                    m_pisReady.GetComponent<UISprite>().spriteName = "lobby_ready_green";
                }
            }
            else
            {
                if (index != 0)
                {
                    m_pisReady.gameObject.SetActive(true);
                    m_pisReady.GetComponent<UISprite>().spriteName = "lobby_ready_red";
                }
            }
            // Team icons appear only in game mode 1, where team 0 is red and any other team is
            // blue.
            if (UserManager.GetInst().m_iGameMode == 1)
            {
                m_pTeam.gameObject.SetActive(true);
                if (pUser.m_iTeam == 0)
                {
                    m_pTeam.spriteName = "lobby_team_red";
                }
                else
                {
                    m_pTeam.spriteName = "lobby_team_blue";
                }
            }
            else
            {
                m_pTeam.gameObject.SetActive(false);
            }

            // Last season's rank picks the name background with the same diamond-to-bronze cascade
            // used for leagues; rank 0 or a rank past bronze keeps the plain background.
            if (pUser.m_iPrevSeasonRank != 0)
            {
                if (pUser.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.DIAMOND))
                {
                    m_pNameBack.GetComponent<UISprite>().spriteName = "lobby_namechange_bg_dia";
                }
                else if (pUser.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.GOLD))
                {
                    m_pNameBack.GetComponent<UISprite>().spriteName = "lobby_namechange_bg_gold";
                }
                else if (pUser.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.SILVER))
                {
                    m_pNameBack.GetComponent<UISprite>().spriteName = "lobby_namechange_bg_silver";
                }
                else if (pUser.m_iPrevSeasonRank <= SeasonManager.GetInst().GetSeasonLastRank(SeasonManager.SeasonLeague.BRONZE))
                {
                    m_pNameBack.GetComponent<UISprite>().spriteName = "lobby_namechange_bg_bronze";
                }
                else
                {
                    m_pNameBack.GetComponent<UISprite>().spriteName = "lobby_namechange_bg";
                }
            }
            else
            {
                m_pNameBack.GetComponent<UISprite>().spriteName = "lobby_namechange_bg";
            }
        }
    }
}
