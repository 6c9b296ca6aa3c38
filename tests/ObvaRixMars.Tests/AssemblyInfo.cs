using Xunit;

// The Unity stand-in's player loop, clock and scenes are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
