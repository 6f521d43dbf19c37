/*
 * Serializable store-to-product-id mapping that InAppPurchaseDefinition.ProductId reads to
 * override the default id.
 */
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions {

	[Serializable]
	public class StoreProductIdPair {
		[SerializeField] private EAppStore store;
		[SerializeField] string productId = "";
		
		public EAppStore Store => store;
		public string ProductId => productId;

	}
}
