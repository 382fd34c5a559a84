using UnityEngine;

public class VipOffer : RENRELOR.IUIFullScreenSale
{
    public int durationInSeconds;
    public string stringID=string.Empty;
    private RENRELOR.CurrencyValue priceReal=new RENRELOR.CurrencyValue();
    public int endTime;
    public VipOffer(string id, int duration)
    {
        stringID = id;
        this.durationInSeconds = duration;
    }

    public VipOffer()
    {

    }

    public int Time
    {
       get
        {
            var epochTimeNow = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
            return endTime - epochTimeNow;
        }

    }

    public string[] Description { get; set; }
    public RENRELOR.CurrencyValue Price { get { return priceReal; } }
    public void SetPriceValueString(string type, float amount)
    {
        priceReal.StringCurrency = type;
        priceReal.Amount = amount;
    }

    public bool fullScreen;
    public void SetDescription(string description)
    {
        Description=new string[]{ description };
    }

    public RENRELOR.CurrencyValue OldPrice { get { return priceReal; } }

    public string StringID { get { return stringID; } }


    public int ID { get; set; }
    public Sprite Sprite { get; }
    public int Discount { get; set; }
    public string StringId { get { return stringID; } }
    public int Duration { get { return durationInSeconds; } }
    
}
