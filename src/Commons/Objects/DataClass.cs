/*
 * Base for collected records: each subclass supplies a version string and a settable timestamp.
 */
using System;

namespace IXVEVO.TouchpointAnalyticsClient.Commons.Objects
{
    public abstract class DataClass
    {
        public abstract string ClassVersion { get; }
        public abstract DateTime DateTime { get; set; }
    }
}
