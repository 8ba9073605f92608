// Stands in for the game server's logic: players, divisions, best drives and their transforms, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using TelteZo.CoreObjects;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Drives;
using TelteZo.CoreObjects.Players;
using TelteZo.Server.Interfaces;

namespace TelteZo.Stubs.GameServer
{
    public class InMemoryGameService : IGameService
    {
        private readonly Dictionary<int, Player> _players = new Dictionary<int, Player>();
        private readonly Dictionary<(int PlayerId, int DivisionId), Drive> _bestDrives = new Dictionary<(int PlayerId, int DivisionId), Drive>();
        private int _lastPlayerId;
        private int _lastDriveId;

        /// <summary>
        /// Ordered from the lowest division (id 1) up; the share is a week after the start.
        /// </summary>
        public List<Division> Divisions { get; } = new[] { "Euclidea", "Pythagora", "Archimedia", "Keplera", "Newtonia" }.Select((name, i) => new Division
        {
            Id = i + 1,
            Name = name,
            NextShareTime = DateTime.UtcNow.AddDays(7),
            PractiseModePrice = i == 0 ? 0 : 5 << (i - 1),
            RewardConfiguration = new DivisionRewardConfiguration
            {
                RewardOfFirst = 50 << i, RewardOfSecond = 20 << i, RewardOfThird = 10 << i, RewardOfFourth = 5 << i
            }
        }).ToList();

        public int CreatePlayerAndReturnId(string name)
        {
            var player = new Player { Id = ++_lastPlayerId, Name = name, Division = Divisions[0], RemainingRacesInCurrentShare = Player.DefaultCountOfRacesInShare };
            _players[player.Id] = player;
            return player.Id;
        }

        public StartupData GetStartupData(int playerId)
        {
            var player = FindPlayer(playerId);
            return new StartupData(Divisions, InDivision(player, Rank(player.Division.Id)));
        }

        /// <summary>
        /// The top three of the division and the player with up to two neighbours on each side.
        /// </summary>
        public DivisionInfo GetDivisionInfo(int playerId, int divisionId)
        {
            var ranked = Rank(divisionId);
            var self = InDivision(FindPlayer(playerId), ranked);
            var position = ranked.Contains(self) ? ranked.IndexOf(self) : ranked.Count;
            var start = Math.Max(0, position - 2);
            return new DivisionInfo
            {
                Division = FindDivision(divisionId),
                TopPlayers = ranked.Take(3).ToList(),
                OverviewPlayers = ranked.Skip(start).Take(position + 3 - start).ToList(),
                Self = self
            };
        }

        /// <summary>
        /// The players whose best drives in the division are nearest to the player's own; without a
        /// drive of its own the player gets the slowest ones.
        /// </summary>
        public List<Player> GetOpponentsForPlayer(int playerId, int divisionId, int opponentCount)
        {
            var ranked = Rank(divisionId);
            var ownTime = InDivision(FindPlayer(playerId), ranked).BestDrive?.ElapsedTime;
            return ranked.Where(p => p.Id != playerId)
                .OrderBy(p => ownTime == null ? -p.Ranking : Math.Abs((p.BestDrive.ElapsedTime - ownTime.Value).Ticks))
                .Take(opponentCount).ToList();
        }

        /// <summary>
        /// Keeps the player's drive when it beats the stored best of the division, then ranks the
        /// division by elapsed time: advancing takes the top 5 %, dropping the bottom 5 %.
        /// </summary>
        public PostDriveData CalculateAndSavePostBuildDataOfDrive(Division division, Player player, List<int> idsOfAllParticipants)
        {
            var stored = SavePlayer(player);
            var key = (stored.Id, division.Id);
            _bestDrives.TryGetValue(key, out var bestDrive);
            var isNewBest = player.BestDrive != null && player.BestDrive.IsBetterThan(bestDrive);
            if (isNewBest)
            {
                player.BestDrive.Id = ++_lastDriveId;
                _bestDrives[key] = player.BestDrive;
            }

            var storedDivision = FindDivision(division.Id);
            var ranked = Rank(division.Id);
            var times = ranked.Select(p => p.BestDrive.ElapsedTime).ToList();
            storedDivision.TimeLimitsAreCalculated = times.Count >= 2;
            if (storedDivision.TimeLimitsAreCalculated)
            {
                storedDivision.AdvanceLimitTime = times[(int)Math.Floor((times.Count - 1) * 0.05)];
                storedDivision.DropLimitTime = times[(int)Math.Ceiling((times.Count - 1) * 0.95)];
            }

            if (isNewBest && player.BestDrive.IsBetterThan(storedDivision.AllTimeBestDrive))
            {
                storedDivision.AllTimeBestDrive = player.BestDrive;
                storedDivision.NameOfAllTimeBestPlayer = stored.Name;
            }

            return new PostDriveData
            {
                UpdatedPlayer = InDivision(stored, ranked),
                AllParticipantsWithRecalculatedRankings = idsOfAllParticipants
                    .Select(id => _players.TryGetValue(id, out var participant) ? InDivision(participant, ranked) : new Player { Id = id }).ToList(),
                DivisionWithRecalculatedTimeLimits = storedDivision
            };
        }

