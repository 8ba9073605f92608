/*
 * Builds the RoverShop from the shop configuration. For each configured column, and for each
 * upgrade type in it, every row of that type's table is read from the configuration database and
 * wrapped in an UpgradeCollection. The column's factory then turns those collections into an
 * UpgradeColumn. Columns and collections follow the order given in the configuration. Reflection
 * is used because each table's row type is known only at run time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TelteZo.Domain.Upgrades;
using TelteZo.Domain.Upgrades.Creating.Configuration;
using TelteZo.Infrastructure.DataAccess.Common;
using SQLite;

namespace TelteZo.Infrastructure.DataAccess.Shop
{
    public class ShopDataService : ConfigurationDbDataServiceBase, IShopDataService
    {
        private readonly IShopConfiguration _shopConfiguration;

        public ShopDataService(IDatabasePathProvider databasePathProvider, IShopConfiguration shopConfiguration)
            : base(databasePathProvider)
        {
            _shopConfiguration = shopConfiguration;
        }

        public RoverShop GetRoverShop()
        {
            List<UpgradeColumn> upgradeColumns = new List<UpgradeColumn>();

            foreach (UpgradeColumnConfiguration upgradeColumnConfiguration in _shopConfiguration.UpgradeColumnConfigurations)
            {
                UpgradeColumn upgradeColumn = CreateUpgradeColumn(upgradeColumnConfiguration);
                upgradeColumns.Add(upgradeColumn);
            }

            return new RoverShop(upgradeColumns);
        }

        private UpgradeColumn CreateUpgradeColumn(UpgradeColumnConfiguration configuration)
        {
            List<UpgradeCollection> upgradeCollections = new List<UpgradeCollection>();

            foreach (Type upgradeType in configuration.UpgradeTypes)
            {
                var upgradesOfCurrentType = GetUpgradesFromDatabase(upgradeType);
                UpgradeCollection currentUpgradeCollection = new UpgradeCollection(upgradesOfCurrentType);
                upgradeCollections.Add(currentUpgradeCollection);
            }

            // The factory receives the collections in the same order as
            // configuration.UpgradeTypes.
            return configuration.ColumnFactory.Create(upgradeCollections);
        }

        private IList<Upgrade> GetUpgradesFromDatabase(Type upgradeType)
        {
            MethodInfo tableMethodInfo = GetMethodInfoOfTableMethodOfSQLiteConnection();
            // This closes the generic Table<T> over the runtime type, so a type X becomes a call
            // to Table<X>().
            MethodInfo genericTableMethodInfo = tableMethodInfo.MakeGenericMethod(new[] { upgradeType });
            // Table<T> takes no arguments, hence null. The query it returns is enumerable, and
            // enumerating it reads the rows.
            var rows = (System.Collections.IEnumerable)genericTableMethodInfo.Invoke(Connection, null);
            // Cast throws InvalidCastException if a configured type does not derive from Upgrade.
            return rows.Cast<Upgrade>().ToList();
        }

        private static MethodInfo GetMethodInfoOfTableMethodOfSQLiteConnection()
        {
            // This returns the open generic method definition, which must be closed with
            // MakeGenericMethod before it can be invoked.
            return typeof(SQLiteConnection).GetMethod("Table");
        }
    }
}
