// Stand-in for Prime31's GoogleSkuInfo (a Google Play product listing).
public class GoogleSkuInfo
{
    public string productId;
    public string price;
    public string title;
    public string description;

    public override string ToString()
    {
        return "<GoogleSkuInfo> productId: " + productId + ", price: " + price;
    }
}
