/*
 * Reads and writes the PendingUpgrade table. Each method creates the table first, so callers need
 * no separate setup call. Rows are matched to upgrades by type index and level, and the matching
 * loads the whole table into memory. Because adding checks for an existing row first, this class
 * writes at most one row per type and level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelteZo.Domain.Upgrades;
using TelteZo.Infrastructure.DataAccess.Common;
using SQLite;

namespace TelteZo.Infrastructure.DataAccess.Shop.PendingUpgrades
{
    public class PendingUpgradesDataService : UserDataDbDataServiceBase, IPendingUpgradesDataService
    {
        public PendingUpgradesDataService(IDatabasePathProvider databasePathProvider)
            : base(databasePathProvider)
        {
        }

        /// <summary>
        /// Returns the given upgrades that have a pending row, in the order of the stored rows,
        /// with the stored start times set on them.
        /// </summary>
        public IList<Upgrade> FilterPendingUpgradesAndSetStartTimes(IList<Upgrade> upgrades)
        {
            CreateTableIfNotExists();

            List<Upgrade> resultingList = new List<Upgrade>();
            List<PendingUpgrade> pendingUpgrades = CurrentConnection.Table<PendingUpgrade>().ToList();

            foreach (PendingUpgrade pendingUpgrade in pendingUpgrades)
            {
                // If the input list holds several upgrades with the same type and level, only the
                // first of them receives the stored time.
                Upgrade upgrade = upgrades.FirstOrDefault(u => pendingUpgrade.MatchesToUpgrade(u));

                if (upgrade != null)
                {
                    // This changes the Upgrade object the caller passed in, not a copy.
                    upgrade.StartTime = pendingUpgrade.StartTime;
                    resultingList.Add(upgrade);
                }
            }

            return resultingList;
        }

        public DateTime? GetStartTimeOfPendingUpgrade(Upgrade upgrade)
        {
            CreateTableIfNotExists();

            PendingUpgrade pendingUpgrade = GetPendingUpgrade(upgrade);
            // The result is null when the upgrade has no pending row.
            return pendingUpgrade != null ? pendingUpgrade.StartTime : default(DateTime?);
        }

        public void AddPendingUpgradeIfNotExists(Upgrade upgrade)
        {
            CreateTableIfNotExists();

            PendingUpgrade pendingUpgrade = GetPendingUpgrade(upgrade);

            if (pendingUpgrade == null)
            {
                CurrentConnection.Insert(new PendingUpgrade(upgrade));
            }
        }

        public void RemovePendingUpgrade(Upgrade upgrade)
        {
            CreateTableIfNotExists();

            PendingUpgrade pendingUpgrade = GetPendingUpgrade(upgrade);

            if (pendingUpgrade != null)
            {
                // The row is deleted by its primary key. Only the first matching row is removed.
                CurrentConnection.Delete<PendingUpgrade>(pendingUpgrade.Id);
            }
        }

        private PendingUpgrade GetPendingUpgrade(Upgrade upgrade)
        {
            // MatchesToUpgrade is an ordinary C# method, so the filtering runs in memory after
            // every row has been fetched.
            return CurrentConnection.Table<PendingUpgrade>().ToList().FirstOrDefault(p => p.MatchesToUpgrade(upgrade));
        }

        protected void CreateTableIfNotExists()
        {
            // SQLite-net's CreateTable keeps an existing table and its rows, so calling it before
            // every operation is harmless.
            CurrentConnection.CreateTable<PendingUpgrade>(CreateFlags.None);
        }
    }
}
