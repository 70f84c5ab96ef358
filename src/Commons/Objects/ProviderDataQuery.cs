/*
 * Wraps one WMI query result set behind a cursor with typed readers. Callers loop on MoveNext and,
 * while it returns true, read named properties of the current object as string, long or bool. The
 * default scope is root\cimv2.
 */
using System;
using System.Management;

namespace IXVEVO.TouchpointAnalyticsClient.Commons.Objects
{
    /// <summary>
    /// Runs the WMI query when built, so a class or namespace that WMI refuses throws here.
    /// </summary>
    public class ProviderDataQuery
    {
        private readonly ManagementObjectCollection.ManagementObjectEnumerator results;

        public ProviderDataQuery(string query, string scope = @"root\cimv2")
        {
            results = new ManagementObjectSearcher(scope, query).Get().GetEnumerator();
        }

        public bool MoveNext()
        {
            return results.MoveNext();
        }

        /// <summary>
        /// A null property value gives null rather than throwing.
        /// </summary>
        public string ReadString(string property)
        {
            return results.Current[property]?.ToString();
        }

        /// <summary>
        /// Convert.ToInt64 turns a null value into 0 and throws OverflowException for an unsigned
        /// value above long.MaxValue.
        /// </summary>
        public long ReadLong(string property)
        {
            return Convert.ToInt64(results.Current[property]);
        }

        public bool ReadBool(string property)
        {
            // A null value reads as false.
            return Convert.ToBoolean(results.Current[property]);
        }
    }
}
