// The first commit's files name SpellCategoryDefinition without a using of its namespace, from every namespace
// (the global one included); this alias points them at the one class of that name.
global using SpellCategoryDefinition = Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellCategoryDefinition;
