// Result-sequence step types that files in the global namespace (DelayStep, BreakpointStep, ...)
// name without a using of their namespace. Each alias points at the one type of that name.
global using ISequenceStep = Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.ISequenceStep;
global using EStepStates = Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.EStepStates;
