// Stand-in for the store billing service: there is no store here, so it always answers unpaid.
using UnityEngine;

/// <summary>Opens no store, restores nothing and never unlocks anything.</summary>
public class InAppPurchases : MonoBehaviour
{
	public static InAppPurchases instance;

	/// <summary>The price the store would show for the product.</summary>
	public string productPrice = "$2.99";

	void Awake()
	{
		instance = this;
	}

	/// <summary>True when the store's purchase popup opened; there is none here.</summary>
	public bool BuyNonConsumable()
	{
		Debug.Log("InAppPurchases: no store here; nothing bought.");
		return false;
	}

	public void RestorePurchases()
	{
		Debug.Log("InAppPurchases: no store here; nothing restored.");
	}

	public string GetProductPriceString()
	{
		return productPrice;
	}
}
