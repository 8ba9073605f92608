/*
 * Loads the rover shop through the data access layer.
 */
using TelteZo.Domain.Upgrades;

namespace TelteZo.Infrastructure.DataAccess.Shop
{
    public interface IShopDataService
    {
        RoverShop GetRoverShop();
    }
}
