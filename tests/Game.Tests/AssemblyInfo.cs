// The game and the engine stand-in hold global state (singletons, the frame loop): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
