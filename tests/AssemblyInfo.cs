// The controls share one display and one mouse pointer (and the list a static scale factor), so
// the test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
