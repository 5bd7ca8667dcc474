using Xunit;

// The engine and network stand-ins are process-wide, like Unity's player: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
