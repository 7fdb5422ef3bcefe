using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine;

// 일단은 우리 게임 설정정보들 CSV파일로 만들어서 불러오도록 처리한다.
public class GameInfoManager
{
	/// <summary>
	/// Field separator inside a row. Rows are split on ';' rather than on commas, so a value that
	/// itself contains ';' would shift every later column of that row.
	/// </summary>
	private const char CSV_FILE_SPLIT_CHAR = ';';
	/// <summary>
	/// Backing reference for GetInst. It is null until the first GetInst call, and null again after
	/// Destroy.
	/// </summary>
	static private GameInfoManager m_pInst;
	/// <summary>
	/// Written by HideAndSickBasicGameSetting from basic_game_setting_hideandsick.csv. The
	/// constructor creates the object empty, so the parser only overwrites its fields.
	/// </summary>
	public HideAndSickBasicGameInfo m_pHideAndSickBasicGameSetting;
	/// <summary>
	/// Written by ArrowBasicGameSetting from basic_game_setting_arrow.csv. The object exists from
	/// construction, so its fields read 0 until that file is parsed.
	/// </summary>
	public ArrowBasicGameInfo m_pArrowBasicGameSetting;
	/// <summary>
	/// Holds one ItemBoxInfo per data row of item_box_setting.csv, appended in file order by
	/// ItemBoxSetting.
	/// </summary>
	public List<ItemBoxInfo> m_pItemBoxSettingList;
	public Dictionary<string, int> m_pAssetBundleInfo;
	/// <summary>
	/// Maps the mode column of mode.csv to that mode's team and active flags. Filled by
	/// ModeSetting.
	/// </summary>
	public Dictionary<int, Mode> m_pModeInfo;

	/// <summary>
	/// Folder under Application.persistentDataPath that holds CsvFiles.zip and the files extracted
	/// from it. Set at the start of CsvInitGameInfo.
	/// </summary>
	public string m_strUpdateFileDir;
	public string m_strUpdateFileName;
	/// <summary>
	/// Creates every container up front, so the parsers can add to them or overwrite their fields
	/// directly, with no null handling.
	/// </summary>
	public GameInfoManager()
	{
        // 설정 파일들
		m_pHideAndSickBasicGameSetting = new HideAndSickBasicGameInfo();
		m_pArrowBasicGameSetting = new ArrowBasicGameInfo();
		m_pItemBoxSettingList = new List<ItemBoxInfo>();
		m_pAssetBundleInfo = new Dictionary<string, int>();
		m_pModeInfo = new Dictionary<int, Mode>();
	}

	/// <summary>
	/// Returns the shared instance and builds it on first use. A freshly built instance has empty
	/// tables until CsvInitGameInfo runs on it.
	/// </summary>
	static public GameInfoManager GetInst()
	{
		if( m_pInst == null )
			m_pInst = new GameInfoManager();
		return m_pInst;
	}

	/// <summary>
	/// Drops only the shared reference. The next GetInst builds a new instance with empty tables.
	/// Data already pushed into other managers is not touched here.
	/// </summary>
	static public void Destroy()
	{
		m_pInst = null;
	}

	/// <summary>
	/// Runs the load in three passes over one name list: delete, extract, parse. The list order is
	/// also the parse order. ladder_game.csv comes before ladder_game_rewards.csv, so
	/// LadderGameRewardSetting finds the games it attaches rewards to. There is no exception
	/// handling, so any failure in file access or in a parser stops the files after it from
	/// loading.
	/// </summary>
	public void CsvInitGameInfo(){
			m_strUpdateFileDir = System.IO.Path.Combine( Application.persistentDataPath,"CsvFiles");
			// Thirty-nine names. champion_league.csv has no case in the switch below, so it is
			// extracted and deleted without being parsed. A new table needs both an entry here and
			// a case there.
			string[] strFileList = new string[]{"language.csv","const.csv","basic_game_setting_hideandsick.csv","basic_game_setting_arrow.csv","item_box_setting.csv","item_setting.csv","buff_setting.csv","skill.csv","pet.csv","pet_grade.csv","pet_grade_gacha_group.csv","pet_grade_level.csv","pet_levelup_skill_rate.csv","user_grade.csv","rank.csv","team_rank.csv","package_rewards.csv","quest.csv","market_sale_list.csv","map.csv","character.csv","time_reward_cnt.csv","prohibited_words.csv","app_market.csv","max_friend_cnt.csv","recommended.csv","arrow.csv","mode.csv","collection.csv","skill_rate.csv","emoticon.csv","champion_league.csv","ladder_game.csv","ladder_game_type.csv","ladder_game_rewards.csv","ladder_medal.csv","season_league.csv","ladder_game_capability_rank.csv","time_ladder_game_ticket_reward_cnt.csv" };

			// Removing old copies first means that any listed name which is not freshly extracted
			// is absent on disk, rather than left over from an earlier load.
			for( int i = 0; i < strFileList.Length; i++ ){		// 모든 데이터 파일 삭제
				if( System.IO.File.Exists( System.IO.Path.Combine( m_strUpdateFileDir,strFileList[i]) ) ){
					System.IO.File.Delete( System.IO.Path.Combine( m_strUpdateFileDir , strFileList[i] ));
				}
			}
			SubUtil.ShowLog( "Delete all csv file");
			// The whole archive is read into memory once, and every entry is extracted from this
			// one buffer. File.ReadAllBytes throws if CsvFiles.zip is absent, which ends the load
			// here.
			byte[] bytes = System.IO.File.ReadAllBytes( System.IO.Path.Combine( m_strUpdateFileDir,"CsvFiles.zip"));

			int[] iErrNum = new int[1];
			for( int i = 0; i < strFileList.Length; i++ ){		// 모든 데이터 파일 압축 해제
				// Writes each named entry from the in-memory archive to a file of the same name in
				// m_strUpdateFileDir.
				lzip.extract_entry( null,strFileList[i],System.IO.Path.Combine( m_strUpdateFileDir,strFileList[i]),bytes,iErrNum );
			}
				
			// Parse pass. Each file is read, converted to text, dispatched and deleted before the
			// next name is handled, so the tables fill in list order.
			for( int i = 0; i < strFileList.Length; i++ ){
				string strFilePath = (System.IO.Path.Combine(m_strUpdateFileDir,strFileList[i]));
				// The raw file bytes become the table text through SubUtil.DecryptStringFromBytes.
				// The variable holds that text, not a path.
				string strPath = SubUtil.DecryptStringFromBytes (File.ReadAllBytes( strFilePath ));
				// Splitting only on '\n' leaves a '\r' at the end of each line of a CRLF file.
				// That is why several parsers strip '\r' from fields that can end a line. A final
				// '\n' yields an empty last element, which the parsers skip.
				string[] stringList = strPath.Split('\n');	// 딱 한줄씩 읽는다.
				// Dispatch uses exact, case-sensitive file names. Each case must match the list
				// above character for character, or that file falls to default and is ignored.
				switch(strFileList[i]){
				case "language.csv": 				LanguageSetting( stringList );break;
				case "const.csv": 					ConstSetting( stringList );break;
				case "basic_game_setting_hideandsick.csv": HideAndSickBasicGameSetting( stringList ); break;
				case "basic_game_setting_arrow.csv":ArrowBasicGameSetting( stringList ); break;
				case "item_box_setting.csv": 		ItemBoxSetting( stringList ); break;
				case "item_setting.csv": 			ItemSetting( stringList ); break;
				case "buff_setting.csv": 			BuffSetting( stringList ); break;
				case "skill.csv": 					SkillSetting( stringList ); break;
				case "pet.csv": 					PetSetting( stringList ); break;
				case "pet_grade_level.csv":			PetGradeLevelSetting( stringList ); break;
				case "pet_levelup_skill_rate.csv":	PetGroupLevelSetting( stringList ); break;
				case "user_grade.csv":				UserGradeSetting( stringList); break;
				case "rank.csv":					SingleGamekExpSetting( stringList);break;
				case "team_rank.csv":				TeamGameExpSetting(stringList);break;
				case "package_rewards.csv":			PackageRewardSetting( stringList ); break;
				case "quest.csv":					HiddenQuestSetting( stringList );break;
				case "market_sale_list.csv":		MarketSaleListSetting( stringList ); break;
				case "map.csv":						MapSetting( stringList ); break;
				case "character.csv":				CharacterSetting( stringList ); break;
				case "time_reward_cnt.csv":			TimeRewardCntSetting( stringList ); break;
				case "prohibited_words.csv":		ProhibitLanguageSetting( stringList ); break;
				case "app_market.csv":				InAppListSetting( stringList ); break;
				case "max_friend_cnt.csv":			MaxFriendCountSetting( stringList ); break;
				case "recommended.csv":				RecommendedSetting( stringList ); break;
				case "arrow.csv":					ArrowSetting( stringList ); break;
				case "mode.csv":					ModeSetting( stringList ); break;
				case "skill_rate.csv":				CharSkillRateSetting( stringList ); break;
				case "collection.csv":				CollectionSetting( stringList ); break;
				case "pet_grade.csv":				PetGradeRewardSetting( stringList ); break;
				case "pet_grade_gacha_group.csv":	PetPointInfoSetting( stringList ); break;
				case "emoticon.csv":					EmoticonSetting( stringList ); break;
				case "ladder_game.csv":				LadderGameSetting( stringList ); break;
				case "ladder_game_type.csv":		LadderTypeSetting( stringList ); break;
				case "ladder_medal.csv":			LadderMedalSetting( stringList ); break;
				case "ladder_game_rewards.csv":		LadderGameRewardSetting( stringList ); break;
				case "season_league.csv":			SeasonRankSetting( stringList ); break;
				case "ladder_game_capability_rank.csv":	CapabilityRankPointSetting( stringList ); break;
				case "time_ladder_game_ticket_reward_cnt.csv":TicketRewardCntSetting( stringList ); break;
				default: break;
				}
				// The extracted copy is removed right after its parser returns. If a parser
				// throws, this file and the extracted files after it stay in the folder.
				File.Delete( strFilePath );
			}
			SubUtil.ShowLog( "Init resource files");
	}

