/*
 * Connects Unity IAP to the game's wealth. OnInit finds the UI, wealth and config managers.
 * OnStart must run after it: it registers every entry of configDataManager.PurchasingDic as a
 * product and starts Unity Purchasing with this object as the listener. Config values are
 * underscore-separated: a type letter, an item kind and an amount, so "C_Can_10" registers a
 * consumable that grants 10 cans. OnInitialized stores the controller that OnPurchaseItem needs.
 * Completed purchases grant items and show a tip, and each failure reason shows its own tip.
 */
using System;
using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Achievement;
using Assets.Scripts.ConfigData;
using Assets.Scripts.UI;
using Assets.Scripts.UI.UIPanel;
using Assets.Scripts.Wealth;
using UnityEngine;
using UnityEngine.Purchasing;


public class PurchaseManager:MonoBehaviour,IStoreListener,IManagerInit,IManagerStart
{
    /// <summary>
    /// Stays null until Unity Purchasing calls OnInitialized.
    /// </summary>
    private IStoreController controller;

    private UiManager uiManager;
    private WealthManager wealthManager;
    private ConfigDataManager configDataManager;
    public void OnInit()
    {
        uiManager = FindObjectOfType<UiManager>();
        wealthManager = FindObjectOfType<WealthManager>();
        configDataManager = FindObjectOfType<ConfigDataManager>();
    }

    public void OnStart()
    {
        //构建一个用于实例化的 builder
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        IDictionary dic = configDataManager.PurchasingDic;
        foreach (var key in dic.Keys) {
            //使用标记向 Unity Purchasing 注册产品, 和必要时注册平台特定的产品 ID： 
            string[] dataArr = dic[key].ToString().Split('_');
            var productType = GetProductType(dataArr[0]);
            // The dictionary key is the product id for all stores; no store-specific ids are
            // registered.
            builder.AddProduct(key.ToString(),productType);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// 初始化失败！
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("初始化失败了!");

        // Any reason not listed here gets only the generic log line above.
        switch (error) {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }
    }
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        var productId = e.purchasedProduct.definition.id;
        IDictionary dic = configDataManager.PurchasingDic;
        var data = dic[productId].ToString();
        var dataArr = data.Split('_');
        var productType =GetProductType(dataArr[0]);
        var tipPanel = (TipPanel) uiManager.ShowBox(UiPanelType.TipPanel);

        // Only consumables grant anything, and only for the kinds "Can" and "Toy". Other types or
        // kinds leave the tip panel shown without new text. int.Parse throws FormatException if
        // the amount is not a number.
        if (productType == ProductType.Consumable) {
            var tipKey = dataArr[1];
            var value = int.Parse(dataArr[2]);
            switch (tipKey) {
                case "Can":
                    wealthManager.AddCan(value);
                    tipPanel.SetTip(string.Format("成功購买了{0}个罐头", value));
                    break;
                case "Toy":
                    wealthManager.AddToy(value);
                    tipPanel.SetTip(string.Format("成功購买了{0}个玩具",value));
                    break;
            }
        }

        // Complete tells Unity IAP that delivery is finished, so the purchase is not handed back
        // again.
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Grants items and sets the tip in the same way as ProcessPurchase, but looks the product up
    /// by id instead of by event arguments.
    /// </summary>
    public void OnPurchaseComplete(string productId)
    {
        IDictionary dic = configDataManager.PurchasingDic;
        var data = dic[productId].ToString();
        var dataArr = data.Split('_');
        var productType = GetProductType(dataArr[0]);
        var tipPanel = (TipPanel) uiManager.ShowBox(UiPanelType.TipPanel);
        if (productType == ProductType.Consumable) {
            var tipKey = dataArr[1];
            var value = int.Parse(dataArr[2]);
            switch (tipKey) {
                case "Can":
                    wealthManager.AddCan(value);
                    tipPanel.SetTip(string.Format("成功購买了{0}个罐头", value));
                    break;
                case "Toy":
                    wealthManager.AddToy(value);
                    tipPanel.SetTip(string.Format("成功購买了{0}个玩具",value));
                    break;
            }
        }
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        var tipPanel = (TipPanel) uiManager.ShowBox(UiPanelType.TipPanel);
        switch (p)
        {
            case PurchaseFailureReason.PurchasingUnavailable:
                tipPanel.SetTip("支付不可用！");
                break;
            case PurchaseFailureReason.ProductUnavailable:
                tipPanel.SetTip("該商品不能購买！");
                break;
            case PurchaseFailureReason.UserCancelled:
                tipPanel.SetTip("您取消了支付！");
                break;
            case PurchaseFailureReason.PaymentDeclined:
                tipPanel.SetTip("不支持的支付方式！");
                break;
            case PurchaseFailureReason.ExistingPurchasePending:
                tipPanel.SetTip("有未处理的訂单！");
                break;
            case PurchaseFailureReason.SignatureInvalid:
                tipPanel.SetTip("无效的签名！");
                break;
            case PurchaseFailureReason.DuplicateTransaction:
                tipPanel.SetTip("重复的交易！");
                break;
            case PurchaseFailureReason.Unknown:
                tipPanel.SetTip("未知的錯誤！");
                break;
            default:
                // The tip panel is already shown before an unlisted reason throws here.
                throw new ArgumentOutOfRangeException("p", p, null);
        }
    }


    //  ----------------- Purchasing -----------------  
    /// <summary>
    /// 初始化时调用
    /// </summary>
    /// <param name="contr">Controller.</param>
    /// <param name="extensions">Extensions.</param>
    public void OnInitialized(IStoreController contr, IExtensionProvider extensions)
    {
        controller = contr;
    }


    public void OnPurchaseItem(string productId)
    {
        // OnInitialized must have run first, or controller is still null.
        controller.InitiatePurchase(productId);
    }

    private ProductType GetProductType(string t)
    {
        // Unrecognised letters fall back to Consumable.
        var productType = ProductType.Consumable;

        switch (t) {
            case "C":
                productType = ProductType.Consumable;
                break;
            case "N":
                productType = ProductType.NonConsumable;
                break;
            case "S":
                productType = ProductType.Subscription;
                break;
        }
        return productType;
    }
}
