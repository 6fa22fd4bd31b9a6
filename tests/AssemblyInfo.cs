using Xunit;

// The game runs on one engine stand-in with static state: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
