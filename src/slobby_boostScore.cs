/*
 * Drives the rank point boost popup. Open shows the pre-boost view with the current grade badge,
 * the remaining points text and two overlaid bars previewing the gain. Success switches to the
 * post-boost view, restyles the remaining label to match the result label and redraws a single bar
 * from the new total. Both read the total score for the current game mode from PlayerManager, and
 * the bar maths comes from ExpTable.
 */
using UnityEngine;

public class slobby_boostScore : MonoBehaviour {

	public GameObject m_pBeforeSuccess;
	public GameObject m_pAfterSuccess;

	public UILabel m_pAfterScore;
	public UILabel m_pRemainScore;
	public UILabel m_pLeagueRemainScore;

	public UISprite m_pGradeBadge;

	public UILabel m_pResultScore;

	public GameObject m_pExpBar;
	public GameObject m_pExpNextBar;

	public UIButton m_pAdButton;
	public UIButton m_pGoldButton;

	int m_pPrevExp = 0;

	void Start () {
		
	}

	public void Open( int iLastScore ) {
		
		int mode = UserManager.GetInst().m_iGameMode;
	
		this.gameObject.SetActive(true);

		m_pBeforeSuccess.SetActive(true);
		m_pAfterSuccess.SetActive(false);



		m_pAfterScore.text = LanguageManager.GetInst().GetText("SCORE_BOOST_AFTER", iLastScore.ToString());
		m_pResultScore.text = LanguageManager.GetInst().GetText("SCORE_BOOST_SUCCESS", iLastScore.ToString());


		// Sprite names are one-based: grade 0 from the table uses ui_grade_1.
		m_pGradeBadge.spriteName = "ui_grade_" + (ExpTable.GetInst().GetGradeByRankPoint(PlayerManager.GetInst().GetTotalScore(mode)) + 1).ToString() ;

		ExpBarNextUpdate(PlayerManager.GetInst().GetTotalScore(mode), iLastScore);


		m_pGoldButton.transform.Find("Background").Find("Label").GetComponent<UILabel>().text = ConstManager.GetInst().GetConstValue("BOOST_RANK_POINT_GOLD") +"G";

		m_pLeagueRemainScore.gameObject.SetActive(false);
		m_pRemainScore.gameObject.SetActive(true);
		m_pExpBar.gameObject.SetActive(true);
		m_pExpNextBar.gameObject.SetActive(true);

		m_pRemainScore.text = LanguageManager.GetInst().GetText("SCORE_BOOST_REMAIN", ExpTable.GetInst().GetGradeRemainExp(PlayerManager.GetInst().GetTotalScore(mode)).ToString());
	}

	public void CloseAdButton(){
		m_pAdButton.gameObject.SetActive(false);
	}



	/// <summary>
	/// Same calculation as the current bar in ExpBarNextUpdate, but it hides the preview bar and
	/// also stores the in-grade points in m_pPrevExp.
	/// </summary>
	public void ExpBarUpdate( int nowPoint) {

		int curGradePoint = ExpTable.GetInst().GetGradeByRankPoint(nowPoint);
		int exp = nowPoint - ExpTable.GetInst().GetPrevGradeRankPoint( curGradePoint);
		m_pPrevExp = exp;
		int nextPoint = ExpTable.GetInst().GetGradeNextExp( nowPoint) - ExpTable.GetInst().GetPrevGradeRankPoint( curGradePoint);
		float temp = 0;
		string exText;
		if( exp < nextPoint )
		{
			temp = (float)exp / nextPoint;
			exText = exp + " / " + nextPoint + " (" + (int)(temp * 100) + "%)";
		}
		else {
			temp = 1;
			exText = "Max Level";	
		}

		m_pExpBar.GetComponent<UIProgressBar>().value = temp;
		m_pExpBar.transform.Find("Label").GetComponent<UILabel>().text = exText;

		//next bar setting
		m_pExpNextBar.SetActive(false);

	}

	/// <summary>
	/// Progress is measured inside the current grade: exp is the points above the grade's lower
	/// threshold and nextPoint is the grade's width. If the table gave 1000 and 1500 for nowPoint
	/// 1250, the bar shows 250 / 500 (50%). Once exp reaches the width, the bar fills and reads Max
	/// Level.
	/// </summary>
	public void ExpBarNextUpdate( int nowPoint, int plusPoint) {
		//curBar setting
		
		int curGradePoint = ExpTable.GetInst().GetGradeByRankPoint(nowPoint);
		int exp = nowPoint - ExpTable.GetInst().GetPrevGradeRankPoint( curGradePoint);
		int nextPoint = ExpTable.GetInst().GetGradeNextExp( nowPoint) - ExpTable.GetInst().GetPrevGradeRankPoint( curGradePoint);
		float temp = 0;
		string exText;
		if( exp < nextPoint ) {
			temp = (float)exp / nextPoint;
			exText = exp + " / " + nextPoint + " (" + (int)(temp * 100) + "%)";
		}
		else {
			temp = 1;
			exText = "Max Level";	
		}
		
		m_pExpBar.GetComponent<UIProgressBar>().value = temp;
		m_pExpBar.transform.Find("Label").GetComponent<UILabel>().text = exText;

		//next bar setting
		
		int exp2 = exp + plusPoint;
		
		temp = 0;
		if( exp2 < nextPoint ) {
			temp = (float)exp2 / nextPoint;
		}
		else {
			temp = 1;
		}

		m_pExpNextBar.GetComponent<UIProgressBar>().value = temp;
		
		m_pExpNextBar.SetActive(true);
		
	}




	public void Success()
	{
		int mode = UserManager.GetInst().m_iGameMode;
		m_pBeforeSuccess.SetActive(false);
		m_pAfterSuccess.SetActive(true);

		m_pRemainScore.text = LanguageManager.GetInst().GetText("SCORE_BOOST_REMAIN", ExpTable.GetInst().GetGradeRemainExp(PlayerManager.GetInst().GetTotalScore(mode)).ToString());

		m_pRemainScore.effectStyle = UILabel.Effect.Outline8;

		m_pRemainScore.color = m_pResultScore.color;
		m_pRemainScore.effectColor = m_pResultScore.effectColor;

		m_pRemainScore.applyGradient = m_pResultScore.applyGradient;
		m_pRemainScore.gradientTop = m_pResultScore.gradientTop;
		m_pRemainScore.gradientBottom = m_pResultScore.gradientBottom;

		m_pGradeBadge.spriteName = "ui_grade_" + (ExpTable.GetInst().GetGradeByRankPoint(PlayerManager.GetInst().GetTotalScore(mode)) + 1).ToString() ;

		ExpBarUpdate(PlayerManager.GetInst().GetTotalScore(mode));

		// At the top grade the remaining text and the badge are hidden.
		if( ExpTable.GetInst().IsMaxGrade( PlayerManager.GetInst().GetTotalScore(mode) ) ) {
			m_pRemainScore.enabled = false;
			m_pGradeBadge.enabled = false;
		}
	}
}
