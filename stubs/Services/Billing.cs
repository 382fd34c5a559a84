// Stand-in for the game's billing plug-in pieces on top of Unity IAP: the product database (ProductDatabase,
// TelronoProduct, StoreSpecificId) lists the products of its asset at Resources/ProductDatabase (none when it is
// absent) with their store price in USD, and the receipt validator (IapBillValidator, IapPayment) refuses every purchase: onPurchasedCallback
// raises onPurchaseDeclinedEvent.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

[Serializable]
public class StoreSpecificId
{
    public string Id;

    public string Store;
}

[Serializable]
public class TelronoProduct
{
    public string Id;

    public ProductType Type;

    public List<StoreSpecificId> IdOverrides = new List<StoreSpecificId>();

    public double Price;
}

public class ProductDatabase : ScriptableObject
{
    public List<TelronoProduct> products = new List<TelronoProduct>();

    public static List<TelronoProduct> GetProducts(bool includeDisabled)
    {
        ProductDatabase database = Resources.Load<ProductDatabase>("ProductDatabase");
        return database != null ? new List<TelronoProduct>(database.products) : new List<TelronoProduct>();
    }
}

public class IapPayment
{
    public Product product;

    public string receipt;
}

public class IapBillValidator : MonoBehaviour
{
    public event Action<IapPayment> onPurchaseValidatedEvent;

    public event Action<IapPayment> onPurchaseDeclinedEvent;

    public void onPurchasedCallback(Product product)
    {
        Action<IapPayment> declined = onPurchaseDeclinedEvent;
        if (declined != null)
        {
            declined(new IapPayment { product = product, receipt = string.Empty });
        }
    }
}
