/*
 * Types implementing this expose a read-only string identifier named ID.
 */
namespace IXVEVO.TouchpointAnalyticsClient.Commons.Interfaces
{
    public interface IDetectable
    {
        string ID { get; }
    }
}
