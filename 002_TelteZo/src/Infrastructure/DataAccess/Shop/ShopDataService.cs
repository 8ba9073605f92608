using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TelteZo.Domain.Upgrades;
using TelteZo.Domain.Upgrades.Creating.Configuration;
using TelteZo.Domain.Upgrades.Creating.UpgradeColumnFactories;
using TelteZo.Infrastructure.DataAccess.Common;
using SQLite;

namespace TelteZo.Infrastructure.DataAccess.Shop
{
    /// <summary>
    /// Builds the shop from the configuration database; each configured column lists upgrade types
    /// whose rows are read from that type's table.
    /// </summary>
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

            RoverShop shop = new RoverShop(upgradeColumns);
            return shop;
        }

        private UpgradeColumn CreateUpgradeColumn(UpgradeColumnConfiguration configuration)
        {
            List<UpgradeCollection> upgradeCollections = new List<UpgradeCollection>();

            // One collection per configured type, kept in configuration order, which is the order
            // the column factory receives.
            foreach (Type upgradeType in configuration.UpgradeTypes)
            {
                var upgradesOfCurrentType = GetUpgradesFromDatabase(upgradeType);
                UpgradeCollection currentUpgradeCollection = new UpgradeCollection(upgradesOfCurrentType);
                upgradeCollections.Add(currentUpgradeCollection);
            }

            IUpgradeColumnFactory factory = configuration.ColumnFactory;
            UpgradeColumn column = factory.Create(upgradeCollections);
            return column;
        }

        /// <summary>
        /// Table&lt;T&gt; is generic, but the upgrade type is only known at runtime, so it is
        /// closed over upgradeType through reflection.
        /// </summary>
        private IList<Upgrade> GetUpgradesFromDatabase(Type upgradeType)
        {
            MethodInfo tableMethodInfo = GetMethodInfoOfTableMethodOfSQLiteConnection();
            MethodInfo genericTableMethodInfo = tableMethodInfo.MakeGenericMethod(new[] { upgradeType });
            object result = genericTableMethodInfo.Invoke(Connection, null);
            var castedResult = (System.Collections.IEnumerable)result;
            // Every configured type must derive from Upgrade; otherwise Cast throws
            // InvalidCastException.
            var resultingList = castedResult.Cast<Upgrade>().ToList();
            return resultingList;
        }

        private static MethodInfo GetMethodInfoOfTableMethodOfSQLiteConnection()
        {
            // GetMethod by name throws AmbiguousMatchException if SQLiteConnection gains another
            // public method named Table.
            return typeof(SQLiteConnection).GetMethod("Table");
        }
    }
}
