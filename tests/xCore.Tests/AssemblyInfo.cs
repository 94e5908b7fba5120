using Xunit;

// The library keeps its state in statics (uSistema, uConexion), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