        public void InsertTransformSnapshotsToDrive(int driveId, List<TransformSnapshot> transforms)
        {
            _bestDrives.Values.Single(d => d.Id == driveId).Transforms = transforms;
        }

        public void DropToLowerDivision(Player player, Division divisionToDrop)
        {
            var stored = FindPlayer(player.Id);
            if (divisionToDrop.Id >= stored.Division.Id)
            {
                throw new InvalidOperationException($"Division {divisionToDrop.Id} is not below division {stored.Division.Id}.");
            }

            stored.Division = FindDivision(divisionToDrop.Id);
        }

        public void SavePrimitivePropertiesOfPlayer(Player player)
        {
            SavePlayer(player);
        }

        /// <summary>
        /// The share: in each division with calculated limits, its players at or under the advance
        /// limit move one division up and those at or over the drop limit one down; every player
        /// gets the races of a share again and the next share is a week on.
        /// </summary>
        public void Share()
        {
            var divisionIndexOf = _players.Values.ToDictionary(p => p, p => Divisions.IndexOf(p.Division));
            foreach (var division in Divisions.Where(d => d.TimeLimitsAreCalculated))
            {
                var index = Divisions.IndexOf(division);
                foreach (var player in Rank(division.Id).Where(p => divisionIndexOf[p] == index))
                {
                    var time = player.BestDrive.ElapsedTime;
                    player.Division = Divisions[time <= division.AdvanceLimitTime ? Math.Min(index + 1, Divisions.Count - 1)
                        : time >= division.DropLimitTime ? Math.Max(index - 1, 0) : index];
                }
            }

            foreach (var player in _players.Values)
            {
                player.RemainingRacesInCurrentShare = Player.DefaultCountOfRacesInShare;
            }
            Divisions.ForEach(d => d.NextShareTime = d.NextShareTime.AddDays(7));
        }

        public bool Ping()
        {
            return true;
        }

        /// <summary>
        /// A player the server has not seen (an offline one, say) is kept under the id it brings.
        /// </summary>
        private Player SavePlayer(Player player)
        {
            if (!_players.TryGetValue(player.Id, out var stored))
            {
                _players[player.Id] = stored = new Player { Id = player.Id, Division = FindDivision(player.Division?.Id ?? 1) };
            }

            stored.Name = player.Name;
            stored.RemainingRacesInCurrentShare = player.RemainingRacesInCurrentShare;
            return stored;
        }

        /// <summary>
        /// The division's players with a best drive there, fastest first, with their rankings set.
        /// </summary>
        private List<Player> Rank(int divisionId)
        {
            var ranked = _bestDrives.Where(d => d.Key.DivisionId == divisionId).OrderBy(d => d.Value.ElapsedTime)
                .Select(d => _players[d.Key.PlayerId]).ToList();
            for (var i = 0; i < ranked.Count; i++)
            {
                ranked[i].BestDrive = _bestDrives[(ranked[i].Id, divisionId)];
                ranked[i].Ranking = i + 1;
                ranked[i].RelativeRanking = ranked.Count == 1 ? 1d : (ranked.Count - 1 - i) / (double)(ranked.Count - 1);
            }

            return ranked;
        }

        /// <summary>
        /// A player missing from the ranking holds no drive or ranking there.
        /// </summary>
        private static Player InDivision(Player player, List<Player> ranked)
        {
            if (!ranked.Contains(player))
            {
                player.BestDrive = null;
                player.Ranking = 0;
                player.RelativeRanking = 0;
            }

            return player;
        }

        private Player FindPlayer(int playerId)
        {
            return _players.TryGetValue(playerId, out var player) ? player : throw new KeyNotFoundException($"No player has the id {playerId}.");
        }

        private Division FindDivision(int divisionId)
        {
            return Divisions.Single(d => d.Id == divisionId);
        }
    }
}
