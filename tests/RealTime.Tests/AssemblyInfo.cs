using Xunit;

// The app has one Application.Current, one main thread and one open database: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
