/*
 * Base for providers that pass data classes to a collector and can log warnings to the Windows
 * event log. Subclasses implement CollectNewDataClasses and may call CollectDetectableDataClasses,
 * which keeps state between calls on the same instance.
 */
using IXVEVO.TouchpointAnalyticsClient.Commons.Interfaces;
using IXVEVO.TouchpointAnalyticsClient.Commons.Objects;
using IXVEVO.TouchpointAnalyticsClient.Commons.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace IXVEVO.TouchpointAnalyticsClient.Commons
{
    public abstract class Provider
    {
        /// <summary>
        /// Holds the last call's set; it starts empty, so the first call hands on every item.
        /// </summary>
        private HashSet<DataClass> previousDataClasses = new HashSet<DataClass>();

        public abstract string Name { get; }
        public abstract Type DataClassType { get; }
        public abstract WindowsEventCodes DefaultErrorCode { get; }

        public abstract void CollectNewDataClasses(ProviderStateFile providerStateFile, IDataClassCollector dataClassCollector);

        protected void LogWindowsEventWarning(string message, WindowsEventCodes code)
        {
            EventLogUtils.WriteEntryInEvents(message, EventLogEntryType.Warning, code);
        }

        /// <summary>
        /// Hands on each data class that equals none of the previous run's, then keeps this run's
        /// for the next, so an unchanged data class is reported once.
        /// </summary>
        protected void CollectDetectableDataClasses(IEnumerable<DataClass> dataClasses, IDataClassCollector dataClassCollector)
        {
            // Building a set first drops equal duplicates within one call, so each is collected at
            // most once.
            var current = new HashSet<DataClass>(dataClasses);
            foreach (var dataClass in current)
            {
                if (!previousDataClasses.Contains(dataClass))
                {
                    dataClassCollector.Collect(dataClass);
                }
            }
            // Replacing rather than merging means an item absent from one call is collected again
            // when it reappears.
            previousDataClasses = current;
        }
    }
}
