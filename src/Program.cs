/*
 * Main applies log4net's basic configuration to the assembly's repository, then runs a single
 * collection pass with a Program instance as the sink. Every record the provider hands on reaches
 * Collect and becomes one console line.
 */
using IXVEVO.TouchpointAnalyticsClient.Commons.Interfaces;
using IXVEVO.TouchpointAnalyticsClient.Commons.Objects;
using IXVEVO.TouchpointAnalyticsClient.Commons.Objects.Attributes;
using IXVEVO.TouchpointAnalyticsClient.Providers.DiskLogical;
using log4net.Config;
using Newtonsoft.Json;
using System;

namespace IXVEVO.TouchpointAnalyticsClient
{
    /// <summary>
    /// Collects the logical drives once and prints each record as its key, its version and its JSON.
    /// </summary>
    public class Program : IDataClassCollector
    {
        public static void Main()
        {
            BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(Program).Assembly));
            new DiskLogicalProvider().CollectNewDataClasses(new ProviderStateFile(), new Program());
        }

        public void Collect(DataClass dataClass)
        {
            // The key comes from the runtime type's DataClassKeyAttribute; every collected type
            // must carry it, because a type without it leaves key null and the next line throws.
            var key = (DataClassKeyAttribute)Attribute.GetCustomAttribute(dataClass.GetType(), typeof(DataClassKeyAttribute));
            Console.WriteLine($"{key.Key} {dataClass.ClassVersion} {JsonConvert.SerializeObject(dataClass)}");
        }
    }
}
