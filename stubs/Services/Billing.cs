// Stand-in for the game's billing plug-in pieces on top of Unity IAP: the product database (ProductDatabase,
// TelronoProduct, StoreSpecificId) lists no products, and the receipt validator (IapBillValidator, IapPayment)
// refuses every purchase: onPurchasedCallback raises onPurchaseDeclinedEvent.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class StoreSpecificId
{
    public string Id;

    public string Store;
}

public class TelronoProduct
{
    public string Id;

    public ProductType Type;

    public List<StoreSpecificId> IdOverrides = new List<StoreSpecificId>();
}

public static class ProductDatabase
{
    public static List<TelronoProduct> GetProducts(bool includeDisabled)
    {
        return new List<TelronoProduct>();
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
