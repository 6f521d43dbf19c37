// The first commit's files name GridVisualizer without a using of its namespace, from every namespace
// (the global one included); this alias points them at the one class of that name.
global using GridVisualizer = Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.GridVisualizer;
