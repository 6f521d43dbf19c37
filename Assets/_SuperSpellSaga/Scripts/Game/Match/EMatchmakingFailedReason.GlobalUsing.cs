// The first commit's files name EMatchmakingFailedReason without a using of its namespace, from every namespace
// (the global one included); this alias points them at the one class of that name.
global using EMatchmakingFailedReason = Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes.EMatchmakingFailedReason;
