using Xunit;

// The game and the engine stand-in keep global state (GameSystem.instance, the player loop): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
