// Scenes share the game's static state and the Play runs share the machine: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
