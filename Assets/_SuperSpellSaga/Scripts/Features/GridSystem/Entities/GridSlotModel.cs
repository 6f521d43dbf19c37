/*
 * Holds one GridSlotProvider per player, keyed with SuperSpellPlayerComparer rather than default
 * equality. GetSlotProvider fetches a player's provider through the GetOrAdd dictionary extension,
 * so callers never build providers themselves.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using ClassExtensions.Extensions;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entities
{
    public class GridSlotModel : IModel
    {
        private readonly IDictionary<SuperSpellPlayer, GridSlotProvider> slotProviders;

        public GridSlotModel()
        {
            slotProviders = new Dictionary<SuperSpellPlayer, GridSlotProvider>(SuperSpellPlayerComparer.Instance);
        }

        public GridSlotProvider GetSlotProvider(SuperSpellPlayer player)
        {
            return ClassExtensions.Extensions.IDictionaryExtensions.GetOrAdd(slotProviders, player);
        }
    }
}
