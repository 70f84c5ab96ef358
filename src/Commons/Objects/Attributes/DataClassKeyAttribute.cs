/*
 * Class-level attribute carrying a string key; Program reads it to label each printed record.
 */
using System;

namespace IXVEVO.TouchpointAnalyticsClient.Commons.Objects.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DataClassKeyAttribute : Attribute
    {
        public string Key { get; }

        public DataClassKeyAttribute(string key)
        {
            Key = key;
        }
    }
}
