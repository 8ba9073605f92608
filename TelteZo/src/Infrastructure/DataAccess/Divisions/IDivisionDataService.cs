/*
 * Reads locally stored divisions, either all of them or a single division by its id.
 */
using TelteZo.CoreObjects.Divisioning;
using System.Collections.Generic;

namespace TelteZo.Infrastructure.DataAccess.Divisions
{
    public interface IDivisionDataService
    {
        IList<Division> GetAllLocalDivisions();
        Division GetLocalDivision(int id);
    }
}
