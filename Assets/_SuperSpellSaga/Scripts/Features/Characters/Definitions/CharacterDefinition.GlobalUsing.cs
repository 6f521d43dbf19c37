// The first commit's files name CharacterDefinition without a using of its namespace, from every namespace
// (the global one included); this alias points them at the one class of that name.
global using CharacterDefinition = Assets._SuperSpellSaga.Scripts.Features.Characters.Definitions.CharacterDefinition;
