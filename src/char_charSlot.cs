/*
 * Fills one player slot's sprites and labels from a User, or shows a waiting placeholder when the
 * slot is empty. RefreshInfo finds and caches its child widgets on the first call. It then reads
 * room state from UserManager to decide which badges, the kick control and the team marker are
 * visible.
 */
using SmoothMoves;
using UnityEngine;

public class char_charSlot : MonoBehaviour
{
    private UISprite m_pCharSpr;
    private UILabel m_pIdLabel;
    private UISprite m_pNationSpr;
    private UISprite m_pGradeBadge;
    private UISprite m_pTeam;
    private UISprite m_pKick;
    private UISprite m_pPetImage;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RefreshInfo(User pUser)
    {
        // The child lookups run only on the first call. They need a userId child with a UILabel
        // and nation, gradeBadge, team, kick and PetImage children with UISprites.
        if (m_pCharSpr == null)
        {
            m_pCharSpr = GetComponent<UISprite>();
            m_pIdLabel = transform.FindChild("userId").GetComponent<UILabel>();
            m_pNationSpr = transform.FindChild("nation").GetComponent<UISprite>();
            m_pGradeBadge = transform.FindChild("gradeBadge").GetComponent<UISprite>();
            m_pTeam = transform.FindChild("team").GetComponent<UISprite>();
            m_pKick = transform.FindChild("kick").GetComponent<UISprite>();

            m_pPetImage = transform.FindChild("PetImage").GetComponent<UISprite>();
        }

        if (pUser == null)
        {
            // The empty-slot placeholder hides the flag, badge, team and kick widgets but leaves
            // the pet image visible with the shadow sprite.
            m_pCharSpr.spriteName = "result_lose_thumbnail";
            m_pCharSpr.MakePixelPerfect();
            m_pIdLabel.text = "Waiting..";
            m_pNationSpr.gameObject.SetActive(false);
            m_pGradeBadge.gameObject.SetActive(false);
            m_pTeam.gameObject.SetActive(false);
            m_pKick.gameObject.SetActive(false);

            m_pPetImage.spriteName = "pet_shadow";
        }
        else
        {
            if (pUser.m_pPetInfo != null)
            {
                m_pPetImage.spriteName = "pet_" + pUser.m_pPetInfo.GetPet().GetName() + "_thumbnail";
            }
            else
            {
                m_pPetImage.spriteName = "pet_shadow";
            }

            m_pCharSpr.spriteName = "char_" + pUser.m_pCharInfo.GetChar().GetName() + "_thumnail";
            if (pUser.m_isRandom == true)
            {
                // When the user is flagged random, the thumbnail of character 99 replaces the
                // user's own character.
                m_pCharSpr.spriteName = "char_" + CharManager.GetInst().GetCharInfo(99).GetName() + "_thumnail";
            }
            m_pCharSpr.MakePixelPerfect();
            m_pIdLabel.text = pUser.m_strId;

            m_pGradeBadge.gameObject.SetActive(true);
            // The badge number is looked up for the current game sub mode and appended to
            // ui_grade_, so a badge of 3 uses the sprite ui_grade_3.
            int gradeBadge = pUser.GetGradeBadge(UserManager.GetInst().m_iGameSubMode);
            m_pGradeBadge.spriteName = "ui_grade_"+gradeBadge;

            string strNation = pUser.m_strNationCode;
            // Codes with no known flag fall back to game_flag_none.
            if (SubUtil.IsExistFlag(strNation) == false)
            {
                strNation = "none";
            }
            m_pNationSpr.spriteName = "game_flag_" + strNation;
            m_pNationSpr.gameObject.SetActive(true);

            // The kick control shows only when UserManager reports room master and the slot's user
            // is not the same object as user 0; the test compares references.
            if (UserManager.GetInst().IsRoomMaster() == true && UserManager.GetInst().GetUser(0) != pUser)
            {
                m_pKick.gameObject.SetActive(true);
            }
            else
            {
                m_pKick.gameObject.SetActive(false);
            }

            // Only sub modes 0 and 1 change the team marker; any other mode leaves its visibility
            // as the last call set it. In mode 1, team 0 is red and every other value is blue.
            if (UserManager.GetInst().m_iGameSubMode == 0)
            {
                m_pTeam.gameObject.SetActive(false);
            }
            else if (UserManager.GetInst().m_iGameSubMode == 1)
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
        }
    }
}