	/// <summary>
	/// Rebuilds SeasonManager's capability rank list in file order, one entry per row pairing a
	/// rank with its point value.
	/// </summary>
	private void CapabilityRankPointSetting( string[] stringList ){
		SeasonManager.GetInst().m_lCapabilityRankInfo.Clear();
		// SplitField turns the header line into a map from column name to index, so columns may
		// appear in any order. A header that lacks a column named below makes the Dictionary
		// indexer throw KeyNotFoundException.
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		// Data rows start at index 1. With the text "rank;point\n1;100\n" the lines are the
		// header, "1;100" and an empty string. Only "1;100" produces an entry.
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			SeasonManager.CapabilityRankInfo info = new SeasonManager.CapabilityRankInfo();
			// int.Parse throws on an empty or non-numeric cell. That aborts the rest of this file
			// and every file after it.
			info.m_iRank = int.Parse( rtnString[ colNameMap["rank"] ] );
			info.m_iPoint = int.Parse( rtnString[ colNameMap["point"] ] );
			SeasonManager.GetInst().m_lCapabilityRankInfo.Add( info );
		}
	}

	/// <summary>
	/// Rebuilds the season rank list from season_league.csv. The id column is stored as m_iLeague,
	/// paired with the rank column.
	/// </summary>
	private void SeasonRankSetting( string[] stringList ){
		SeasonManager.GetInst().m_lSeasonRankInfo.Clear();
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			
			SeasonManager.SeasonRankInfo info = new SeasonManager.SeasonRankInfo();
			info.m_iLeague = int.Parse( rtnString[ colNameMap["id"] ] );
			info.m_iRank = int.Parse( rtnString[ colNameMap["rank"] ] );
			SeasonManager.GetInst().m_lSeasonRankInfo.Add( info );
		}
	}

	/// <summary>
	/// Attaches reward rows to the ladder games that LadderGameSetting already loaded. It depends
	/// on ladder_game.csv being parsed before this file.
	/// </summary>
	private void LadderGameRewardSetting( string[] stringList ){
		// Gives every known game a fresh reward list. This drops rewards from an earlier load, and
		// it ensures the Add further down always has a list to add to.
		for( int i = 0; i < SeasonManager.GetInst().m_lLadderGameInfo.Count; i++ ){
			SeasonManager.GetInst().m_lLadderGameInfo[i].m_lRewardInfo = new List<SeasonManager.LadderRewardInfo>();
		}

		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}

			// id links the row to a ladder game. rank and rewardLadderMedalId are copied as they
			// stand.
			SeasonManager.LadderRewardInfo info = new SeasonManager.LadderRewardInfo();
			info.m_iId = int.Parse( rtnString[ colNameMap["id"] ] );
			info.m_iRank = int.Parse( rtnString[ colNameMap["rank"] ] );
			info.m_iMedalId = int.Parse( rtnString[ colNameMap["rewardLadderMedalId"] ] );
			info.m_lRewards = new List<RewardManager.Reward>();

			// A row carries at most two rewards. Each is kept only when its type cell is
			// non-empty. Once the type is set, that reward's RefId and Ref cells must also hold
			// numbers.
			if( !rtnString[colNameMap["reward1Type"]].Equals( string.Empty ) ){
				RewardManager.Reward reward = new RewardManager.Reward();
				reward.m_iType = int.Parse( rtnString[colNameMap["reward1Type"]] );
				reward.m_iRefId = int.Parse( rtnString[colNameMap["reward1RefId"]] );
				reward.m_iRef = int.Parse( rtnString[colNameMap["reward1Ref"]] );
				info.m_lRewards.Add( reward );
			}

			if( !rtnString[colNameMap["reward2Type"]].Equals( string.Empty ) ){
				RewardManager.Reward reward = new RewardManager.Reward();
				reward.m_iType = int.Parse( rtnString[colNameMap["reward2Type"]] );
				reward.m_iRefId = int.Parse( rtnString[colNameMap["reward2RefId"]] );
				reward.m_iRef = int.Parse( rtnString[colNameMap["reward2Ref"]] );
				info.m_lRewards.Add( reward );
			}

			// The row goes to the first game whose m_iId equals its id column. For example, a row
			// with id 3 lands in the game with m_iId 3. A row that matches no game is not stored
			// anywhere.
			for( int j = 0; j < SeasonManager.GetInst().m_lLadderGameInfo.Count; j++ ){
				if( SeasonManager.GetInst().m_lLadderGameInfo[j].m_iId == info.m_iId ){
					SeasonManager.GetInst().m_lLadderGameInfo[j].m_lRewardInfo.Add( info );
					break;
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the ladder medal list. Each medal id is stored with its ladderPoint column as
	/// m_iSeasonPoint.
	/// </summary>
	private void LadderMedalSetting( string[] stringList ){
		SeasonManager.GetInst().m_lLadderMedalInfo.Clear();
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			
			SeasonManager.LadderMedalInfo info = new SeasonManager.LadderMedalInfo();
			info.m_iId = int.Parse( rtnString[ colNameMap["id"] ] );
			info.m_iSeasonPoint = int.Parse( rtnString[ colNameMap["ladderPoint"] ] );
			SeasonManager.GetInst().m_lLadderMedalInfo.Add( info );
		}
	}

	/// <summary>
	/// Rebuilds the map from ladder type to game mode. The type column is cast to
	/// SeasonManager.LadderType, and an int cast to an enum accepts any value without a range
	/// check.
	/// </summary>
	private void LadderTypeSetting( string[] stringList ){
		SeasonManager.GetInst().m_dLadderTypeInfo.Clear();
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			
			SeasonManager.LadderTypeInfo info = new SeasonManager.LadderTypeInfo();
			info.m_iGameMode = int.Parse( rtnString[ colNameMap["mode"] ] );	
			SeasonManager.GetInst().m_dLadderTypeInfo.Add(
				(SeasonManager.LadderType)int.Parse( rtnString[ colNameMap["type"] ] ),
				info
			);
		}
	}
	
	/// <summary>
	/// Rebuilds the ladder game list that LadderGameRewardSetting later searches by id. Each game's
	/// reward list is left unset here and created in that method.
	/// </summary>
	private void LadderGameSetting( string[] stringList ){	
		SeasonManager.GetInst().m_lLadderGameInfo.Clear();
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			
			SeasonManager.LadderGameInfo info = new SeasonManager.LadderGameInfo();
			info.m_iId = int.Parse( rtnString[ colNameMap["id"] ] );	
			info.m_eType = (SeasonManager.LadderType)int.Parse( rtnString[ colNameMap["type"] ] );
			// hoursCycle is the only column here parsed as a float. The ticket count and ad count
			// on the next lines must be whole numbers.
			info.m_fUpdateHourCycle = float.Parse( rtnString[ colNameMap["hoursCycle"] ] );	
			info.m_iSeasonTicket = int.Parse( rtnString[ colNameMap["needLadderGameTicketCnt"] ] );	
			info.m_iMaxAdCount = int.Parse( rtnString[ colNameMap["maxAdCnt"] ] );	
			SeasonManager.GetInst().m_lLadderGameInfo.Add( info );
		}
	}

	/// <summary>
	/// Rebuilds the emoticon list. Only the id column is read, and each row becomes one Emoticon.
	/// </summary>
	private void EmoticonSetting( string[] stringList ){
		EmoticonManager.GetInst().m_lEmoticonList.Clear();
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}

			int id = int.Parse( rtnString[ colNameMap["id"] ] );			

			EmoticonManager.Emoticon emoticon = new EmoticonManager.Emoticon();
			emoticon.m_iId = id;
			EmoticonManager.GetInst().m_lEmoticonList.Add( emoticon );
		}
	}

	/// <summary>
	/// Rebuilds PetManager's pet point list from pet_grade_gacha_group.csv, pairing each id with
	/// its petPoint value.
	/// </summary>
	private void PetPointInfoSetting( string[] stringList ){
		PetManager.GetInst().GetPetPointInfo().Clear();
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}

			int id = int.Parse( rtnString[ colNameMap["id"] ] );			
			int petPoint = int.Parse( rtnString[ colNameMap["petPoint"] ] );
			PetManager.GetInst().GetPetPointInfo().Add( new PetManager.PetPointInfo(id,petPoint));
		}
	}

	/// <summary>
	/// Rebuilds the per-grade reward list from pet_grade.csv. Each grade is paired with its
	/// rewardPetPoint amount.
	/// </summary>
	private void PetGradeRewardSetting( string[] stringList ){
		PetManager.GetInst().GetPetGradeRewardList().Clear();
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}

			int grade = int.Parse( rtnString[ colNameMap["grade"] ] );			
			int reward = int.Parse( rtnString[ colNameMap["rewardPetPoint"] ] );
			PetManager.GetInst().GetPetGradeRewardList().Add( new PetManager.PetGradeReward( grade,reward));
		}
	}

	/// <summary>
	/// Rebuilds the collection list. Each row gives one reward and up to three conditions. An empty
	/// condition type drops that condition, and an empty RefId or Cnt cell defaults to 0.
	/// </summary>
	private void CollectionSetting( string[] stringList ){
		CollectionManager.GetInst().m_lCollectionList.Clear();
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			// The Length > 0 test keeps an empty last field from being indexed at position -1
			// before the newline check.
			if( rtnString[rtnString.Length-1].Length > 0 && rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}

			CollectionManager.Collection collection = new CollectionManager.Collection();
			collection.m_iId = int.Parse( rtnString[ colNameMap["id"] ] );
			// 보상정보 설정
			collection.m_pReward = new CollectionManager.Data();
			// rewardType and rewardRefId must hold numbers. rewardRef alone may be empty, in which
			// case it becomes 0.
			collection.m_pReward.m_iType = int.Parse( rtnString[ colNameMap["rewardType"] ] );
			collection.m_pReward.m_iRefId = int.Parse( rtnString[ colNameMap["rewardRefId"] ] );
			if (!rtnString [colNameMap ["rewardRef"]].Equals (string.Empty)) {
				collection.m_pReward.m_iRef = int.Parse (rtnString [colNameMap ["rewardRef"]]);
			}else{
				collection.m_pReward.m_iRef = 0;
			}
			// 조건 정보 설정
			collection.m_lConditionList = new List<CollectionManager.Data>();
			if( !rtnString[colNameMap["cond1Type"]].Equals( string.Empty ) ){
				CollectionManager.Data condition1 = new CollectionManager.Data();
				condition1.m_iType = int.Parse( rtnString[ colNameMap["cond1Type"] ] );
				if( !rtnString[colNameMap["cond1RefId"]].Equals( string.Empty ) ){
					condition1.m_iRefId = int.Parse( rtnString[ colNameMap["cond1RefId"] ] );
				}else{
					condition1.m_iRefId = 0;
				}
				if( !rtnString[colNameMap["cond1Cnt"]].Equals( string.Empty ) ){
					condition1.m_iRef = int.Parse( rtnString[ colNameMap["cond1Cnt"] ] );
				}else{
					condition1.m_iRef = 0;
				}
				collection.m_lConditionList.Add( condition1 );
			}			
			if( !rtnString[colNameMap["cond2Type"]].Equals( string.Empty ) ){
				CollectionManager.Data condition2 = new CollectionManager.Data();
				condition2.m_iType = int.Parse( rtnString[ colNameMap["cond2Type"] ] );
				if( !rtnString[colNameMap["cond2RefId"]].Equals( string.Empty ) ){
					condition2.m_iRefId = int.Parse( rtnString[ colNameMap["cond2RefId"] ] );
				}else{
					condition2.m_iRefId = 0;
				}
				if( !rtnString[colNameMap["cond2Cnt"]].Equals( string.Empty ) ){
					condition2.m_iRef = int.Parse( rtnString[ colNameMap["cond2Cnt"] ] );
				}else{
					condition2.m_iRef = 0;
				}
				collection.m_lConditionList.Add( condition2 );
			}			
			if( !rtnString[colNameMap["cond3Type"]].Equals( string.Empty ) ){
				CollectionManager.Data condition3 = new CollectionManager.Data();
				condition3.m_iType = int.Parse( rtnString[ colNameMap["cond3Type"] ] );
				if( !rtnString[colNameMap["cond3RefId"]].Equals( string.Empty ) ){
					condition3.m_iRefId = int.Parse( rtnString[ colNameMap["cond3RefId"] ] );
				}else{
					condition3.m_iRefId = 0;
				}
				if( !rtnString[colNameMap["cond3Cnt"]].Equals( string.Empty ) ){
					condition3.m_iRef = int.Parse( rtnString[ colNameMap["cond3Cnt"] ] );
				}else{
					condition3.m_iRef = 0;
				}
				collection.m_lConditionList.Add( condition3 );
			}
			CollectionManager.GetInst().m_lCollectionList.Add( collection );
		}
	}	

	// 버프 셋팅 정보 로드
	private void BuffSetting( string[] stringList ){
		// Rebuilds ItemManager's buff list from buff_setting.csv. The three flags go through
		// bool.Parse, so those cells must read true or false in any letter case, not 1 or 0.
		ItemManager.GetInst().m_kBuffInfoList.Clear();
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}

			ItemManager.BuffInfo buffInfo = new ItemManager.BuffInfo();
			buffInfo.m_iId = int.Parse( rtnString[ colNameMap["id"] ]);		
			buffInfo.m_strName = rtnString[ colNameMap["name"] ];
			buffInfo.m_strIconName = rtnString[ colNameMap["iconName"] ];
			buffInfo.m_strObjResourceName = rtnString[ colNameMap["objResourceName"] ];
			buffInfo.m_strUiResourceName = rtnString[ colNameMap["uiResourceName"] ];
			buffInfo.m_strUiLabelKey = rtnString[ colNameMap["uiLabelKey"] ];
			buffInfo.m_isHave = bool.Parse(rtnString[ colNameMap["isHave"] ]);	
			buffInfo.m_isShowDebuffEffect = bool.Parse(rtnString[ colNameMap["isShowDebuffEffect"] ]);	
			buffInfo.m_isOverride = bool.Parse(rtnString[ colNameMap["isOverride"] ]);	
			// castingTime, durationTime, value and blinkTime are floats. The text columns above
			// are stored exactly as they appear in the row.
			buffInfo.m_fCastingTime = float.Parse(rtnString[ colNameMap["castingTime"] ]);		
			buffInfo.m_fDurationTime = float.Parse(rtnString[ colNameMap["durationTime"] ]);		
			buffInfo.m_fValue = float.Parse(rtnString[ colNameMap["value"] ]);		
			buffInfo.m_fBlinkTime = float.Parse(rtnString[ colNameMap["blinkTime"] ]);
			// backColor and frontColor are each turned into an int array by
			// SubUtil.GetIntArrayStr.
			buffInfo.m_ibackColor = SubUtil.GetIntArrayStr( rtnString[ colNameMap["backColor"] ]);			
			buffInfo.m_ifrontColor = SubUtil.GetIntArrayStr( rtnString[ colNameMap["frontColor"] ]);			
			ItemManager.GetInst().m_kBuffInfoList.Add( buffInfo );
		}
	}

	/// <summary>
	/// Adds one Mode per row to m_pModeInfo, keyed by the mode column. Because this is a
	/// Dictionary, a mode value that appears twice makes Add throw ArgumentException.
	/// </summary>
	private void ModeSetting( string[] stringList ){
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}

			Mode mode = new Mode();
			// isTeam and isActive are numeric flags. Only the value 1 gives true, so 0 and 2 both
			// give false, and a non-numeric cell throws.
			mode.m_isTeam = int.Parse(rtnString[ colNameMap["isTeam"] ]) == 1?true:false;	
			mode.m_isActive = int.Parse(rtnString[ colNameMap["isActive"] ]) == 1 ? true : false;	
			m_pModeInfo.Add(int.Parse( rtnString[ colNameMap["mode"] ] ),mode);		
		}
	}

	// 화살 셋팅 정보 로드
	private void ArrowSetting( string[] stringList ){
		// Rebuilds ArrowManager's arrow list, one ArrowInfo per row. delay is a float, pass needs
		// true or false text, and the remaining numeric columns are integers.
		ArrowManager.GetInst().m_pArrowInfoList.Clear();
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}

			ArrowManager.ArrowInfo arrowinfo = new ArrowManager.ArrowInfo();
			arrowinfo.m_iId = int.Parse( rtnString[ colNameMap["id"] ]);		
			arrowinfo.m_strName = rtnString[ colNameMap["name"] ];
			arrowinfo.m_iSpeed = int.Parse(rtnString[ colNameMap["speed"] ]);		
			arrowinfo.m_iAttack = int.Parse(rtnString[ colNameMap["attack"] ]);		
			arrowinfo.m_iHaveCount = int.Parse(rtnString[ colNameMap["haveCount"] ]);		
			arrowinfo.m_iLaunchCount = int.Parse(rtnString[ colNameMap["launchCount"] ]);		
			arrowinfo.m_iRate = int.Parse(rtnString[ colNameMap["rate"] ]);		
			arrowinfo.m_fDelay = float.Parse(rtnString[ colNameMap["delay"] ]);		
			arrowinfo.m_isPass = bool.Parse(rtnString[ colNameMap["pass"] ]);	
			arrowinfo.m_iCriticalRate = int.Parse(rtnString[ colNameMap["criticalRate"] ]);
			arrowinfo.m_iCriticalValue = int.Parse(rtnString[ colNameMap["criticalValue"] ]);
			arrowinfo.m_strIconName = rtnString[ colNameMap["iconName"] ];
			arrowinfo.m_strResourceName = rtnString[ colNameMap["resourceName"] ];
			ArrowManager.GetInst().m_pArrowInfoList.Add( arrowinfo );
		}
	}

	/// <summary>
	/// Rebuilds the recommend reward list in file order. Each row gives a cnt value and a reward
	/// triple of type, RefId and Ref.
	/// </summary>
	private void RecommendedSetting( string[] stringList ){
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		RecommendedManager.GetInst().GetRecommendRewardList().Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			// The Length > 0 test keeps an empty last field from being indexed at -1.
			if( rtnString[rtnString.Length-1].Length > 0 && rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			RecommendedManager.RecommendReward recommendReward = new RecommendedManager.RecommendReward();
			recommendReward.m_iCnt = int.Parse( rtnString[colNameMap["cnt"]] );	
			recommendReward.m_iRewardType = int.Parse( rtnString[ colNameMap["rewardType"] ] );
			recommendReward.m_iRewardRefId = int.Parse( rtnString[ colNameMap["rewardRefId"] ]);
			// The empty test strips '\r' first. A cell holding only the carriage return left by a
			// CRLF line therefore counts as empty and stores 0.
			if (!rtnString [colNameMap ["rewardRef"]].Replace ("\r", string.Empty).Equals (string.Empty)) {
				recommendReward.m_iRewardRef = int.Parse( rtnString[ colNameMap["rewardRef"] ] );
			}else{
				recommendReward.m_iRewardRef = 0;
			}
			RecommendedManager.GetInst().GetRecommendRewardList().Add( recommendReward );
		}
	}

	/// <summary>
	/// Rebuilds the list that pairs each maximum friend count with its gold value, in file order.
	/// </summary>
	private void MaxFriendCountSetting( string[] stringList ){
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		PlayerManager.GetInst().GetMaxFriendCountList().Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			PlayerManager.MaxFriendCount maxFriendCount = new PlayerManager.MaxFriendCount();
			maxFriendCount.m_iMaxFriendCount = int.Parse( rtnString[ colNameMap["maxFriendCnt"] ] );
			maxFriendCount.m_iGold = int.Parse( rtnString[ colNameMap["gold"] ] );
			PlayerManager.GetInst().GetMaxFriendCountList().Add( maxFriendCount );
		}
	}


	/// <summary>
	/// Rebuilds InAppManager's product table, keyed by the id column's text. It then starts
	/// purchasing setup, which therefore runs only after every row has been added.
	/// </summary>
	private void InAppListSetting( string[] stringList ){
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		// Reached through the m_pInst field rather than a GetInst call, so InAppManager's instance
		// must already exist when app_market.csv is parsed.
		InAppManager.m_pInst.m_lInAppList.Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			InAppManager.InAppList inAppList = new InAppManager.InAppList();
			inAppList.m_iRewardType = int.Parse( rtnString[ colNameMap["rewardType"] ]);
			inAppList.m_iRewardRefId = int.Parse( rtnString[ colNameMap["rewardRefId"] ]);
			// '\r' is removed before the empty test, so an empty rewardRef at the end of a CRLF
			// line is stored as 0. Any other value must be a number.
			string rewardRef = rtnString[ colNameMap["rewardRef"] ].Replace ("\r", string.Empty);
			if (rewardRef.Equals (string.Empty)) {
				inAppList.m_iRewardRef = 0;
			} else {
				inAppList.m_iRewardRef = int.Parse (rewardRef);
			}
			// consumable must read true or false for bool.Parse. A 1 or 0 here throws.
			inAppList.m_isConsumable = bool.Parse(rtnString[ colNameMap["consumable"] ]);
			InAppManager.m_pInst.m_lInAppList.Add( rtnString[ colNameMap["id"] ], inAppList );
		}
		InAppManager.m_pInst.InitializePurchasing();
	}

	private void AssetBundleFileSetting( string[] stringList ){
	}

	// 화살게임 기본 셋팅 정보
	private void ArrowBasicGameSetting( string[] stringList ){
		// There is one settings object, so each data row overwrites all of its fields. With rows A
		// and B in the file, B's values are what remain.
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );

		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			// Each column in this block, normalSpeed through aiLevel, is parsed as a float.
			m_pArrowBasicGameSetting.m_fMoveSpeed = float.Parse(rtnString[ colNameMap["normalSpeed"] ]);		
			m_pArrowBasicGameSetting.m_iIncreaseSP = float.Parse(rtnString[ colNameMap["increaseSp"] ]);		
			m_pArrowBasicGameSetting.m_iIncreaseHP = float.Parse(rtnString[ colNameMap["increaseHp"] ]);		
			m_pArrowBasicGameSetting.m_iDecreaseSP = float.Parse(rtnString[ colNameMap["decreaseSp"] ]);		
			m_pArrowBasicGameSetting.m_fArrowAimTime = float.Parse(rtnString[ colNameMap["arrowAimTime"] ]);		
			m_pArrowBasicGameSetting.m_fAiLevel = float.Parse(rtnString[ colNameMap["aiLevel"] ]);		
			// These three columns are parsed as integers, so a decimal value in any of them
			// throws.
			m_pArrowBasicGameSetting.m_iArrowModeTime = int.Parse(rtnString[ colNameMap["arrowModeTime"] ]);		
			m_pArrowBasicGameSetting.m_iArrowModeLife = int.Parse(rtnString[ colNameMap["arrowModeLife"] ]);		
			m_pArrowBasicGameSetting.m_iArrowModeResponeTime = int.Parse(rtnString[ colNameMap["arrowModeResponeTime"] ]);		

		}

	}

