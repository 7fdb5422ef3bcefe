/*
 * Shows a loading panel with a message and, when asked, a randomly chosen loading image above it;
 * without the image the label sits centred.
 */
using UnityEngine;

public class LoadingPanel : MonoBehaviour {

    public GameObject m_pSprite;
    public GameObject m_pLabel;

    private int m_iImgNum;
    
    void Awake()
    {
        // Picks an image index from 0 to 24 once per instance.
        m_iImgNum = new System.Random().Next(0, 25);
    }
    public void OpenLoadingPanel( string msg, bool isShowImg, bool isRefresh = false )
    {
        gameObject.SetActive(true);
        
        if( isShowImg ){

            if( isRefresh )
            {
                m_iImgNum = new System.Random().Next(0, 26);
            }
            m_pSprite.transform.localPosition = new Vector3( 0, 30, 0 );
            
            // Indices 0 and 1 both give the unsuffixed name, e.g. 1 gives login_loading while 7
            // gives login_loading7.
            m_pSprite.GetComponent<UISprite>().spriteName = "login_loading" + ( (m_iImgNum > 1) ? m_iImgNum.ToString() : string.Empty );
            // Resizes the sprite to its native pixel size.
            m_pSprite.GetComponent<UISprite>().MakePixelPerfect();

            m_pSprite.SetActive(true);
        
            m_pLabel.transform.localPosition = new Vector3( 0, -70, 0 );
            
            m_pLabel.GetComponent<UILabel>().text = msg;
        }else
        {
            m_pSprite.SetActive(false);
            m_pLabel.transform.localPosition = new Vector3( 0, 0, 0 );
            m_pLabel.GetComponent<UILabel>().text = msg;
        }
    }
}
