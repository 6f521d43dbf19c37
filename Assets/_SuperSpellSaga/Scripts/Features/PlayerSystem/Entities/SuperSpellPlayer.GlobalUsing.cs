// The first commit's files name SuperSpellPlayer without a using of its namespace, from every namespace
// (the global one included); this alias points them at the one class of that name.
global using SuperSpellPlayer = Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities.SuperSpellPlayer;
