using System;

namespace IxvaVan.Common
{
    /// <summary>
    /// A four-part version, compared part by part from the left. Parts that are missing or do not
    /// parse count as 0, so a blank or bad string gives 0.0.0.0.
    /// </summary>
    public class VersionInfo : IComparable<VersionInfo>
    {
        private readonly int[] parts = new int[4];

        public VersionInfo(string version)
        {
            string[] texts = (version ?? string.Empty).Split('.');
            for (int i = 0; i < parts.Length && i < texts.Length; i++)
            {
                int.TryParse(texts[i].Trim(), out parts[i]);
            }
        }

        public VersionInfo(int major, int minor, int build, int revision)
        {
            parts = new[] { major, minor, build, revision };
        }

        public int CompareTo(VersionInfo other)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                int result = parts[i].CompareTo(other.parts[i]);
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }

        public static bool operator >(VersionInfo left, VersionInfo right)
        {
            return left.CompareTo(right) > 0;
        }

        public static bool operator <(VersionInfo left, VersionInfo right)
        {
            return left.CompareTo(right) < 0;
        }
    }
}
