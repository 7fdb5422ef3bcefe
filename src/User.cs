/*
 * Holds one player in a game room. SetUserInfo fills the player from a server JSON object, and the
 * scoring methods compute end-of-game points from the linked Unit. For the local player
 * (UserManager's m_pMe), scoring also updates PlayerManager's last score and win streak. When the
 * game type id is 0, it also adds to the total score for the current game mode.
 */
using UnityEngine;
using System.Collections.Generic; 
using ChemiJson;

public class User
{ 
	public string m_strUniqueId;
    public string m_strName;
    // The id a char_charSlot shows under the character.
    public string m_strId;
    public string m_strRoomId;
    public bool m_isReady;
    public bool m_isRandom;
    public int m_iSequence;
    public string m_strNationCode;

    /// <summary>
    /// Filled by SetUserInfo and indexed by game mode. GetGradeBadge throws if the mode is beyond
    /// the received list.
    /// </summary>
    public List<int> m_kGradeBadgeList;
    public CharacterOwn m_pCharInfo;
    public PetOwn m_pPetInfo;
    public int m_iRank;
    public int m_iTeam;
    public int m_iWinRate;
    
    /// <summary>
    /// ArrowGameScoreSet casts this to AUnit, so for arrow games it must hold an AUnit.
    /// </summary>
    public Unit m_pUnit;

    public int m_iPrevSeasonRank;
    public bool m_isCom;

    public int m_iLastRankPoint;
    public int m_iAccrueKickCount;

    public User()
    {
        m_isCom = false;
        m_isReady = false;
        m_iRank = -1;
        m_isRandom = false;
        m_kGradeBadgeList = new List<int>();
    }

    public int GetGradeBadge(int iMode)
    {
        return m_kGradeBadgeList[iMode];
    }

    public void SetUserInfo(JsonObjectCollection user)
    {
        // Every field is read as text and parsed. A missing key or a value that cannot be parsed
        // throws, and can leave earlier fields already overwritten.
        JsonObjectCollection jUserInfo = (JsonObjectCollection)user["hash"];

        m_strName = jUserInfo["userName"].GetValue() + "";
        m_isReady = bool.Parse(jUserInfo["isReady"].GetValue() + "");
        m_iTeam = int.Parse(jUserInfo["team"].GetValue() + "");
        m_iWinRate = int.Parse(jUserInfo["winRate"].GetValue() + "");

        m_iPrevSeasonRank = int.Parse(jUserInfo["prevSeasonRank"].GetValue() + "");

        JsonArrayCollection gradeBadgeList = (JsonArrayCollection)jUserInfo["badgeList"];
        // The badge list is cleared first so that calling this again replaces the badges instead
        // of adding to them.
        m_kGradeBadgeList.Clear();
        for (int i = 0; i < gradeBadgeList.Count; ++i)
        {
            m_kGradeBadgeList.Add(int.Parse(gradeBadgeList[i].GetValue() + ""));
        }

        m_strNationCode = jUserInfo["country"].GetValue() + "";

        JsonObjectCollection jCharInfo = (JsonObjectCollection)jUserInfo["charInfo"];
        int iCharId = int.Parse(jCharInfo["charSrl"].GetValue() + "");
        m_isRandom = bool.Parse(jCharInfo["isRandomChar"].GetValue() + "");

		//캐릭터 초상권 제거
		if(CharManager.GetInst().GetCharInfo(iCharId) == null)
		{
			// A character id not found in CharManager is replaced with id 100, so the CharacterOwn
			// constructor always gets a known character.
			iCharId = 100;
		}

        m_pCharInfo = new CharacterOwn(CharManager.GetInst().GetCharInfo(iCharId));
        int iCanOpenSlotCnt = int.Parse(jCharInfo["openSkillSlot"].GetValue() + "");
        for (int i = 0; i < iCanOpenSlotCnt; ++i)
        {
            m_pCharInfo.OpenSkillSlot(i);
        }        

        // A slot value of 0 leaves that skill slot empty. The fields skill1Slot to skill3Slot map
        // to slot indexes 0 to 2.
        if (int.Parse(jCharInfo["skill1Slot"].GetValue() + "") != 0)
        m_pCharInfo.EquipSkill(0, SkillManager.GetInst().GetSkill(int.Parse(jCharInfo["skill1Slot"].GetValue() + "")));

        if (int.Parse(jCharInfo["skill2Slot"].GetValue() + "") != 0)
        m_pCharInfo.EquipSkill(1, SkillManager.GetInst().GetSkill(int.Parse(jCharInfo["skill2Slot"].GetValue() + "")));

        if (int.Parse(jCharInfo["skill3Slot"].GetValue() + "") != 0)
        m_pCharInfo.EquipSkill(2, SkillManager.GetInst().GetSkill(int.Parse(jCharInfo["skill3Slot"].GetValue() + "")));

        // Without petInfo, m_pPetInfo keeps whatever it held before.
        if (jUserInfo["petInfo"] != null)
        {
            JsonObjectCollection jPetInfo = (JsonObjectCollection)jUserInfo["petInfo"];
            int iPetId = int.Parse(jPetInfo["petSrl"].GetValue() + "");
            int iLevel = int.Parse(jPetInfo["petLevel"].GetValue() + "");

            m_pPetInfo = new PetOwn(PetManager.GetInst().GetPetInfo(iPetId), iLevel, PetManager.GetInst().GetPetInfo(iPetId).GetSkill());
        }
    }

    

