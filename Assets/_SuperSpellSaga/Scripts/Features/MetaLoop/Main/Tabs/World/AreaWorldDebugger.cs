/*
 * Editor debugging tool that pushes an AreaWorldState into an AreaWorldWidget. The state is built
 * from the live player profile, from a fully unlocked map, or from the inspector fields, and each
 * exposed method builds a fresh state and calls Widget.SetState.
 */
using Assets._SuperSpellSaga.Scripts.Features.Debugging;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Packages.Syrarel.Runtime.Attributes;
using ExposeToEditorAttribute = Packages.Syrarel.Runtime.Attributes.ExposeToEditorAttribute;
using UnityEngine;
using CONTEXT = GameUtilities.Communication.Registries.impl.GlobalContext;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World
{
    public class AreaWorldDebugger : BaseDebugger
    {
        [Header("Config")]
        public StageDefinition Stage;
        public int StagePoints;
        public bool BossUnlocked;
        public float BossDamage;

        [Header("Setup")]
        public AreaWorldWidget Widget;
        public AreaDefinition FirstArea;
        public AreaDefinition LastArea;

        [ExposeToEditor("Show profile state")]
        public void ApplyProfile()
        {
            // The snapshot derives the world state from the current user in the game-state model.
            var helper = new PlayerProfileSnapshot(CONTEXT.GetModel<IGameState>().User);
            Widget.SetState(helper.WorldState);
        }

        [ExposeToEditor("Unlock map")]
        public void UnlockWholeMap()
        {
            // Targets the last stage of LastArea with zero points and no boss, so the state sits
            // on the final stage.
            StageDefinition lastStage = LastArea.Stages[LastArea.Stages.Count - 1];
            var state = new AreaWorldState();
            state.StageId = (int)lastStage.Id;
            state.AreaId = (int)LastArea.Id;
            state.StagePoints = 0;
            state.BossAvailable = false;
            state.BossDamage = 0;

            Widget.SetState(state);
        }

        [ExposeToEditor("Set state")]
        public void SetArea()
        {
            var worldState = new AreaWorldState();
            worldState.StageId = (int)Stage.Id;
            // The area is found by walking the area chain, so Stage must belong to an area
            // reachable from FirstArea or the id is -1.
            worldState.AreaId = GetAreaId(worldState.StageId);
            worldState.StagePoints = StagePoints;
            worldState.BossAvailable = BossUnlocked;
            worldState.BossDamage = BossDamage;

            Widget.SetState(worldState);
        }

        /// <summary>
        /// Follows NextArea links from FirstArea and returns the Id of the first area whose Stages
        /// contain the Stage field. The stageId argument is not read, and the method returns -1
        /// when the chain ends without a match.
        /// </summary>
        public int GetAreaId(int stageId)
        {
            AreaDefinition current = FirstArea;

            while (current != null)
            {
                if (current.Stages.Contains(Stage))
                {
                    return (int)current.Id;
                }

                current = current.NextArea;
            }

            return -1;
        }
    }
}
