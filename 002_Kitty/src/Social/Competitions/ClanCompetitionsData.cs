/*
 * Parses a clan's generic "data" dictionary into typed competition state once, at construction, so
 * later changes to the clan are not reflected. Missing keys fall back to defaults: null strings,
 * an empty competition map and a score of 0.
 */
using System.Collections.Generic;
using gs.data;

namespace Kitty.Social.Competitions
{
    /// <summary>
    /// A clan's competition block in its "data" node: {league, previousCompetition,
    /// competitions: {compId: {score, finalization: {displayRank} or null}}}.
    /// </summary>
    public class ClanCompetitionsData
    {
        public ClanCompetitionsData(gs.clan.Clan clan)
        {
            League = Data.Opt<string>(clan.data, "league");
            PreviousCompetition = Data.Opt<string>(clan.data, "previousCompetition");
            Competitions = new Dictionary<string, CompetitionInstanceClanData>();
            // A clan without a "competitions" node yields an empty dictionary, never null.
            foreach (KeyValuePair<string, object> competition in Data.Opt(clan.data, "competitions", new Dictionary<string, object>()))
            {
                Competitions[competition.Key] = new CompetitionInstanceClanData(competition.Value);
            }
        }

        public string League { get; private set; }
        public string PreviousCompetition { get; private set; }
        public IDictionary<string, CompetitionInstanceClanData> Competitions { get; private set; }
    }

    public class CompetitionInstanceClanData
    {
        public CompetitionInstanceClanData(object data)
        {
            // A competition without a score reads as 0.
            CurrentScore = Data.Opt(data, "score", 0);
            // FinalizationResult stays null when the node has no finalization, so callers must
            // check it before reading DisplayRank.
            if (Data.Opt<object>(data, "finalization") != null)
            {
                // The rank is read through the dotted path into the finalization node, as a
                // string.
                FinalizationResult = new FinalizationResult { DisplayRank = Data.Opt<string>(data, "finalization.displayRank") };
            }
        }

        public int CurrentScore { get; private set; }
        public FinalizationResult FinalizationResult { get; private set; }
    }

    public class FinalizationResult
    {
        public string DisplayRank;
    }
}