    public void ArrowGameScoreSet(int rank)
    {
        // Rank points plus 200 per kill, minus 50 per death, plus total damage. For example, 3
        // kills, 2 deaths and 500 damage give rank points + 600 − 100 + 500, which is rank points
        // + 1000.
        this.m_iLastRankPoint = ExpTable.GetInst().GetRankRankPoint(rank) + (((this.m_pUnit.m_iKillCount * 200) - (((AUnit)this.m_pUnit).m_iDeathCount * 50)) + ((AUnit)this.m_pUnit).m_iTotalDamage);
        if (this == UserManager.GetInst().m_pMe)
        {
            // The shown last score is floored at 0, but the unfloored value is what goes to the
            // total score.
            if (this.m_iLastRankPoint < 0)
            {
                PlayerManager.GetInst().m_iLastScore = 0;
            }
            else
            {
                PlayerManager.GetInst().m_iLastScore = this.m_iLastRankPoint;
            }
            if (UserManager.GetInst().m_iGameTypeId == 0)
            {
                PlayerManager.GetInst().OffsetTotalScore(UserManager.GetInst().m_iGameMode, this.m_iLastRankPoint);
            }
        }
    }

    public void HideAndSickGameScoreSet(int iRank, out int iGold, out int iRankingPoint)
    {
        // Both outputs start at 0. The gold output is never changed afterwards, and the ranking
        // output stays 0 for other players and during the tutorial.
        iGold = 0;
        iRankingPoint = 0;
        if ((this != UserManager.GetInst().m_pMe) || Tutorial.GetInst().IsEnable())
        {
            return;
        }

        // First place extends the win streak and raises the recorded maximum. Any other rank saves
        // the current streak in m_iOldWinRepeatCnt and then resets it.
        if (iRank == 1)
        {
            PlayerManager.GetInst().WinRepeatCnt++;

            if (PlayerManager.GetInst().WinRepeatCntMax < PlayerManager.GetInst().WinRepeatCnt)
                PlayerManager.GetInst().WinRepeatCntMax = PlayerManager.GetInst().WinRepeatCnt;
        }
        // 연승중 지면
        else
        {
            PlayerManager.GetInst().m_iOldWinRepeatCnt = PlayerManager.GetInst().WinRepeatCnt;
            PlayerManager.GetInst().WinRepeatCnt = 0;
        }

        int iPoint = 0;
        iPoint += ExpTable.GetInst().GetRankRankPoint(iRank);
        // The cast applies to the HP before the multiplication. For example, HP 35.6 becomes 35
        // and adds 700, and 2 kills add 2000.
        iPoint += (int)this.m_pUnit.GetHp() * 20;
        iPoint += m_pUnit.m_iKillCount * 1000;
        iPoint += m_pUnit.GetAcquireSp();

        iRankingPoint = iPoint;

        PlayerManager.GetInst().m_iLastScore = iRankingPoint;
        if (UserManager.GetInst().m_iGameTypeId == 0)
        {
            PlayerManager.GetInst().OffsetTotalScore(UserManager.GetInst().m_iGameMode, iRankingPoint);
        }
    }
	
}
