/*
 * Chooses a detail type for an account name by counting how many comma-separated phrases of each
 * entry occur in the lowercased name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ExportService.Mapper
{
    public partial class QBOMapper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetDetailType(
          string accountName,
          string defaultDetailType,
          Dictionary<string, Tuple<string, int>> detailTypeDict)
        {
            accountName = accountName.ToLower();
            Dictionary<string, Tuple<int, int>> detailTypePri = new Dictionary<string, Tuple<int, int>>();
            foreach (KeyValuePair<string, Tuple<string, int>> keyValuePair in detailTypeDict)
            {
                string[] phrases = keyValuePair.Value.Item1?.ToLower()?.Split(',');
                // For example, "petty cash" against "cash,bank" counts 1.
                int matchTime = phrases == null ? 0 : phrases.Count(k => accountName.Contains(k));
                detailTypePri.Add(keyValuePair.Key, new Tuple<int, int>(matchTime, keyValuePair.Value.Item2));
            }
            // Only the group with the highest priority is ranked; within it the most matches wins,
            // ties keep the earlier entry, and an empty dictionary makes First throw.
            KeyValuePair<string, Tuple<int, int>> bestMatch = detailTypePri.GroupBy(l => l.Value.Item2).OrderByDescending(g => g.Key).First().Aggregate((d, s) => d.Value.Item1 < s.Value.Item1 ? s : d);
            // Zero matches in that group fall back to the default.
            return bestMatch.Value.Item1 == 0 ? defaultDetailType : bestMatch.Key;
        }
    }
}
