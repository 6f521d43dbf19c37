using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Models;
using UnityUtilities.Communication.Signals.api;
using GameUtilities.Communication.Registries.impl;


namespace Assets._SuperSpellSaga.Scripts.Features.MainMenu.VOs
{
    /// <summary>
    /// Value Object for the presentation of a meta level entry
    /// </summary>
    public class TutorialLevelEntryVO
    {
        /// <summary>
        /// Definition asset containing all the relevant data about the meta level
        /// </summary>
        public readonly TutorialLevelDefinition Level;
        /// <summary>
        /// Bool flag if the meta level is marked as unlocked
        /// </summary>
        public readonly bool IsUnlocked;
        /// <summary>
        /// Signal that gets triggered when the player tries to load the meta level from this entry
        /// </summary>
        public IDispatchableSignal<TutorialLevelDefinition> LoadLevelSignal;

        /// <summary>
        /// Initializes a new instance of the <see cref="Assets._SuperSpellSaga.Scripts.Features.MainMenu.VOs.TutorialLevelEntryVO"/> class.
        /// </summary>
        /// <param name="level">Field for <see cref="Level"/>.</param>
        /// <param name="isUnlocked">Field for <see cref="Assets._SuperSpellSaga.Scripts.Features.MainMenu.VOs.TutorialLevelEntryVO.IsUnlocked"/>.</param>
        /// <param name="loadLevelSignal">Field for <see cref="LoadLevelSignal"/>.</param>
        public TutorialLevelEntryVO(TutorialLevelDefinition level, bool isUnlocked, IDispatchableSignal<TutorialLevelDefinition> loadLevelSignal)
        {
            // Level and unlock state are readonly, while the load signal can still be reassigned
            // after construction.
            Level = level;
            IsUnlocked = isUnlocked;
            LoadLevelSignal = loadLevelSignal;
        }
    }
}
