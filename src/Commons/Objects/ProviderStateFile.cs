/*
 * An empty type; Main and the tests pass a new instance to CollectNewDataClasses.
 */
namespace IXVEVO.TouchpointAnalyticsClient.Commons.Objects
{
    public class ProviderStateFile
    {
    }
}
