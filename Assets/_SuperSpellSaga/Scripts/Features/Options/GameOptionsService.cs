/*
 * Keeps game options in memory and persists them as JSON in local storage under one key. The
 * constructor loads them at once, passes saved data through the migrations, and every setter saves
 * straight away. Reads go to the in-memory GameOptions without touching storage.
 * ILocalStorageReader and ILocalStorageWriter must be registered in GlobalContext before
 * construction and before any set.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Migration;
using Assets._SuperSpellSaga.Scripts.Features.Options.Data;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using GameUtilities.Persistence.api;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Options
{
    public class GameOptionsService : IService
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(GameOptionsService));
        private readonly string playerPrefsKey;
        private GameOptions options;

        /// <summary>
        /// Shared by all instances and applied in array order to every loaded, non-empty save.
        /// </summary>
        private static IOptionMigration[] migrations = new IOptionMigration[]
        {
            new QualityOptionMigration()
        };

        public GameOptionsService(string playerPrefsKey)
        {
            this.playerPrefsKey = playerPrefsKey;
            // Loading in the constructor means options is set before any getter can run.
            Load();
        }

        private void Load()
        {
            var jsonString = GlobalContext.GetService<ILocalStorageReader>().GetString(playerPrefsKey, string.Empty);

            // A missing or empty saved string starts a fresh GameOptions, which is not written
            // until the first set.
            if (string.IsNullOrEmpty(jsonString))
            {
                LOGGER.LogInfo("New options created.");
                options = new GameOptions();
            }
            else
            {
                LOGGER.LogInfo("Options loaded.");
                options = JsonUtility.FromJson<GameOptions>(jsonString);

                // Migration runs on the loaded data before any caller can read it.
                MigrateOptions(options);
            }
        }

        private void MigrateOptions(GameOptions options)
        {
            // dirty makes the service save once after all migrations, and only if at least one
            // reported a change.
            bool dirty = false;
            foreach (IOptionMigration migration in migrations)
            {
                bool migrated = migration.Migrate(options);
                if (migrated)
                {
                    dirty = true;
                    LOGGER.LogInfo("Applied '{0}'", migration.GetType().Name);
                }
            }

            if (dirty)
            {
                Save();
            }
        }

        public bool HasOption(string key)
        {
            return options.HasOption(key);
        }

        public string GetOption(string key, string defaultValue)
        {
            return options.GetOption(key, defaultValue);
        }

        public int GetOption(string key, int defaultValue)
        {
            return options.GetOption(key, defaultValue);
        }

        public float GetOption(string key, float defaultValue)
        {
            return options.GetOption(key, defaultValue);
        }

        public bool GetOption(string key, bool defaultValue)
        {
            return options.GetOption(key, defaultValue);
        }

        public void SetOption(string key, string value)
        {
            options.SetOption(key, value);
            // Each set writes storage immediately, so changing several options costs one full
            // write per call.
            Save();
        }

        public void SetOption(string key, bool value)
        {
            options.SetOption(key, value);
            Save();
        }

        public void SetOption(string key, int value)
        {
            options.SetOption(key, value);
            Save();
        }

        public void SetOption(string key, float value)
        {
            options.SetOption(key, value);
            Save();
        }

        private void Save()
        {
            if (options != null)
            {
                // The whole options object is serialized and overwrites the stored string, so each
                // save rewrites every option.
                var jsonString = JsonUtility.ToJson(options);
                GlobalContext.GetService<ILocalStorageWriter>().SetString(playerPrefsKey, jsonString);
            }
        }
    }
}
