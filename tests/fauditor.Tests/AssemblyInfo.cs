// AuditRule keeps static state (proj, DateFormat, TimeFormat, bNoDetails), so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
