/*
 * Hands out grid entry ids from a numeric generator owned by the service, and gathers a player's
 * grid entries of one mana type by scanning that player's grid taken from the global grid model.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Common.api;
using GameUtilities.Common.impl;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services
{
    public class GridEntryService : IService
    {
        private readonly IIdGenerator<int> idGenerator;

        public GridEntryService()
        {
            // The generator is created with 1 and lives as long as this service instance.
            idGenerator = new NumericIdGenerator(1);
        }

        public ObscuredInt GenerateEntryId()
        {
            return idGenerator.GenerateId();
        }

        /// <summary>
        /// Matches are appended without clearing the list first, so it keeps what the caller
        /// already put in; the foreach casts every entry to GridEntry, which throws if the grid
        /// holds another IGridEntry type.
        /// </summary>
        public void GetEntriesOfManaType(SuperSpellPlayer player, ManaDefinition manaType, List<IGridEntry> container)
        {
            IGridModel gridModel = GlobalContext.GetModel<IGridModel>();

            foreach (GridEntry gridEntry in gridModel.GetGrid(player).GetEntries())
            {
                if (gridEntry.Attachment.ManaType == manaType)
                    container.Add(gridEntry);
            }
        }
    }
}
