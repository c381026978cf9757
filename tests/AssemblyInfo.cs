using Xunit;

// The engine stand-in is one static world: tests take turns in it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
