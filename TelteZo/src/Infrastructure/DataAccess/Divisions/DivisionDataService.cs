/*
 * Reads divisions from the configuration database's Divisions table and converts each row into a
 * Division.
 */
using System.Collections.Generic;
using System.Linq;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.Infrastructure.DataAccess.Common;

namespace TelteZo.Infrastructure.DataAccess.Divisions
{
    public class DivisionDataService : ConfigurationDbDataServiceBase, IDivisionDataService
    {
        public DivisionDataService(IDatabasePathProvider databasePathProvider)
            : base(databasePathProvider)
        {
        }

        /// <summary>
        /// Lowest division first.
        /// </summary>
        public IList<Division> GetAllLocalDivisions()
        {
            // ToList runs the ordered query in SQLite before the rows are converted in memory.
            return Connection.Table<SaveableDivision>().OrderBy(d => d.Id).ToList().Select(d => d.ToDivision()).ToList();
        }

        /// <summary>
        /// Null when no division has the id.
        /// </summary>
        public Division GetLocalDivision(int id)
        {
            // Find looks the row up by its primary key.
            return Connection.Find<SaveableDivision>(id)?.ToDivision();
        }
    }
}
