using Xunit;

// The stand-in engine is one static world: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
