// Stand-in for the Google Analytics v4 Unity plugin's ItemHitBuilder: the setters chain and nothing is sent
// anywhere.
public class ItemHitBuilder
{

    public ItemHitBuilder SetTransactionID(string transactionId)
    {
        return this;
    }

    public ItemHitBuilder SetSKU(string sku)
    {
        return this;
    }

    public ItemHitBuilder SetName(string name)
    {
        return this;
    }

    public ItemHitBuilder SetQuantity(long quantity)
    {
        return this;
    }

    public ItemHitBuilder SetPrice(double price)
    {
        return this;
    }

    public ItemHitBuilder SetCurrencyCode(string currencyCode)
    {
        return this;
    }
}
