/*
 * Reads every Win32_LogicalDisk instance through WMI, turns each row into a DiskLogicalDataClass
 * and hands the list to CollectDetectableDataClasses. Encryption status comes from a second WMI
 * query on the BitLocker namespace, run once before the disk loop and looked up per drive by
 * device ID. Failures are handled at three levels: a failed disk query stops the run with nothing
 * collected, a failed row is skipped, and a failure mid-iteration keeps the rows built so far.
 */
using IXVEVO.TouchpointAnalyticsClient.Commons;
using IXVEVO.TouchpointAnalyticsClient.Commons.Interfaces;
using IXVEVO.TouchpointAnalyticsClient.Commons.LogWrapper;
using IXVEVO.TouchpointAnalyticsClient.Commons.Objects;
using IXVEVO.TouchpointAnalyticsClient.Commons.Utils;
using IXVEVO.TouchpointAnalyticsClient.DataClasses.DiskLogical;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace IXVEVO.TouchpointAnalyticsClient.Providers.DiskLogical
{
    public class DiskLogicalProvider : Provider
    {
        private static readonly ILog LOG = LogManager.GetLogger(typeof(DiskLogicalProvider));

        public override string Name => "DiskLogical";
        public override Type DataClassType => typeof(DiskLogicalDataClass);
        public override WindowsEventCodes DefaultErrorCode => WindowsEventCodes.PROVIDER_DISK_LOGICAL_ERROR;

        /// <summary>
        /// Virtual, like the other query helpers, so a subclass can supply different rows.
        /// </summary>
        protected virtual ProviderDataQuery GetWmiQuery()
        {
            return new ProviderDataQuery("SELECT * FROM Win32_LogicalDisk");
        }

        protected virtual HashSet<string> GetEncryptedVolumes()
        {
            var set = new HashSet<string>();
            // Only volumes with ProtectionStatus 1 are returned, so the set holds just the drive
            // letters of protected volumes; the namespace is the BitLocker one rather than the
            // default cimv2.
            var volumeQueryResult = new ProviderDataQuery("SELECT DriveLetter, ProtectionStatus FROM Win32_EncryptableVolume WHERE ProtectionStatus = 1",
                @"root\cimv2\Security\MicrosoftVolumeEncryption");
            while (volumeQueryResult.MoveNext())
            {
                set.Add(volumeQueryResult.ReadString("DriveLetter"));
            }
            return set;
        }

        protected virtual bool VolumeIsEncrypted(string name, HashSet<string> volumes)
        {
            // Lookup uses the default case-sensitive comparer, so a DeviceID such as C: matches
            // only the identical DriveLetter string; a null name or set yields false, so
            // Encryption is never left null by this provider.
            return name != null && volumes != null && volumes.Contains(name);
        }

        public override void CollectNewDataClasses(ProviderStateFile providerStateFile, IDataClassCollector dataClassCollector)
        {
            var dataClasses = new List<DiskLogicalDataClass>();

            string errorMsg;
            ProviderDataQuery wmiQuery;
            try
            {
                wmiQuery = GetWmiQuery();
            }
            catch (Exception e)
            {
                errorMsg = $"Error while fetching values from WMI: {e.Message}";
                LOG.Warn(errorMsg, e);
                EventLogUtils.WriteEntryInEvents(errorMsg, EventLogEntryType.Warning, WindowsEventCodes.PROVIDER_DISK_LOGICAL_ERROR_CIM_NOT_FOUND_CLASS);
                // Returning here skips CollectDetectableDataClasses entirely, so nothing is
                // collected for this run.
                return;
            }

            try
            {
                // If the encrypted volumes can't be read, the set stays empty and every drive is
                // reported as unencrypted.
                var encryptedVolumes = new HashSet<string>();
                try
                {
                    encryptedVolumes = GetEncryptedVolumes();
                }
                catch (Exception e)
                {
                    LOG.Warn($"Could not read encrypted volumes: {e.Message}", e);
                }
                while (wmiQuery.MoveNext())
                {
                    try
                    {
                        // Sizes are divided by 1024 twice, truncating to whole MiB: 1,073,741,823
                        // bytes becomes 1023. A throw from any Read call drops only this row,
                        // which the catch below logs before the loop moves on.
                        dataClasses.Add(new DiskLogicalDataClass
                        {
                            DateTime = DateTime.Now,
                            Detected = "detected",
                            LogicalID = wmiQuery.ReadString("DeviceID"),
                            VolumeName = wmiQuery.ReadString("VolumeName"),
                            DiskSN = wmiQuery.ReadString("VolumeSerialNumber"),
                            FileSystem = wmiQuery.ReadString("FileSystem"),
                            Size = wmiQuery.ReadLong("Size")/1024/1024,
                            FreeSpace = wmiQuery.ReadLong("FreeSpace")/1024/1024,
                            Compressed = wmiQuery.ReadBool("Compressed"),
                            Encryption = VolumeIsEncrypted(wmiQuery.ReadString("DeviceID"), encryptedVolumes)
                        });
                    }
                    catch (Exception e)
                    {
                        errorMsg = $"Could not parse DiskLogical{e.Message}";
                        LOG.Warn(errorMsg);
                        LogWindowsEventWarning(errorMsg + e.Message, WindowsEventCodes.PROVIDER_DISK_LOGICAL_ERROR_PARSE);
                    }
                }
            }
            catch (Exception e)
            {
                // Reaching here ends the loop early, but the records already in dataClasses are
                // still passed on below.
                errorMsg = $"Error iterating on DiskLogical. Fetched {dataClasses.Count} records. Exception is {e.ToString()}";
                LOG.Warn(errorMsg);
                LogWindowsEventWarning(errorMsg + e.Message, WindowsEventCodes.PROVIDER_DISK_LOGICAL_ERROR_INTERPRETING_RESULTS);
            }

            // Runs after both full success and a mid-loop failure, possibly with an empty list.
            CollectDetectableDataClasses(dataClasses, dataClassCollector);
        }
    }
}