// 술래잡기 셋팅 정보
	private void HideAndSickBasicGameSetting( string[] stringList ){
		// As with the arrow settings, each row overwrites the same fields, so the last non-empty
		// row's values remain. Besides filling m_pHideAndSickBasicGameSetting, each row also sets
		// a flag in PlayerManager.
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			m_pHideAndSickBasicGameSetting.m_fMoveSpeed = float.Parse(rtnString[ colNameMap["normalSpeed"] ]);		
			m_pHideAndSickBasicGameSetting.m_fPlusMoveRate = float.Parse(rtnString[ colNameMap["normalSpeedUpRate"] ]);		
			m_pHideAndSickBasicGameSetting.m_fTaggerMoveSpeedRate = float.Parse(rtnString[ colNameMap["taggerSpeedUpRate"] ]);		
			m_pHideAndSickBasicGameSetting.m_iDecreaseSP = float.Parse(rtnString[ colNameMap["decreaseSp"] ]);		
			m_pHideAndSickBasicGameSetting.m_iIncreaseSP = float.Parse(rtnString[ colNameMap["increaseSp"] ]);		
			m_pHideAndSickBasicGameSetting.m_iDecreaseHP = float.Parse(rtnString[ colNameMap["decreaseHp"] ]);		
			// isCoupon needs true or false text. Its value is stored in PlayerManager rather than
			// in this class.
			PlayerManager.GetInst().m_isCoupon = bool.Parse(rtnString[ colNameMap["isCoupon"] ]);
		}
	}

	// 아이템 박스 셋팅 정보
	private void ItemBoxSetting( string[] stringList ){	
		// Appends one ItemBoxInfo per row to m_pItemBoxSettingList, copying mode, type, four
		// appearance times and the open time.
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			ItemBoxInfo itemBox = new ItemBoxInfo();
			itemBox.m_iMode = int.Parse( rtnString[ colNameMap["mode"] ] );			
			itemBox.m_iType = int.Parse( rtnString[ colNameMap["type"] ] );			
			// The header names are spelled firstApperMinTime, reApperMaxTime and so on, and the
			// lookup needs that exact spelling. The fields they fill are spelled Appear.
			itemBox.m_fFirstAppearMinTime = float.Parse( rtnString[ colNameMap["firstApperMinTime"] ] );			
			itemBox.m_fFirstAppearMaxTime = float.Parse( rtnString[ colNameMap["firstApperMaxTime"] ] );			
			itemBox.m_fReAppearMinTime = float.Parse( rtnString[ colNameMap["reApperMinTime"] ] );			
			itemBox.m_fReAppearMaxTime= float.Parse( rtnString[ colNameMap["reApperMaxTime"] ] );			
			itemBox.m_fOpenTime= float.Parse( rtnString[ colNameMap["openTime"] ] );			
			m_pItemBoxSettingList.Add(itemBox);
		}
	}

	// 게임 버프 셋팅 정보
	private void ItemSetting( string[] stringList ){
		// Rebuilds the game buff settings list. Each row gives a mode, a box type, a buff id and a
		// rate, all as integers.
		ItemManager.GetInst().m_kGameBuffSettingList.Clear();
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}

			ItemManager.GameBuffSettingInfo gameBuffSettingInfo = new ItemManager.GameBuffSettingInfo(); 
			gameBuffSettingInfo.m_iMode = int.Parse( rtnString[ colNameMap["mode"] ]  );		
			gameBuffSettingInfo.m_iBoxType = int.Parse(rtnString[ colNameMap["boxType"] ]);		
			gameBuffSettingInfo.m_iBuffId = int.Parse(rtnString[ colNameMap["buffId"] ]);		
			gameBuffSettingInfo.m_iRate = int.Parse(rtnString[ colNameMap["rate"] ]);		
			ItemManager.GetInst().m_kGameBuffSettingList.Add( gameBuffSettingInfo );
		}
	}

	// 캐릭터 셋팅정보
	private void PetSetting( string[] stringList ){
		// Rebuilds the pet list from pet.csv, then sorts it by grade in place, so later readers
		// see ascending grades.
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		PetManager.GetInst().GetPetMap().Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}

			int id = int.Parse( rtnString[ colNameMap["id"] ] );			
			string name = rtnString[ colNameMap["name"] ];			
			int grade = int.Parse( rtnString[ colNameMap["grade"] ] );			
			int bestCharacterCsvId = int.Parse( rtnString[ colNameMap["bestCharacterCsvId"] ] );			
			int skillCsvId = int.Parse( rtnString[ colNameMap["skillCsvId"] ] );			
			float bestCharacterPlusSkillRate = float.Parse(rtnString[colNameMap["bestCharacterPlusSkillRate"]]);
			int skillUpRateType = int.Parse(rtnString[colNameMap["skillUpRateType"]]);
			// isActive is true only when the cell parses to 1. Any other number gives false.
			bool isActive = int.Parse( rtnString[ colNameMap["isActive"] ]) == 1?true:false;
			// '\r' is removed from the key, so a value that ends a CRLF line does not keep a
			// trailing carriage return.
			string commentLanguageKey = rtnString[ colNameMap["subComentLanguageKey"] ].Replace( "\r" , string.Empty);
			Pet pet 
				= new Pet( id,name,grade,bestCharacterCsvId,skillCsvId,bestCharacterPlusSkillRate,skillUpRateType,isActive,commentLanguageKey );			
			PetManager.GetInst().GetPetMap().Add( pet );
		}

		// Bubble sort on GetGrade in ascending order. It swaps only when the left grade is
		// strictly greater, so pets of equal grade keep their file order. For example, grades
		// 3a,1,3b,2 become 1,2,3a,3b.
		for( int i = 0; i < (PetManager.GetInst().GetPetMap().Count-1); ++i )
		{
			// After outer pass i, the i+1 largest grades already sit at the end of the list, so
			// each inner pass stops that many places earlier.
			for( int j = 0; j < (PetManager.GetInst().GetPetMap().Count-1-i); ++j )
			{
				if( PetManager.GetInst().GetPetMap()[j].GetGrade() > PetManager.GetInst().GetPetMap()[j+1].GetGrade() )
				{
					Pet temp = PetManager.GetInst().GetPetMap()[j];
					PetManager.GetInst().GetPetMap()[j] = PetManager.GetInst().GetPetMap()[j+1];
					PetManager.GetInst().GetPetMap()[j+1] = temp;
				}
			}
		}
	}

	// 캐릭터 업글 비용 및 판매 비용 셋팅정보
	private void PetGradeLevelSetting( string[] stringList ){
		// Rebuilds the gold table per grade and level. Each row gives the level-up gold and the
		// sell gold for one grade and level.
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		PetManager.GetInst().GetPetGradeMap().Clear();

		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}

			int grade = int.Parse( rtnString[ colNameMap["grade"] ] );
			int level = int.Parse( rtnString[ colNameMap["level"] ] );			
			int levelUpGold = int.Parse( rtnString[ colNameMap["levelUpGold"] ] );			
			int sellGold = int.Parse( rtnString[ colNameMap["sellGold"] ] );			
			PetManager.GetInst().GetPetGradeMap().Add( new PetManager.PetGradeInfo(grade, level, levelUpGold, sellGold ));
		}
	}

	/// <summary>
	/// Parsed from pet_levelup_skill_rate.csv. Each row gives a group, a level and a float skill
	/// rate.
	/// </summary>
	private void PetGroupLevelSetting( string[] stringList){
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		PetManager.GetInst().GetPetLevelMap().Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}

			int group = int.Parse( rtnString[ colNameMap["group"] ] );
			int level = int.Parse( rtnString[ colNameMap["level"] ] );			
			float skillRate = float.Parse( rtnString[ colNameMap["skillRate"] ] );			
			PetManager.GetInst().GetPetLevelMap().Add( new PetManager.PetLevelInfo(group, level, skillRate ));
		}

	}
	
	// 시스템 셋팅 정보
	private void ConstSetting( string[] stringList ){
		// Rebuilds the constant table as key and value strings. Values are kept as text, and no
		// number parsing happens here.
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		ConstManager.GetInst().GetConstMap().Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			string keyName = rtnString[ colNameMap["key"] ];			
			string value = rtnString[ colNameMap["value"] ];
			ConstManager.GetInst().GetConstMap().Add( keyName,value );
		}
	}

	// 게임에서 사용하는 문자 셋팅 정보
	private void LanguageSetting( string[] stringList ){
		// Clears all eight language maps, then adds each row's id to every one of them with that
		// language's column. All eight language columns must therefore exist in the header.
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
        LanguageManager.GetInst().GetKoreanMap().Clear();
        LanguageManager.GetInst().GetJapaneseMap().Clear();
        LanguageManager.GetInst().GetEnglishMap().Clear();
        LanguageManager.GetInst().GetChineseSimplifiedMap().Clear();
        LanguageManager.GetInst().GetChineseTraditionalMap().Clear();
        LanguageManager.GetInst().GetThaiMap().Clear();
        LanguageManager.GetInst().GetVietnameseMap().Clear();
        LanguageManager.GetInst().GetIndonesianMap().Clear();
        
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			// The same id key goes into every map, so one language lookup key works for every
			// language.
			string stringId = rtnString[ colNameMap["id"] ];
            LanguageManager.GetInst().GetKoreanMap().Add( stringId,rtnString[ colNameMap["Korean"] ] );
            LanguageManager.GetInst().GetJapaneseMap().Add( stringId,rtnString[ colNameMap["Japanese"] ] );
            LanguageManager.GetInst().GetEnglishMap().Add( stringId,rtnString[ colNameMap["English"] ] );
            LanguageManager.GetInst().GetChineseSimplifiedMap().Add( stringId,rtnString[ colNameMap["ChineseSimplified"] ] );
            LanguageManager.GetInst().GetChineseTraditionalMap().Add( stringId,rtnString[ colNameMap["ChineseTraditional"] ] );
            LanguageManager.GetInst().GetThaiMap().Add( stringId,rtnString[ colNameMap["Thai"] ] );
            LanguageManager.GetInst().GetVietnameseMap().Add( stringId,rtnString[ colNameMap["Vietnamese"] ] );
            LanguageManager.GetInst().GetIndonesianMap().Add( stringId,rtnString[ colNameMap["Indonesian"] ] );
		}
	}

	// 캐릭터 랭크에 대한 셋팅 정보
	private void UserGradeSetting( string[] stringList ){	
		// Rebuilds the grade table. Grades are stored zero-based, together with the points needed
		// for the next grade and a match rate.
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		ExpTable.GetInst().m_kGradeInfoList.Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			ExpTable.PlayerGradeTable userGradeTable = new ExpTable.PlayerGradeTable();
			// For example, id 1 in the file becomes grade 0, and id 5 becomes grade 4.
			userGradeTable.m_iGrade = int.Parse( rtnString[colNameMap["id"]] ) - 1 ;	// 0번 부터 계산 해줘야 함
			userGradeTable.m_iNextGradePoint = int.Parse( rtnString[colNameMap["maxRankPoint"]] );
			userGradeTable.m_iHardMatchRate = int.Parse( rtnString[colNameMap["nextMatchLevelRate"]] );
			ExpTable.GetInst().m_kGradeInfoList.Add( userGradeTable );
		}
	}

	// 스킬에 대한 셋팅 정보
	private void SkillSetting( string[] stringList){		
		// Rebuilds the skill list. skillType and group are cast to Skill.SkillType and
		// Skill.SkillGroup, and such casts accept any int without a range check.
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		SkillManager.GetInst().m_kSkillList.Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			int id = int.Parse( rtnString[ colNameMap["id"] ]);		
			int skillType = int.Parse( rtnString[ colNameMap["skillType"] ]);			
			int group = int.Parse( rtnString[ colNameMap["group"] ]);			
			int value = int.Parse( rtnString[ colNameMap["value"] ]);			
			int conditionCheckCount = int.Parse( rtnString[ colNameMap["conditionCheckCount"] ]);			
			int actionCount = int.Parse( rtnString[ colNameMap["actionCount"] ]);			
			// The mode cell becomes an int array via SubUtil.GetIntArrayStr. It is then copied
			// element by element into the List<int> that the Skill constructor takes.
			int[] mode = SubUtil.GetIntArrayStr( rtnString[ colNameMap["mode"] ]);
			string iconImg = rtnString[ colNameMap["resourceImg"] ];
			// resourceComment has '\r' removed, so a comment that ends a CRLF line carries no
			// carriage return.
			string comment = rtnString[ colNameMap["resourceComment"] ].Replace( "\r" , string.Empty);
			List<int> m_piModeList = new List<int>();
			for( int j = 0; j < mode.Length; j++ ) m_piModeList.Add( mode[j] );
			SkillManager.GetInst().m_kSkillList.Add( new Skill( id, (Skill.SkillType)skillType, (Skill.SkillGroup)group,value,conditionCheckCount, actionCount, m_piModeList, iconImg,comment));
		}
	}

	/// <summary>
	/// Fills SkillManager's id-to-rate map from skill_rate.csv. Each row assigns its rate under its
	/// id through the indexer.
	/// </summary>
	private void CharSkillRateSetting( string[] stringList){
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		SkillManager.GetInst().m_kCharSkillRateMap.Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			int id = int.Parse( rtnString[ colNameMap["id"] ]);		
			int rate = int.Parse( rtnString[ colNameMap["rate"] ]);			
			SkillManager.GetInst().m_kCharSkillRateMap[ id ] = rate;
		}
	}

	// 캐릭터 랭크에 대한 셋팅 정보
	private void TeamGameExpSetting( string[] stringList){	
		// Rebuilds the team game map from rank to rank points, read from team_rank.csv.
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		ExpTable.GetInst().m_kTeamGameExpMap.Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			int rank = int.Parse( rtnString[ colNameMap["rank"] ]);
			int rankPoint = int.Parse( rtnString[ colNameMap["rankPoint"] ] );
			ExpTable.GetInst().m_kTeamGameExpMap.Add( rank, rankPoint );
		}
	}

	// 캐릭터 랭크에 대한 셋팅 정보
	private void SingleGamekExpSetting( string[] stringList){	
		// Rebuilds the single game map from rank to rank points. It reads rank.csv and uses the
		// same columns as the team version.
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		ExpTable.GetInst().m_kSingleGameExpMap.Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			int rank = int.Parse( rtnString[ colNameMap["rank"] ]);
			int rankPoint = int.Parse( rtnString[ colNameMap["rankPoint"] ] );
			ExpTable.GetInst().m_kSingleGameExpMap.Add( rank, rankPoint );
		}
	}

	// 상점 판매 목록 셋팅 정보
	private void MarketSaleListSetting( string[] stringList){	
		// Rebuilds the market item table keyed by id. Every numeric column, rewardRef included,
		// must be filled, because each one goes through int.Parse.
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		MarketManager.GetInst().m_dMarketItemList.Clear();

		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			int id =  int.Parse( rtnString[ colNameMap["id"] ]);
			int category = int.Parse( rtnString[ colNameMap["category"] ]);
			int rewardType = int.Parse( rtnString[ colNameMap["rewardType"] ]);
			int rewardRefId = int.Parse( rtnString[ colNameMap["rewardRefId"] ]);
			int rewardRef = int.Parse( rtnString[ colNameMap["rewardRef"] ]);
			int saleType = int.Parse( rtnString[ colNameMap["saleType"] ]);
			int maxAdCnt = int.Parse( rtnString[ colNameMap["maxAdCnt"] ]);
			int refreshAdTime = int.Parse( rtnString[ colNameMap["refreshAdTime"] ]);
			int goldPrice = int.Parse( rtnString[ colNameMap["goldPrice"] ]);
			int googlePrice = int.Parse( rtnString[ colNameMap["googlePrice"] ]);
			int applePrice = int.Parse( rtnString[ colNameMap["applePrice"] ]);
			string showPriceKey = rtnString[ colNameMap["showPriceLanguageKey"] ].Replace( "\r" , string.Empty);
			// MarketItem takes the three prices and the price key before saleType, maxAdCnt and
			// refreshAdTime. That order differs from the order of the reads above.
			MarketManager.GetInst().m_dMarketItemList.Add( id,
				new MarketItem(
					id, category,rewardType,rewardRefId,rewardRef,goldPrice,googlePrice,applePrice,showPriceKey,saleType,maxAdCnt,refreshAdTime
				)
			);
		}
	}
	// 패키지 아이템 보상
	private void PackageRewardSetting( string[] stringList){	
		// Rebuilds the package reward list. An empty rewardRefId becomes 0. rewardRef is kept as
		// text with '\r' removed and is never parsed.
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		MarketManager.GetInst().m_lPackageItemReward.Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			MarketManager.PackageItemReward reward 
				= new MarketManager.PackageItemReward();
			reward.m_iId = int.Parse( rtnString[ colNameMap["id"] ]);
			reward.m_iRewardType = int.Parse( rtnString[ colNameMap["rewardType"] ]);
			if( rtnString[ colNameMap["rewardRefId"] ].Equals(string.Empty) ){
				reward.m_iRewardRefId = 0;
			}else{
				reward.m_iRewardRefId = int.Parse( rtnString[ colNameMap["rewardRefId"] ]);;
			}
			reward.m_iRewardRef = rtnString[ colNameMap["rewardRef"] ].Replace("\r",string.Empty);
			MarketManager.GetInst().m_lPackageItemReward.Add( reward );
		}
	}

	// 도전과제 퀘스트 셋팅 정보
	private void HiddenQuestSetting( string[] stringList){
		// Rebuilds the quest reward list from quest.csv. All four columns are required integers.
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		HiddenConditionManager.GetInst().m_lHiddenQuestRewardList.Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			HiddenConditionManager.HiddenQuestReward hiddenQuestReward = new HiddenConditionManager.HiddenQuestReward();
			hiddenQuestReward.m_iId = int.Parse( rtnString[ colNameMap["id"] ] );
			hiddenQuestReward.m_iRewardType = int.Parse( rtnString[ colNameMap["rewardType"] ] );
			hiddenQuestReward.m_iRewardRefId = int.Parse( rtnString[ colNameMap["rewardRefId"] ] );
			hiddenQuestReward.m_iRewardRef = int.Parse( rtnString[ colNameMap["rewardRef"] ] );
			HiddenConditionManager.GetInst().m_lHiddenQuestRewardList.Add( hiddenQuestReward );
		}
	}

	/// <summary>
	/// Rebuilds the map list. Each map gets its name, an active flag where only 1 means true, an
	/// arrow box maximum, and the modes taken from the mode cell.
	/// </summary>
	private void MapSetting( string[] stringList ){
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		MapManager.GetInst().m_pMapDataList.Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			string strName = rtnString[ colNameMap["name"] ];
			int iIsActive = int.Parse( rtnString[ colNameMap["active"] ] );
			int[] iModes = SubUtil.GetIntArrayStr( rtnString[colNameMap["mode"]] );
			int iArrowMaxCount = int.Parse( rtnString[ colNameMap["arrowMaxCount"] ] );
			MapManager.MapData mapData = new MapManager.MapData();
			mapData.m_isActive = iIsActive == 1 ? true : false;
			mapData.m_strName = strName;
			mapData.m_iArrowBoxMaxCount = iArrowMaxCount;
			mapData.m_kModeList = new List<int>();
			// Copies the parsed mode numbers into a fresh List<int>, keeping their order from the
			// cell.
			for( int j = 0; j < iModes.Length; ++j ) mapData.m_kModeList.Add( iModes[j] );			
			MapManager.GetInst().m_pMapDataList.Add( mapData );
		}
	}

	/// <summary>
	/// Fills CharManager's character table through the indexer, keyed by the id column, after
	/// clearing it.
	/// </summary>
	private void CharacterSetting( string[] stringList ){
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		CharManager.GetInst().m_kCharInfoMap.Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			
			int id = int.Parse( rtnString[ colNameMap["id"] ] );			
			string resName = rtnString[ colNameMap["resName"] ];
			int type = int.Parse( rtnString[ colNameMap["type"] ] );
			int rate = int.Parse( rtnString[ colNameMap["rate"] ] );
			// buyCashGoogle and buyCashApple are parsed as floats. buyLeaguePoint and modeType
			// must be integers.
			float googleCashRate = float.Parse( rtnString[ colNameMap["buyCashGoogle"] ] );
			float appleCashRate = float.Parse( rtnString[ colNameMap["buyCashApple"] ] );
			int leaguePointRate = int.Parse( rtnString[ colNameMap["buyLeaguePoint"] ] );
			int modeType = int.Parse( rtnString[ colNameMap["modeType"] ] );
			string subCommentLanguageKey = rtnString[ colNameMap["subComentLanguageKey"] ].Replace( "\r" , string.Empty);
			// isSale is false only for the exact text "0", and any other text, even an empty cell,
			// gives true. isActive on the next line instead parses a number and needs exactly 1.
			bool isSale = rtnString[colNameMap["isSale"]] == "0"?false:true; 
			bool isActive = int.Parse( rtnString[ colNameMap["isActive"] ]) == 1?true:false;	
			int m_iMaxSoulGemCount = int.Parse( rtnString[ colNameMap["maxSoulGemCnt"] ] );
			int m_iMaxSkillCount = int.Parse( rtnString[ colNameMap["defaultMaxSkillCnt"] ] );
			Character characterInfo = new Character(id, type,resName, googleCashRate, appleCashRate, isSale, modeType, leaguePointRate, isActive, subCommentLanguageKey, m_iMaxSoulGemCount, m_iMaxSkillCount);			
			CharManager.GetInst().m_kCharInfoMap[ id ] = characterInfo;
		}		
	}

	/// <summary>
	/// Rebuilds the map from count to refresh minutes for time rewards.
	/// </summary>
	private void TimeRewardCntSetting( string[] stringList ){
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		ExpTable.GetInst().m_kTimeRewardTimeMap.Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			int cnt = int.Parse( rtnString[ colNameMap["cnt"] ]);
			int refreshMinute = int.Parse( rtnString[ colNameMap["refreshMinute"] ] );
			ExpTable.GetInst().m_kTimeRewardTimeMap.Add( cnt, refreshMinute );
		}
	}

	/// <summary>
	/// Rebuilds the map from count to refresh minutes for ladder game ticket rewards, using the
	/// same columns as TimeRewardCntSetting.
	/// </summary>
	private void TicketRewardCntSetting( string[] stringList ){
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		ExpTable.GetInst().m_kTicketRewardTimeMap.Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			int cnt = int.Parse( rtnString[ colNameMap["cnt"] ]);
			int refreshMinute = int.Parse( rtnString[ colNameMap["refreshMinute"] ] );
			ExpTable.GetInst().m_kTicketRewardTimeMap.Add( cnt, refreshMinute );
		}
	}

	/// <summary>
	/// Rebuilds the prohibited word list. Each word has '\r' removed, so CRLF files still give the
	/// bare word.
	/// </summary>
	private void ProhibitLanguageSetting( string[] stringList ){
		Dictionary<string,int> colNameMap = SubUtil.SplitField( stringList[0] );
		LanguageManager.GetInst().m_lProhibitList.Clear();
		for( int i = 1; i < stringList.Length; i++ ){
			string[] rtnString = stringList[i].Split( CSV_FILE_SPLIT_CHAR );
			if( rtnString.Length == 0 || rtnString[0].CompareTo( string.Empty ) == 0 ) continue; // csv 파일 맨 마지막줄에 /n가 있기 때문에 에러방지
			if( rtnString[rtnString.Length-1][rtnString[rtnString.Length-1].Length-1] == '\n' ) {	// 개행문자 있으면 삭제
				rtnString[rtnString.Length-1] = rtnString[rtnString.Length-1].Substring(0, rtnString[rtnString.Length-1].Length -1 );
			}
			string strProhibit = rtnString[ colNameMap["prohibitWord"] ].Replace("\r",string.Empty);
			LanguageManager.GetInst().m_lProhibitList.Add( strProhibit );
		}		
	}

    // 술래잡기 셋팅 정보
    public class HideAndSickBasicGameInfo
    {
        /// <summary>
        /// The fields here are filled by HideAndSickBasicGameSetting from normalSpeed,
        /// normalSpeedUpRate, taggerSpeedUpRate, increaseSp, decreaseSp and decreaseHp. Until then
        /// they hold 0.
        /// </summary>
        public float m_fMoveSpeed;
        public float m_fPlusMoveRate;
        public float m_fTaggerMoveSpeedRate;
		public float m_iIncreaseSP;
		public float m_iDecreaseSP;
		public float m_iDecreaseHP;
    }

    // 화살 게임 셋팅 정보
    public class ArrowBasicGameInfo
	{
        /// <summary>
        /// Every field starts at 0. ArrowBasicGameSetting overwrites all nine of them from
        /// basic_game_setting_arrow.csv.
        /// </summary>
        public float m_fMoveSpeed = 0.0f;
        public float m_iIncreaseSP = 0.0f;
        public float m_iIncreaseHP = 0.0f;
        public float m_iDecreaseSP = 0.0f;
        public float m_fArrowAimTime = 0.0f;
        public float m_fAiLevel = 0.0f;
        public int m_iArrowModeTime = 0;
        public int m_iArrowModeLife = 0;
        public int m_iArrowModeResponeTime = 0;
    }

    // 게임내 아이템 박스 등장시간등 셋팅정보
    public class ItemBoxInfo
    {
        /// <summary>
        /// Filled from one row of item_box_setting.csv. The four time fields come from the
        /// firstApper and reApper min and max columns, and m_fOpenTime comes from openTime.
        /// </summary>
        public int m_iMode;
        public int m_iType;
        public float m_fFirstAppearMinTime;
        public float m_fFirstAppearMaxTime;
        public float m_fReAppearMinTime;
        public float m_fReAppearMaxTime;
        public float m_fOpenTime;
    }

    // 게임 모드 셋팅 정보
    public class Mode
    {
        /// <summary>
        /// Both flags come from numeric cells in mode.csv, where only 1 means true.
        /// </summary>
        public bool m_isTeam;
        public bool m_isActive;
    }
}
