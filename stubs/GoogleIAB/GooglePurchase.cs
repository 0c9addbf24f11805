// Stand-in for Prime31's GooglePurchase (a Google Play purchase record).
public class GooglePurchase
{
    public string productId;
    public string orderId;
    public string developerPayload;

    public override string ToString()
    {
        return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId;
    }
}
