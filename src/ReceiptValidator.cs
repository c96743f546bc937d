using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class ReceiptValidator : MonoBehaviour, IStoreListener
{
    static bool m_refreshInProgress = false;

    void Start() 
    {
    }

    public void InitializePurchasing() {
    }

    private bool IsInitialized() {
        return false;      
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {       
    }

    static bool AppVersionLowerThanOtherVersion(string versionA, string versionB)
    {
        Version a = new Version(versionA);
        Version b = new Version(versionB);

        return a.CompareTo(b) < 0;
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
    }
        
    static void CheckPaidUser() {              
    }

    public static void GetReceiptsAndCheckPaidUser()
    {
    }
    
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
    }
}
