using System.Collections.Generic;
using UnityEngine;
using Core;

namespace Leaderboard
{
    /// <summary>
    /// The local leaderboards: the best runs of each game mode (by its GameModeId), best first, kept in the save
    /// folder; and the pictures of the leaderboard's players.
    /// </summary>
    class LeaderboardStorage
    {
        /// <summary>
        /// How many runs each mode's leaderboard keeps.
        /// </summary>
        internal const int MaxRuns = 10;

        /// <summary>
        /// Name of the save file in Application.persistentDataPath.
        /// </summary>
        const string SaveFileName = "leaderboard.xml";

        /// <summary>
        /// The runs of each mode, best first; read from the save file on first use.
        /// </summary>
        Dictionary<int, List<FitFlapScoreData>> _runs;

        /// <summary>
        /// The pictures of the leaderboard's players (friends' pictures from Facebook), fetched on first use.
        /// </summary>
        List<Texture2D> _playersImages;

        string SavePath
        {
            get { return System.IO.Path.Combine(Application.persistentDataPath, SaveFileName); }
        }

        /// <summary>
        /// Records a run of the profile in the mode's leaderboard and saves it.
        /// </summary>
        /// <param name="key">The player's key on a social leaderboard; empty for the local player (the only one here).</param>
        /// <returns>True if the run is the profile's best in this mode.</returns>
        internal bool SaveScore(int modeId, string key, int profileIdx, FitFlapScoreData score)
        {
            List<FitFlapScoreData> runs = GetScores(modeId);

            bool isNewBest = true;
            foreach (FitFlapScoreData run in runs)
            {
                if (run.profileIndex == profileIdx && run.mDistance >= score.mDistance)
                {
                    isNewBest = false;
                    break;
                }
            }

            FitFlapScoreData record = new FitFlapScoreData();
            record.Coins = score.Coins;
            record.mDistance = score.mDistance;
            record.LifeIndex = score.LifeIndex;
            record.profileIndex = profileIdx;

            int index = 0;
            while (index < runs.Count && runs[index].mDistance >= record.mDistance)
            {
                index++;
            }
            runs.Insert(index, record);
            if (runs.Count > MaxRuns)
            {
                runs.RemoveAt(runs.Count - 1);
            }

            Save();
            return isNewBest;
        }

        /// <summary>
        /// The runs of the mode, best first.
        /// </summary>
        internal List<FitFlapScoreData> GetScores(int modeId)
        {
            if (_runs == null)
            {
                Load();
            }
            List<FitFlapScoreData> runs;
            if (!_runs.TryGetValue(modeId, out runs))
            {
                runs = new List<FitFlapScoreData>();
                _runs[modeId] = runs;
            }
            return runs;
        }

        /// <summary>
        /// The rows showing the runs of the mode, best first: rank, character name, distance (whole metres), coins.
        /// </summary>
        internal List<LeaderboardRowData> GetRows(int modeId)
        {
            List<string> characters = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetPlayersIdentifiers();
            List<LeaderboardRowData> rows = new List<LeaderboardRowData>();
            foreach (FitFlapScoreData run in GetScores(modeId))
            {
                LeaderboardRowData row = new LeaderboardRowData();
                row.rank = rows.Count + 1;
                row.name = (run.LifeIndex >= 0 && run.LifeIndex < characters.Count)
                    ? Localization.Get(ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCharacter(run.LifeIndex).nameLocalizationKey)
                    : string.Empty;
                row.distance = Mathf.Floor(run.mDistance);
                row.coins = run.Coins;
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>
        /// Writes every mode's runs to the save file.
        /// </summary>
        internal void Save()
        {
            if (_runs == null)
            {
                Load();
            }
            TinyXmlWriter writer = new TinyXmlWriter(SavePath, true);
            writer.OpenTag("leaderboard");
            writer.WriteValue("modes", _runs.Count);
            foreach (KeyValuePair<int, List<FitFlapScoreData>> mode in _runs)
            {
                writer.WriteValue("mode", mode.Key);
                writer.WriteValue("runs", mode.Value.Count);
                foreach (FitFlapScoreData run in mode.Value)
                {
                    run.Save(writer);
                }
            }
            writer.CloseTag("leaderboard");
            writer.Flush(false);
            System.IO.File.WriteAllText(SavePath, writer.Buffer);
        }

        void Load()
        {
            _runs = new Dictionary<int, List<FitFlapScoreData>>();
            if (!System.IO.File.Exists(SavePath))
            {
                return;
            }
            TinyXmlReader reader = new TinyXmlReader(System.IO.File.ReadAllText(SavePath), true);
            int modes;
            if (!reader.ReadElement("leaderboard") || !reader.ReadInt("modes", out modes))
            {
                return;
            }
            for (int i = 0; i < modes; i++)
            {
                int modeId;
                int count;
                reader.ReadInt("mode", out modeId);
                reader.ReadInt("runs", out count);
                List<FitFlapScoreData> runs = new List<FitFlapScoreData>();
                for (int j = 0; j < count; j++)
                {
                    FitFlapScoreData run = new FitFlapScoreData();
                    run.Load(reader);
                    runs.Add(run);
                }
                _runs[modeId] = runs;
            }
        }

        /// <summary>
        /// The pictures of the leaderboard's players: the friends' pictures of the signed-in Facebook player.
        /// </summary>
        internal IEnumerable<Texture2D> GetPlayersImages()
        {
            if (_playersImages == null)
            {
                _playersImages = new List<Texture2D>(ServiceLocator<GameContext>.Instance.FacebookController.GetPictures());
            }
            return _playersImages;
        }

        /// <summary>
        /// Forgets the players' pictures; they are fetched again on next use.
        /// </summary>
        internal void ClearPictures()
        {
            _playersImages = null;
        }
    }
}
