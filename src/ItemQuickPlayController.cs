/*
 * Fills one quick-play list entry from a QuickPlayInfoEntity. It shows the player count, picks a
 * bet image by looking up the required money, chooses a tier badge from that index, and rebinds
 * the button so a click opens that stake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemQuickPlayController : MonoBehaviour {

	public Text txNumberUser;
	public Image moneyImgRoomBet;
	public Sprite juniorSprite;
	public Sprite seniorSprite;
	public Sprite millionairSprite;
	public Image spriteBet;
	public Button btQuickPlay;
	public List<Sprite> listSpriteBet;

	/// <summary>
	/// The lookup needs an exact match. For example, 5000 maps to index 3, which gives the junior
	/// badge, and 500000 maps to index 7, which gives the millionaire badge.
	/// </summary>
	private Dictionary<long,int> mapMoneyWithSpriteIndex = new Dictionary<long,int>()
	{
		{100,0},
		{500,1},
		{1000,2},
		{5000,3},
		{10000,4},
		{50000,5},
		{100000,6},
		{500000,7},
		{1000000,8},
		{5000000,9}
	};
	// Use this for initialization
	void Start () {		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void onSetInfoQuickPlay(QuickPlayInfoEntity quickPlayEntity)
	{
		txNumberUser.text = quickPlayEntity.totalUser + "";
		//set img
		if(mapMoneyWithSpriteIndex.ContainsKey(quickPlayEntity.moneyReq))
		{
			int index = mapMoneyWithSpriteIndex[quickPlayEntity.moneyReq];
			if(index >= 0 && index < listSpriteBet.Count)
			{
				moneyImgRoomBet.sprite = listSpriteBet[index];
			}
			//set sprite type
			switch(index)
			{
				case 0:
				case 1:
				case 2:
				case 3:
					spriteBet.sprite = juniorSprite;
					break;
				case 4:
				case 5:
				case 6:
					spriteBet.sprite = seniorSprite;
					break;
				case 7:
				case 8:
				case 9:
					spriteBet.sprite = millionairSprite;
					break;
			}
			///set event
			btQuickPlay.onClick.RemoveAllListeners();
			btQuickPlay.onClick.AddListener(()=>
			{
				ListRoomController.Instance.onClicQuickPlayItem(quickPlayEntity.moneyReq);
			});
		}
	}
}
