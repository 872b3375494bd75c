// The game keeps static state, so tests never run in parallel.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
