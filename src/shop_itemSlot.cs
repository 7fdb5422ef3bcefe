/*
 * Fills one shop slot's sprites and labels from values its caller passes to RefreshSlot. Children
 * are looked up by path on every call, so the prefab must keep children named badge, badge/Label,
 * Sprite1, Label, buyBtn/Sprite and buyBtn/Label.
 */
using UnityEngine;

public class shop_itemSlot : MonoBehaviour {

	private shop_sceneMaker			m_pSceneMaker;

	public ShopManager.Shop_BaseItem m_pMe;

	// Use this for initialization
	void Start () {
		// The lookup uses an absolute path, and GetComponent is called on the result, so a scene
		// without a root SceneMaker object makes Start throw.
		m_pSceneMaker = GameObject.Find("/SceneMaker").GetComponent<shop_sceneMaker>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnClick()
	{
	}

	public void RefreshSlot(int iBgType, int iBadgeType, string strBadgeName, string imgName, string strExplain, int iResType, float fPrice)
	{
		// bg
		if(iBgType == 0)
			GetComponent<UISprite>().spriteName = "shop_slot";
		else
			GetComponent<UISprite>().spriteName = "shop_slot_char";

		// badge
		if(iBadgeType == 0)
		{
			transform.FindChild("badge").GetComponent<UISprite>().spriteName = "shop_slot_name1";
		}
		else
		{
			transform.FindChild("badge").GetComponent<UISprite>().spriteName = "shop_slot_name2";
		}
		// An empty badge name hides the whole badge, although its sprite was already chosen above.
		if(strBadgeName != string.Empty)
		{
			transform.FindChild("badge").gameObject.SetActive(true);
			transform.FindChild("badge/Label").GetComponent<UILabel>().text = strBadgeName;
		}
		else
		{
			transform.FindChild("badge").gameObject.SetActive(false);
		}

		// image
		transform.FindChild("Sprite1").GetComponent<UISprite>().spriteName = imgName;
		transform.FindChild("Sprite1").GetComponent<UISprite>().MakePixelPerfect();

		// explain
		transform.FindChild("Label").GetComponent<UILabel>().text = strExplain;

		// price
		if(iResType == 2)
		{
			// Gold (2) and gem (1) icons come from the atlas of the lobby background sprite, found
			// by path. Type 3 uses this slot's own atlas. Any other type keeps the icon the slot
			// already had.
			transform.FindChild("buyBtn/Sprite").GetComponent<UISprite>().atlas = GameObject.Find("UI Root/Panel1/mainBg").GetComponent<UISprite>().atlas;
			transform.FindChild("buyBtn/Sprite").GetComponent<UISprite>().spriteName = "lobby_gold";
		}
		else if(iResType == 1)
		{
			transform.FindChild("buyBtn/Sprite").GetComponent<UISprite>().atlas = GameObject.Find("UI Root/Panel1/mainBg").GetComponent<UISprite>().atlas;
			transform.FindChild("buyBtn/Sprite").GetComponent<UISprite>().spriteName = "lobby_gem";
		}
		else if(iResType == 3)
		{
			transform.FindChild("buyBtn/Sprite").GetComponent<UISprite>().atlas = GetComponent<UISprite>().atlas;
			transform.FindChild("buyBtn/Sprite").GetComponent<UISprite>().spriteName = "shop_price";
		}

		transform.FindChild("buyBtn/Sprite").GetComponent<UISprite>().MakePixelPerfect();
		// The format rounds to a whole number and inserts the current culture's group separators,
		// e.g. 1234.6 becomes "1,235" where a comma is the separator.
		transform.FindChild("buyBtn/Label").GetComponent<UILabel>().text = fPrice.ToString("#,##0");
	}
}
