// The first commit's files name MatchLogger without a using of its namespace, from every namespace
// (the global one included); this alias points them at the one class of that name.
global using MatchLogger = Assets._SuperSpellSaga.Scripts.Features.MatchLogging.MatchLogger;
