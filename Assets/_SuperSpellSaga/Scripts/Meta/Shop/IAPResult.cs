/*
 * Outcome of one in-app purchase, including the granted reward. Error starts as false.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
  public class IAPResult
  {
    public string ProductId { get; set; }
    public string TransactionId { get; set; }
    public float TrackingPrice { get; set; }
    public Reward Reward { get; set; }
    public bool IsTestPayment { get; set; }
    public bool Error { get; set; }

    public IAPResult() { Error = false; }
  }
}
