/*
 * Shows the action buttons for a tapped house or its dog and carries out the bone-paid actions
 * they offer. SetClickInfo must run first. It stores the index, dog flag and hide callback that
 * the click handlers and HideBox read. It also shows each button only when WealthManager's bones,
 * toys and level cover the costs read from ConfigDataManager. Every handler ends in HideBox, which
 * runs the stored callback.
 */
using Assets.Scripts.ConfigData;
using Assets.Scripts.GameMap;
using Assets.Scripts.Wealth;
using UnityEngine;
using UnityEngine.UI;

public class HouseClickPanel : Assets.Scripts.UI.UiPanelBase {
	/// <summary>
	/// 各个按钮预制体
	/// </summary>
	public GameObject[] askButtons;
	/// <summary>
	/// 点击的序号
	/// </summary>
	private int clickIndex;
	/// <summary>
	/// 是否为曬狗房
	/// </summary>
	private bool isDog;
	/// <summary>
	/// 面板隐藏时的回調
	/// </summary>
	private System.Action onPanelHide;

	private HouseManager houseManager;
	private WealthManager wealthManager;
	private ConfigDataManager configDataManager;
	
	public override void OnInit() {
		houseManager = FindObjectOfType<HouseManager>();
		wealthManager = FindObjectOfType<WealthManager>();
		configDataManager = FindObjectOfType<ConfigDataManager>();
	}

	
	/// <summary>
	/// askButtons[0] is the house button set and askButtons[1] the dog set, and only the one
	/// matching isdog stays active. The Find lookups below search the active set by child name, so
	/// both prefabs need the same child names.
	/// </summary>
	public void SetClickInfo(int click, bool isdog, System.Action panelHide) {
		clickIndex = click;
		isDog = isdog;
		onPanelHide = panelHide;
		askButtons[0].SetActive(!isdog);
		askButtons[1].SetActive(isdog);

		//============================================
		//==============设置各个按钮=================
		//============================================
		
		//当前房屋信息
		HouseInfo nowInfo = wealthManager.HouseInfoDictionary[click];
		// Upgrade is offered only while this level is below the player level and the bones cover
		// the cost. For example, level 5 with player level 5 hides it however many bones there
		// are.
		int nowLv = isdog ? nowInfo.DogLevel : nowInfo.HouseLevel;
		//升级所需骨头数量
		int upCost = configDataManager.GetLevelDataConfigCount(nowLv, nowInfo.Quality, isdog, true);
		//是否可升级
		bool upEnable = nowLv < wealthManager.Level.Value && upCost <= wealthManager.Bone.Value;
		
		//解锁所需玩具数量
		int unlockIndex = isdog ? nowInfo.UnlockDogActionCount + 1 : nowInfo.UnlockDecorateIndex + 1; //解锁下一个
		//达到最高级时，不会显示解锁图标
		int unlockCost = 0;
		int unlockBoneCost = 0;
		// Index 4 is the last unlock step. With four already unlocked, unlockIndex is 5, both
		// costs stay 0 and the unlock button is hidden.
		if (unlockIndex <= 4) {
			unlockCost = configDataManager.GetUnlockConfigCount(unlockIndex, nowInfo.Quality, isdog, 1);
			unlockBoneCost = configDataManager.GetUnlockConfigCount(unlockIndex, nowInfo.Quality, isdog, 0);
		}
		//是否可解锁
		bool unlockEnable = unlockIndex <= 4 && wealthManager.Toy.Value >= unlockCost && wealthManager.Bone.Value >= unlockBoneCost;

		Transform buttonRoot = askButtons[isdog ? 1 : 0].transform;

		//升级按钮Obj
		GameObject upLevelObj = buttonRoot.Find("UpTipButton").gameObject;
		//解锁按钮Obj
		GameObject unlockObj = buttonRoot.Find("UnlockTipButton").gameObject;
		//升级按钮文本
		Text upText = upLevelObj.transform.Find("SpendText").GetComponent<Text>();
		//解锁按钮文本
		Text unlockText = unlockObj.transform.Find("SpendText").GetComponent<Text>();
		
		upLevelObj.SetActive(upEnable);
		unlockObj.SetActive(unlockEnable);
		
		upText.text = upCost.ToString();
        // Only the toy cost is shown, though the bone cost also gates the button.
        unlockText.text = unlockCost.ToString();     

		//判断狗按钮引导按钮显示
		if(isdog) {
			//狗不会改变位置，只有回访好友的按钮
			
			//引导按鈕
			GameObject visiteBtn = buttonRoot.Find("VisiteButton").gameObject;
			//开始回访消耗的数量
			int visiteCost = 520;
			// Must match the 520 deducted in OnVisiteFriendClick, or the shown price and the
			// actual charge differ.
			bool visiteEnable = wealthManager.Bone.Value >= visiteCost;
			//是否显示
			visiteBtn.SetActive(visiteEnable);
			//狗引导文本
			Text visiteText = visiteBtn.transform.Find("SpendText").GetComponent<Text>();
			visiteText.text = visiteCost.ToString();

		}else {
			//非狗物体不会回访好友，只有升级和位置更变

			GameObject changePos = buttonRoot.Find("ChangePosButton").gameObject;

			//更变位置消耗的数量
			int changeCost = 900;
			// Paired in the same way with the 900 deducted in OnChangeHousePosClick.
			bool changeEnable = wealthManager.Bone.Value >= changeCost;
			changePos.SetActive(changeEnable);
			Text changeText = changePos.transform.Find("SpendText").GetComponent<Text>();
			changeText.text = changeCost.ToString();
		}

	}

	public override void HideBox() {
		// The caller's callback runs before base.HideBox, and a null callback is skipped.
		if(onPanelHide != null)onPanelHide();
		base.HideBox();
	}

	public void OnOperationButtonClick(int option) {
		var operarionPanel = (Assets.Scripts.UI.UIPanel.HouseOperationPanel)PushPanel(Assets.Scripts.UI.UiPanelType.HouseOperationPanel);
		// !isDog is true for house operations. The new panel is pushed before this one hides.
		operarionPanel.SetShowOption(!isDog, option, clickIndex);
        HideBox();
	}

	#region 位置更改按鈕及狗訪問好友

	/// <summary>
	/// 更变位置按鈕回調
	/// </summary>
	public void OnChangeHousePosClick() {
		//消耗骨头更变位置
		wealthManager.AddBone(-900);
		//开启建造模式
		houseManager.OnCanbuildHouse(clickIndex, true);
		HideBox();
	}

	/// <summary>
	/// 拜訪好友按鈕回調
	/// </summary>
	public void OnVisiteFriendClick() {
		wealthManager.AddBone(-520);
		houseManager.OnVisiteFriend(clickIndex);
		HideBox();
	}

	#endregion
}
