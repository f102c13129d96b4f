/*
 * Connects the game to Android in-app billing, starting purchases of two coin packs and reacting
 * to billing results. Start initialises billing with the stored license key, and OnEnable and
 * OnDisable attach and detach one handler per billing event. Each handler shows its result on an
 * optional label and in the log. Only a successful purchase changes game state: it adds the coins
 * to the total saved in PlayerPrefs and asks the StoreScript on the same GameObject to refresh its
 * display.
 */
using UnityEngine;

public class InAppScript : MonoBehaviour {
    public UILabel inappResponseText;

	// Use this for initialization
	void Start () {
        // Billing is initialised once, when the component starts, so the purchase methods assume
        // Start has already run.
        IABAndroid.init(KeyConstant.InAppKey);
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    /// <summary>
    /// The product id must match the string that purchaseSucceededEvent compares, or the purchase
    /// succeeds without granting coins.
    /// </summary>
    public void PurchaseCoins1000() {
        IABAndroid.purchaseProduct("com.dralaren.boxgame.coins1000");
    }

    public void PurchaseCoins2500() {
        IABAndroid.purchaseProduct("com.dralaren.boxgame.coins2500");
    }



    /// these methods are to subscribe /unsubscribe to events so that we are aware of any events that happen
    void OnEnable() {
        // The events are reached through the type, so they are static; each handler added here is
        // removed in OnDisable so the manager holds no reference to a disabled or destroyed
        // component.
        IABAndroidManager.billingSupportedEvent += billingSupportedEvent;
        IABAndroidManager.purchaseSignatureVerifiedEvent += purchaseSignatureVerifiedEvent;
        IABAndroidManager.purchaseSucceededEvent += purchaseSucceededEvent;
        IABAndroidManager.purchaseCancelledEvent += purchaseCancelledEvent;
        IABAndroidManager.purchaseRefundedEvent += purchaseRefundedEvent;
        IABAndroidManager.purchaseFailedEvent += purchaseFailedEvent;
        IABAndroidManager.transactionsRestoredEvent += transactionsRestoredEvent;
        IABAndroidManager.transactionRestoreFailedEvent += transactionRestoreFailedEvent;
    }


    void OnDisable() {
        // Remove all event handlers
        IABAndroidManager.billingSupportedEvent -= billingSupportedEvent;
        IABAndroidManager.purchaseSignatureVerifiedEvent -= purchaseSignatureVerifiedEvent;
        IABAndroidManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        IABAndroidManager.purchaseCancelledEvent -= purchaseCancelledEvent;
        IABAndroidManager.purchaseRefundedEvent -= purchaseRefundedEvent;
        IABAndroidManager.purchaseFailedEvent -= purchaseFailedEvent;
        IABAndroidManager.transactionsRestoredEvent -= transactionsRestoredEvent;
        IABAndroidManager.transactionRestoreFailedEvent -= transactionRestoreFailedEvent;
    }



    void billingSupportedEvent(bool isSupported) {
        // The label is optional; every handler checks it for null and still logs when it is
        // unassigned.
        if (inappResponseText != null) {
            inappResponseText.text = isSupported.ToString();
        }

        Debug.Log("billingSupportedEvent: " + isSupported);
    }


    void purchaseSignatureVerifiedEvent(string signedData, string signature) {
        if (inappResponseText != null) {
            inappResponseText.text = "purchaseSignatureVerifiedEvent. signedData: " + signedData + ", signature: " + signature;
        }

        Debug.Log("purchaseSignatureVerifiedEvent. signedData: " + signedData + ", signature: " + signature);
    }


    void purchaseSucceededEvent(string productId) {
        if (inappResponseText != null) {
            inappResponseText.text = "purchaseSucceededEvent: " + productId;
        }

        Debug.Log("purchaseSucceededEvent: " + productId);

        // An unrecognised product id leaves the amount at 0, so the total is saved unchanged and
        // the display is still refreshed.
        int tempCoinsPurchased = 0;
        int tempTotalCoins = 0;
        if (productId == "com.dralaren.boxgame.coins1000") {
            tempCoinsPurchased = 1000;
        } else if (productId == "com.dralaren.boxgame.coins2500") {
            tempCoinsPurchased = 2500;
        }

        // With no saved total the count starts from 0; for example, a stored 300 plus the 2500
        // pack saves 2800.
        if (PlayerPrefs.HasKey(KeyConstant.KeyTotalCoins)) {
            tempTotalCoins = PlayerPrefs.GetInt(KeyConstant.KeyTotalCoins);
        }

        tempTotalCoins += tempCoinsPurchased;
        PlayerPrefs.SetInt(KeyConstant.KeyTotalCoins, tempTotalCoins);
        // Saving at once writes the new total to disk right away instead of waiting for a later
        // save.
        PlayerPrefs.Save();

        // Expects a StoreScript component on this same GameObject to show the new total.
        this.gameObject.GetComponent<StoreScript>().UpdateCoins();
        
    }


    void purchaseCancelledEvent(string productId) {
        if (inappResponseText != null) {
            inappResponseText.text = "purchaseCancelledEvent: " + productId;
        }

        Debug.Log("purchaseCancelledEvent: " + productId);
    }


    /// <summary>
    /// A refund only updates the label and the log; the saved coin total is left as it is.
    /// </summary>
    void purchaseRefundedEvent(string productId) {
        if (inappResponseText != null) {
            inappResponseText.text = "purchaseRefundedEvent: " + productId;
        }

        Debug.Log("purchaseRefundedEvent: " + productId);
    }


    void purchaseFailedEvent(string productId) {
        if (inappResponseText != null) {
            inappResponseText.text = "purchaseFailedEvent: " + productId;
        }

        Debug.Log("purchaseFailedEvent: " + productId);
    }


    void transactionsRestoredEvent() {
        if (inappResponseText != null) {
            inappResponseText.text = "transactionsRestoredEvent " ;
        }

        Debug.Log("transactionsRestoredEvent");
    }


    void transactionRestoreFailedEvent(string error) {
        if (inappResponseText != null) {
            inappResponseText.text = "transactionRestoreFailedEvent: " + error;
        }

        Debug.Log("transactionRestoreFailedEvent: " + error);
    }



}
