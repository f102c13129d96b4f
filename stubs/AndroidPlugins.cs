// Stand-ins for the Android ad, share and in-app billing plug-ins (global namespace). Nothing leaves this machine:
// an interstitial is ready once requested and is "shown" by printing, the share dialog prints what it is given,
// and billing always answers unpaid (purchaseFailedEvent). Only a test may raise purchaseSucceededEvent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

public static class AdMobAndroid
{
	static bool ready;
	public static void init(string publisherId) => ready = false;
	public static void requestInterstital(string adUnitId) => ready = true;
	public static bool isInterstitalReady() => ready;

	public static void displayInterstital()
	{
		ready = false;
		Console.WriteLine("interstitial shown");
	}
}

public static class FacebookAndroid
{
	public static void init(bool printDebugLog) { }

	public static void showFacebookShareDialog(Dictionary<string, object> parameters) =>
		Console.WriteLine("share dialog: " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
}

public static class IABAndroid
{
	public static void init(string publicKey) { }
	public static void purchaseProduct(string productId) => IABAndroidManager.purchaseFailed(productId);
}

public static class IABAndroidManager
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSignatureVerifiedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseCancelledEvent;
	public static event Action<string> purchaseRefundedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;

	internal static void purchaseFailed(string productId) => purchaseFailedEvent?.Invoke(productId);
	internal static void purchaseSucceeded(string productId) => purchaseSucceededEvent?.Invoke(productId);
}
