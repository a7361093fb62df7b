using Xunit;

// Measurements share static state of src and of the stand-ins (instrument services, the capture store, platform
// tables), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
