/*
 * Serializable record of one store transaction: store, transaction id and payload.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
  [Serializable]
  public class IAPData
  {
    public string Store;
    public string TransactionID;
    public string Payload;
  }
}
