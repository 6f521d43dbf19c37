using Xunit;

// The engine stand-in, the global context and the SDK stand-ins are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
