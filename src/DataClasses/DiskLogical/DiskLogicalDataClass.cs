/*
 * Holds one logical-disk record with its fields serialized under short numeric JSON keys, and
 * gives it value equality so two records with the same disk facts compare and hash alike. Equals
 * and GetHashCode cover the same nine serialized properties and leave out DateTime and
 * ClassVersion, so a record read again later still matches the earlier one.
 */
using IXVEVO.TouchpointAnalyticsClient.Commons.Interfaces;
using IXVEVO.TouchpointAnalyticsClient.Commons.Objects;
using IXVEVO.TouchpointAnalyticsClient.Commons.Objects.Attributes;
using Newtonsoft.Json;
using System;

namespace IXVEVO.TouchpointAnalyticsClient.DataClasses.DiskLogical
{
    [DataClassKey("7.10")]
    public class DiskLogicalDataClass : DataClass, IDetectable
    {
        public override string ClassVersion => "1.2";
        public override DateTime DateTime { get; set; }
        /// <summary>
        /// ID mirrors LogicalID, so a record's identity is its device identifier rather than its
        /// volume name or serial.
        /// </summary>
        public string ID => LogicalID;
        
        [JsonProperty("2")]
        public string Detected { get; set; }
        [JsonProperty("3")]
        public string LogicalID { get; set; }
        [JsonProperty("4")]
        public string VolumeName { get; set; }
        [JsonProperty("5")]
        public string DiskSN { get; set; }
        [JsonProperty("6")]
        public string FileSystem { get; set; }
        [JsonProperty("7")]
        public long Size { get; set; }
        [JsonProperty("8")]
        public long FreeSpace { get; set; }
        [JsonProperty("9")]
        public bool Compressed { get; set; }
        [JsonProperty("10")]
        public bool? Encryption { get; set; }

        public override string ToString()
        {
            return $"{ClassVersion}; {Detected}; {LogicalID}; {VolumeName}; {DiskSN}; {FileSystem}; {Size}; {FreeSpace}; {Compressed}; {Encryption}";
        }

        /// <summary>
        /// Strings compare ordinally with two nulls counted as equal, and the nullable Encryption
        /// also compares equal when both sides are null.
        /// </summary>
        protected bool Equals(DiskLogicalDataClass other)
        {
            return string.Equals(Detected, other.Detected) &&
                   string.Equals(LogicalID, other.LogicalID) && string.Equals(VolumeName, other.VolumeName) &&
                   string.Equals(DiskSN, other.DiskSN) && string.Equals(FileSystem, other.FileSystem) &&
                   Size == other.Size && FreeSpace == other.FreeSpace && Compressed == other.Compressed &&
                   Encryption == other.Encryption;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Comparing runtime types means an instance of a subclass never equals a base
            // instance, even when every field matches.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((DiskLogicalDataClass)obj);
        }

        public override int GetHashCode()
        {
            // Unchecked lets the multiply-by-397 steps wrap on overflow instead of throwing; each
            // step scales the running hash and XORs in the next field, and a null string adds 0.
            unchecked
            {
                var hashCode = Detected.GetHashCode();
                hashCode = (hashCode * 397) ^ (LogicalID != null ? LogicalID.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (VolumeName != null ? VolumeName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (DiskSN != null ? DiskSN.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (FileSystem != null ? FileSystem.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Size.GetHashCode();
                hashCode = (hashCode * 397) ^ FreeSpace.GetHashCode();
                hashCode = (hashCode * 397) ^ Compressed.GetHashCode();
                // For a null Encryption the nullable's hash is 0, in line with Equals treating two
                // nulls as equal.
                hashCode = (hashCode * 397) ^ Encryption.GetHashCode();
                return hashCode;
            }
        }
    }
}
