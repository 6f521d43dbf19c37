// Match-side classes that most files name without a using of their namespace (the first commit's files
// call them by the bare name from every namespace, the global one included). Each alias points at the
// one class of that name that the files hold.
global using SuperSpellPlayer = Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities.SuperSpellPlayer;
global using CharacterDefinition = Assets._SuperSpellSaga.Scripts.Features.Characters.Definitions.CharacterDefinition;
global using SpellCategoryDefinition = Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellCategoryDefinition;
global using GridVisualizer = Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.GridVisualizer;
global using EMatchmakingAbortedReason = Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes.EMatchmakingAbortedReason;
global using EMatchmakingFailedReason = Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes.EMatchmakingFailedReason;
global using MatchLogger = Assets._SuperSpellSaga.Scripts.Features.MatchLogging.MatchLogger;
global using ArenaDefinition = Assets._SuperSpellSaga.Scripts.Features.MatchArena.ArenaDefinition;
