/*
 * Builds the store's product rows and carries out its purchases. Initialize makes a row per store
 * product, wires its buy button to a spend confirmation or an ad prompt, files rows in storeItems
 * by grant type then grant key, and keeps the three speed-mode rows in fields. BuyProduct checks
 * the balance, charges the cost for every grant type but SuperFastAd, and applies the grant,
 * taking amounts and timer lengths from StoreFunctions methods named in the data. Refresh, timer
 * and expiry calls read the stored rows, so Initialize must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;
using System.Linq;
using Extensions;

public class StoreManager : Manager {
	
	/// <summary>
	/// Rows are filed by grant type, then grant key, with a list per key. Example:
	/// FunctionCurrencyGrant products keyed exp and dust file as {FunctionCurrencyGrant: {exp:
	/// [row], dust: [row]}}.
	/// </summary>
	private static Map<StoreProduct.GrantTypes, Map<string, List<StoreProductRow>>> storeItems;
	/// <summary>
	/// Speed-mode rows toggled directly by purchases, the timer display and expiry; Initialize
	/// keeps the last row of each grant type, and the toggling code needs all three set.
	/// </summary>
	private static StoreProductRow superFastAd;
	private static StoreProductRow superFastIap;
	private static StoreProductRow ultraFastIap;

	
	public static void Initialize()
	{
		storeItems = new Map<StoreProduct.GrantTypes, Map<string, List<StoreProductRow>>>();
		List<StoreProduct> objs = GameDataManager.GetStoreProducts().GetValues();
		foreach(StoreProduct item in objs) {
			// Once the permanent bonus is owned its product gets no row, so a rebuild leaves no
			// DpsBonus entry.
			if (item.grantType == StoreProduct.GrantTypes.DpsBonus && player.hasPermanentBonus)
				continue;
			
			StoreProductRow itemRow = new StoreProductRow(item);

			itemRow.SetImage(Resources.Load<Sprite>("Icons/IAP Store/" + item.icon));
			itemRow.SetName(item.name);
			itemRow.SetDescription(item.description);
			itemRow.SetCost(item.cost);
				
			// The ad row always uses SetBuyTextOnly and the ad prompt; paid speed rows use
			// SetBuyTextOnly only while either timer runs, otherwise SetBuyText like other
			// products.
			if (item.grantType == StoreProduct.GrantTypes.SuperFastAd || 
				item.grantType == StoreProduct.GrantTypes.SuperFastIap || 
				item.grantType == StoreProduct.GrantTypes.UltraFastIap)
			{
				if (player.superFastTimer > 0 || player.ultraFastTimer > 0)
				{
					if (item.grantType == StoreProduct.GrantTypes.SuperFastAd)
					{
						itemRow.SetBuyTextOnly(GameDataManager.getMessage("store", item.id, "buy_text"));
						string storeProductId = item.id;
						itemRow.GetBuyButton().onClick.AddListener(() => ShowWatchAdConfirmation(storeProductId)); // enable watch an ad button logic here
					}
					else
					{
						itemRow.SetBuyTextOnly(GameDataManager.getMessage("store", item.id, "buy_text"));
						string storeProductId = item.id;
						itemRow.GetBuyButton().onClick.AddListener(() => ShowBuyProductConfirmation(storeProductId));
					}
				}
				else
				{
					if (item.grantType == StoreProduct.GrantTypes.SuperFastAd)
					{
						itemRow.SetBuyTextOnly(GameDataManager.getMessage("store", item.id, "buy_text"));
						string storeProductId = item.id;
						itemRow.GetBuyButton().onClick.AddListener(() => ShowWatchAdConfirmation(storeProductId)); // enable watch an ad button logic here
					}
					else
					{
						itemRow.SetBuyText(GameDataManager.getMessage("store", item.id, "buy_text"));
						string storeProductId = item.id;
						itemRow.GetBuyButton().onClick.AddListener(() => ShowBuyProductConfirmation(storeProductId));
					}
				}
			}
			else
			{
				itemRow.SetBuyText(GameDataManager.getMessage("store", item.id, "buy_text"));
				string storeProductId = item.id;
				itemRow.GetBuyButton().onClick.AddListener(() => ShowBuyProductConfirmation(storeProductId));
			}
			
			// Get gives null for an absent grant type or key, so a new map or list is made; both
			// are Put back each pass so new containers get stored.
			Map<string, List<StoreProductRow>> grantType = storeItems.Get(item.grantType);
			if (grantType == null) {
				grantType = new Map<string, List<StoreProductRow>>();
			}
			
			List<StoreProductRow> grantKey = grantType.Get(item.grantKey);
			if (grantKey == null) {
				grantKey = new List<StoreProductRow>();
			}
			
			grantKey.Add(itemRow);
			grantType.Put(item.grantKey, grantKey);
			storeItems.Put(item.grantType, grantType);
			
			if (item.grantType == StoreProduct.GrantTypes.SuperFastAd)
			{
				superFastAd = itemRow;
			}
			if (item.grantType == StoreProduct.GrantTypes.SuperFastIap)
			{
				superFastIap = itemRow;
			}
			if (item.grantType == StoreProduct.GrantTypes.UltraFastIap)
			{
				ultraFastIap = itemRow;
			}
		}
		
		// Restores timer state after a rebuild: a running super timer disables all three rows and
		// hides the ultra row; a running ultra timer disables all three and hides both super rows.
		if (player.superFastTimer > 0)
		{
			superFastAd.DisableButton();
			superFastIap.DisableButton();
			ultraFastIap.DisableButton();
			ultraFastIap.HideButton();
		}
		if (player.ultraFastTimer > 0)
		{
			superFastAd.DisableButton();
			superFastAd.HideButton();
			superFastIap.DisableButton();
			superFastIap.HideButton();
			ultraFastIap.DisableButton();
		}


		Hud.UpdateHardCurrencyText(player.hardCurrency);
		RegisterListeners();
	}

	private static void RegisterListeners()
	{
		BattleManager.LevelDefeat += OnLevelDefeat;
	}

	/// <summary>
	/// Adds a row per IAP product, titled and priced from the matched Product's localized metadata,
	/// so it must run after purchasing has its products; these rows stay outside storeItems.
	/// </summary>
	public static void OnIAPInitalized()
	{
		List<IAPProduct> objs = GameDataManager.GetIapProducts().GetValues();
		foreach(IAPProduct item in objs) {
			IapProductRow itemRow = new IapProductRow();
			itemRow.SetImage(Resources.Load<Sprite>("Icons/IAP Store/" + item.icon));// add our iap icon
			Product iapProduct     = Game.IapManager.FindMatchingProduct(item);
			itemRow.SetName(iapProduct.metadata.localizedTitle);
			itemRow.SetCost(iapProduct.metadata.localizedPriceString);
			string productId = item.id;
			itemRow.GetBuyButton().onClick.AddListener(() => { BuyIap(productId); });
		}
	}

	
	/// <summary>
	/// Re-applies the description of each exp-keyed FunctionCurrencyGrant row; OnLevelDefeat
	/// repeats this and OnHighestLevelBossDefeat does it for dust. If the type or key was never
	/// filed, Get returns null and the caught NullReferenceException means no such rows.
	/// </summary>
	public static void OnDpsChange() {
		try {
			foreach(StoreProductRow itemRow in storeItems.Get(StoreProduct.GrantTypes.FunctionCurrencyGrant).Get(Currency.Currencies.exp.ToString())) {
				StoreProduct item = itemRow.GetStoreProduct();
				itemRow.SetDescription(item.description);
			}
		} catch (NullReferenceException) {
			//There are no items with these types.
		}
	}
	

	public static void OnLevelDefeat(object sender, EventArgs e) {
		try {
			foreach(StoreProductRow itemRow in storeItems.Get(StoreProduct.GrantTypes.FunctionCurrencyGrant).Get(Currency.Currencies.exp.ToString())) {
				StoreProduct item = itemRow.GetStoreProduct();
				itemRow.SetDescription(item.description);
			}
		} catch (NullReferenceException) {
			//There are no items with these types.
		}
	}


	public static void OnHighestLevelBossDefeat()
	{
		try {
			foreach(StoreProductRow itemRow in storeItems.Get(StoreProduct.GrantTypes.FunctionCurrencyGrant).Get(Currency.Currencies.dust.ToString())) {
				StoreProduct item = itemRow.GetStoreProduct();
				itemRow.SetDescription(item.description);
			}
		} catch (NullReferenceException) {
			//There are no items with these types.
		}
	}
	
	private static void BuyIap(string productId) {
		IAPProduct iap = GameDataManager.GetIapProducts().Get(productId);
		Game.IapManager.Buy(iap);
	}
	
	/// <summary>
	/// Example: cost 50 with 40 coins shows the shortfall message; with 60 coins the ok action
	/// calls BuyProduct, which repeats the check at purchase time.
	/// </summary>
	private static void ShowBuyProductConfirmation(string storeProductId) {
		StoreProduct item = GameDataManager.GetStoreProducts().Get(storeProductId);
		
		if (player.hardCurrency < item.cost) {
			DialogManager.ShowOneButtonDialog(string.Empty, "You don't have enough Coins. Visit the shop to get more.");

		} else {
			DialogManager.ShowTwoButtonDialog(string.Empty, Strings.GetHardCurrencySpendConfirmationText(item), 
			 	// ok action
				() => { BuyProduct(storeProductId); }
			);
		}
	}
	
	/// <summary>
	/// Paid cases charge and log before granting; each failure path below logs and returns without
	/// granting.
	/// </summary>
	private static void BuyProduct(string storeProductId) {
		StoreProduct storeItem = GameDataManager.GetStoreProducts().Get(storeProductId);

		if (player.hardCurrency < storeItem.cost) {
			// should never get this far, but in case
			Log.Error("Failed to buy store product " + storeProductId + " because not enough hard currency.");
			return;
		}  

		switch( storeItem.grantType ) {
		case StoreProduct.GrantTypes.DropTable:
			//Decrease HardCurrency
			PlayerManager.DecreaseHardCurrency(storeItem.cost);
			AnalyticsManager.LogStorePurchase(storeItem);
			//Add a new random item to a random
			DropTableManager.runDropTable(storeItem.grantKey, 1);
			break;
		case StoreProduct.GrantTypes.FunctionCurrencyGrant:
			//Decrease HardCurrency
			PlayerManager.DecreaseHardCurrency(storeItem.cost);
			AnalyticsManager.LogStorePurchase(storeItem);
			//Calculate amount with the function from database
			double currencyAmount;
			// The function field names a public static StoreFunctions method taking the
			// StoreProduct. An unknown name leaves method null, so Invoke throws inside the try; a
			// non-double return fails the unboxing cast there too. Either way nothing is granted.
			System.Reflection.MethodInfo method = typeof(StoreFunctions).GetMethod(storeItem.function);
			try {
				currencyAmount = (double)method.Invoke(null, new object[] { storeItem });
			} catch (Exception e) {
				Log.Error(e.Message);
				return;
			}
			// Grant that many XP to the player
			switch(storeItem.grantKey.ToEnum<Currency.Currencies>()){
			case Currency.Currencies.exp:
				PlayerManager.IncreaseExp(currencyAmount, true);
				break;
			case Currency.Currencies.dust:
				PlayerManager.IncreaseDust(currencyAmount, true);
				break;
			default:
				Log.Error("Invalid store grantKey " + storeItem.grantKey);
				return;
			}
			AnalyticsManager.LogStorePurchase(storeItem);
			break;
		case StoreProduct.GrantTypes.DpsBonus:
			//Decrease HardCurrency
			PlayerManager.DecreaseHardCurrency(storeItem.cost);
			AnalyticsManager.LogStorePurchase(storeItem);
			//Add 2x multiplier, only grantKey we have is "dps"
			player.hasPermanentBonus = true;
			// Hides the first DpsBonus row keyed dps; Initialize skips this product once
			// hasPermanentBonus is set, so it stays absent after rebuilds.
			storeItems.Get(storeItem.grantType).Get("dps")[0].GetGameObject().SetActive(false);

			Game.CalcDps();
			HeroesManager.UpdateHeroDpsDisplay();
			break;
		case StoreProduct.GrantTypes.SuperFastAd:
			//Grant super fast mode
			float superFastAdTime;
			// The StoreFunctions method must return a float here. The ad product charges nothing;
			// only the shared balance check applies.
			System.Reflection.MethodInfo method1 = typeof(StoreFunctions).GetMethod(storeItem.function);
			try {
				superFastAdTime = (float)method1.Invoke(null, new object[] { storeItem });
			} catch (Exception e) {
				Log.Error(e.Message);
				return;
			}
			// Leaves the same row state Initialize restores while superFastTimer is positive.
			player.superFastTimer = superFastAdTime; //time in seconds
			superFastAd.DisableButton();
			superFastIap.DisableButton();
			ultraFastIap.HideButton();
			ultraFastIap.DisableButton();
			break;
		case StoreProduct.GrantTypes.SuperFastIap:
			//Decrease HardCurrency
			PlayerManager.DecreaseHardCurrency(storeItem.cost);
			AnalyticsManager.LogStorePurchase(storeItem);
			//Grant super fast mode
			float superFastIapTime;
			System.Reflection.MethodInfo method2 = typeof(StoreFunctions).GetMethod(storeItem.function);
			try {
				superFastIapTime = (float)method2.Invoke(null, new object[] { storeItem });
			} catch (Exception e) {
				Log.Error(e.Message);
				return;
			}
			player.superFastTimer = superFastIapTime; //time in seconds
			superFastAd.DisableButton();
			superFastIap.DisableButton();
			ultraFastIap.HideButton();
			ultraFastIap.DisableButton();
			break;
		case StoreProduct.GrantTypes.UltraFastIap:
			//Decrease HardCurrency
			PlayerManager.DecreaseHardCurrency(storeItem.cost);
			AnalyticsManager.LogStorePurchase(storeItem);
			//Grant super fast mode
			float ultraFastIapTime;
			System.Reflection.MethodInfo method3 = typeof(StoreFunctions).GetMethod(storeItem.function);
			try {
				ultraFastIapTime = (float)method3.Invoke(null, new object[] { storeItem });
			} catch (Exception e) {
				Log.Error(e.Message);
				return;
			}
			// SuperFastExpired later shows and enables all three rows again.
			player.ultraFastTimer = ultraFastIapTime; //time in seconds
			superFastAd.HideButton();
			superFastAd.DisableButton();
			superFastIap.HideButton();
			superFastIap.DisableButton();
			ultraFastIap.DisableButton();
			break;
		default:
			Log.Error("Invalid store product type " + storeItem.grantType);
			return;
		}
	}
	
	public static void ShowWatchAdConfirmation(string storeProductId)
	{
		AdsManager.ShowSuperFastModeAdConfirmation(storeProductId);
	}

	public static void EnableAdsSuperFastMode()
	{
		// The fixed id must match the ad product's id in the data.
		BuyProduct("super_fast_ad");
	}
	
	/// <summary>
	/// Example: 125.7 seconds truncates to 125, shown as 2:05 after zero-padding seconds below 10;
	/// minutes never roll into hours, so 3700 shows 61:40. A timer at or below zero leaves its rows
	/// untouched.
	/// </summary>
	public static void UpdateSuperFastTimer()
	{
		if(player.superFastTimer > 0){
			int minutes = (int)player.superFastTimer / 60; 
			int seconds = (int)player.superFastTimer - minutes * 60;
			if (seconds < 10)
			{
				superFastAd.SetBuyTextOnly(minutes + ":" + "0" + seconds);
				superFastIap.SetBuyTextOnly(minutes + ":" + "0" + seconds);
			}
			else
			{
				superFastAd.SetBuyTextOnly(minutes + ":" + seconds);
				superFastIap.SetBuyTextOnly(minutes + ":" + seconds);
			}
		}
		
		if(player.ultraFastTimer > 0){
			int minutes = (int)player.ultraFastTimer / 60; 
			int seconds = (int)player.ultraFastTimer - minutes * 60;
			if (seconds < 10)
			{
				ultraFastIap.SetBuyTextOnly(minutes + ":" + "0" + seconds);
			}
			else
			{
				ultraFastIap.SetBuyTextOnly(minutes + ":" + seconds);
			}
		}
	}
	
	/// <summary>
	/// Resets all three speed rows to default buy texts, restores the paid rows' cost panels, then
	/// shows and enables them; the ad row keeps SetBuyTextOnly as in Initialize.
	/// </summary>
	public static void SuperFastExpired()
	{
		superFastAd.SetBuyTextOnly(GameDataManager.getMessage("store", "super_fast_ad", "buy_text"));
		superFastIap.SetBuyText(GameDataManager.getMessage("store", "super_fast_iap", "buy_text"));
		ultraFastIap.SetBuyText(GameDataManager.getMessage("store", "ultra_fast_iap", "buy_text"));
		
		superFastIap.EnableCostPanel();
		ultraFastIap.EnableCostPanel();
		
		superFastAd.ShowButton();
		superFastIap.ShowButton();
		ultraFastIap.ShowButton();

		superFastAd.EnableButton();
		superFastIap.EnableButton();
		ultraFastIap.EnableButton();
	}
	
}
