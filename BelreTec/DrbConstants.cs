/*
 * Gives the latest DRB version, a header tag and the offsets of the blocks each version has. Each
 * offset lookup first rejects versions outside the range where that block type exists, then
 * indexes its table by version minus one. Version 1 thus has frequency blocks at 0 and no DST
 * blocks, and version 2 has them at 12 and 60.
 */
using System;

namespace BelreTec
{
    public static class DrbConstants
    {
        public static readonly int LatestVersion = 2;
        public static readonly string LatestVersionStr = "002";

        public static readonly int HeaderTag = 777143638;
        public static readonly int Empty = 0;

        private const int MaxVersion = 2;
        private const int FirstVersionWithFrequencyBlocks = 1;
        private const int FirstVersionWithDstBlocks = 2;

        /// <summary>
        /// Indexed by version minus one, so a new version needs MaxVersion raised and an entry
        /// added to both tables.
        /// </summary>
        private static readonly int[] OffsetFrequencyBlocks =
        {
            0,
            12,
        };

        private static readonly int[] OffsetDstBlocks =
        {
            0,
            60,
        };

        /// <summary>
        /// Uses LatestVersion, which is 2, so this returns 12.
        /// </summary>
        public static int GetOffsetForFrequencyBlock()
        {
            return GetOffsetForFrequencyBlock(LatestVersion);
        }
        public static int GetOffsetForFrequencyBlock(int version)
        {
            if (version < FirstVersionWithFrequencyBlocks || version > MaxVersion)
            {
                throw new Exception("DrbConstants : GetOffsetForFrequencyBlock : Bad DRB version");
            }
            return OffsetFrequencyBlocks[version - 1];
        }

        /// <summary>
        /// Version 1 throws because DST blocks start at version 2; version 2 returns 60.
        /// </summary>
        public static long GetOffsetForDstBlock(int version)
        {
            if (version < FirstVersionWithDstBlocks || version > MaxVersion)
            {
                throw new Exception("DrbConstants : GetOffsetForDstBlock : Bad DRB version");
            }
            return OffsetDstBlocks[version - 1];
        }
    }
}
