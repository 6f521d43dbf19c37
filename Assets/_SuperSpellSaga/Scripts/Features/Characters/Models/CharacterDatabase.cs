/*
 * Serializable list of character definitions with lookup by id and a builder for the initial hero
 * roster. The roster always starts with the configured start hero, tagged with the id "StartHero"
 * at level 1. It then adds every other character that is neither an NPC nor a dev character as a
 * locked hero at level 0.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using GameUtilities.Communication.Registries.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Models
{
    [Serializable]
    public class CharacterDatabase
    {
        [SerializeField] private List<CharacterDefinition> characters;

        public void SetCharacterDefinitions(List<CharacterDefinition> definitions)
        {
            this.characters = definitions;
        }

        public CharacterDefinition GetCharacter(ObscuredInt id)
        {
            // Linear search that returns the first definition whose id matches, or null when none
            // does.
            return characters.Find(character => character.Id == id);
        }

        public IEnumerable<CharacterDefinition> GetCharacters()
        {
            return this.characters;
        }

        public IEnumerable<Hero> GenerateUnlockedCharacters()
        {
            var heroes = new List<Hero>();

            CharacterDefinition startHero = GlobalContext.GetModel<GameDatabaseModel>().Database.UserSetup.StartHero;
            heroes.Add(new Hero("StartHero", startHero));

            foreach (var character in characters)
            {
                // Skipping the start hero's id keeps it from being added a second time as a locked
                // entry.
                if (character.Id != startHero.Id && character.IsNpc == false && character.IsDevCharacter == false)
                {
                    heroes.Add(new Hero("", character) { Level = 0 });
                }
            }

            return heroes;
        }
    }
}
