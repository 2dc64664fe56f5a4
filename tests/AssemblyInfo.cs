// Tests share one engine stand-in (static state) when they drive it in-process, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
