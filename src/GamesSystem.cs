using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// Keeps each game's latest share of right answers (PQ), saved.
/// </summary>
public static class GamesSystem
{
    static readonly SavedValue<string> _results = new("games_pq", string.Empty);
    static readonly SavedValue<float> _previousTotal = new("games_previous_pq", -1.0f);

    public static void SetResult(string game, float pq)
    {
        var results = LoadResults();
        _previousTotal.value = Average(results);
        results[game] = pq;
        _results.value = string.Join(";", results.Select(r => r.Key + "=" + r.Value.ToString(CultureInfo.InvariantCulture)));
    }

    /// <summary>
    /// The mean of the games' latest results, or -1 before any result.
    /// </summary>
    public static float GetTotalAveragePQ()
    {
        return Average(LoadResults());
    }

    /// <summary>
    /// The mean before the latest result, or -1 where there was none.
    /// </summary>
    public static float GetPreviousTotalAveragePQ()
    {
        return _previousTotal.value;
    }

    static Dictionary<string, float> LoadResults()
    {
        return _results.value.Split(';', System.StringSplitOptions.RemoveEmptyEntries)
            .Select(r => r.Split('='))
            .ToDictionary(r => r[0], r => float.Parse(r[1], CultureInfo.InvariantCulture));
    }

    static float Average(Dictionary<string, float> results)
    {
        return results.Count == 0 ? -1.0f : results.Values.Average();
    }
}
