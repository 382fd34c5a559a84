using Xunit;

// The game keeps its services and the engine's objects in static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
