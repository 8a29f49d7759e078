using Xunit;

// The tests share static state (the TSM module list, the message window on standard error), so
// they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
