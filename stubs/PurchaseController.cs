// Stand-in for the in-app billing service. It answers unpaid: nothing is bought or restored.
// Only a test's own call may set answersPaid; then product 0 (remove ads) is granted.
using UnityEngine;

public class PurchaseController
{
    public static readonly PurchaseController Instance = new PurchaseController();
    public bool answersPaid;

    public void BuyProduct(int product) { Answer(product, "bought"); }
    public void RestoreProduct() { Answer(0, "restored"); }

    void Answer(int product, string done)
    {
        if (!answersPaid)
        {
            Debug.Log("Billing: unpaid, product " + product + " not " + done);
            return;
        }
        Debug.Log("Billing: product " + product + " " + done);
        if (product == 0)
        {
            Preferences.Instance.RemoveAds = 1;
            ConsoliAds.Instance.hideAds = true;
            ConsoliAds.Instance.HideBanner();
        }
    }
}
