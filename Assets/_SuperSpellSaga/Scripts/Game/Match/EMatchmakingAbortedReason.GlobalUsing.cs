// The first commit's files name EMatchmakingAbortedReason without a using of its namespace, from every namespace
// (the global one included); this alias points them at the one class of that name.
global using EMatchmakingAbortedReason = Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes.EMatchmakingAbortedReason;
