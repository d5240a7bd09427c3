using Xunit;

// The suite's settings (Global, HttpHelper.Domain, the local service's URLs) are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
