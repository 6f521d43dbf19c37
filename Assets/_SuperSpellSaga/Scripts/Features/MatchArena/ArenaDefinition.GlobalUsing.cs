// The first commit's files name ArenaDefinition without a using of its namespace, from every namespace
// (the global one included); this alias points them at the one class of that name.
global using ArenaDefinition = Assets._SuperSpellSaga.Scripts.Features.MatchArena.ArenaDefinition;
