using TelteZo.App.Game.Common.UI;
using TelteZo.App.Game.Misc;
using TelteZo.App.Shared.Scenes;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Game.Building.Repositories;

namespace TelteZo.App.Game.Building.UI
{
    /// <summary>
    /// The building menu: the other screens of the scene, the main menu (the build is saved on the
    /// way) and the reset of the build to Marvin alone. Division info is offered in the player's
    /// own division.
    /// </summary>
    public class BuildingMenuUIController
    {
        private readonly IGameUISwitcher _gameUISwitcher;
        private readonly SceneSwitcher _sceneSwitcher;
        private readonly BuildComponentRepository _repository;

        public BuildingMenuUIController(IBuildingMenuUI buildingMenuUI,
            IGameUISwitcher gameUISwitcher,
            SceneSwitcher sceneSwitcher,
            BuildComponentRepository repository,
            Player player,
            Division division)
        {
            _gameUISwitcher = gameUISwitcher;
            _sceneSwitcher = sceneSwitcher;
            _repository = repository;

            buildingMenuUI.ShowMainMenuRequested += (sender, args) => _sceneSwitcher.SwitchToMainMenuScene();
            buildingMenuUI.ShowRoverShopRequested += (sender, args) => _gameUISwitcher.SwitchToRoverShopUI();
            buildingMenuUI.ShowDivisionInfoRequested += (sender, args) => _gameUISwitcher.SwitchToDivisionInfoUI();
            buildingMenuUI.ShowRoverGalleryRequested += (sender, args) => _gameUISwitcher.SwitchToRoverGalleryUI();
            buildingMenuUI.ResetBuildRequested += (sender, args) => _repository.Reset(GameSceneInitializer.MarvinPosition);
            buildingMenuUI.DivisionInfoButtonIsEnabled = player.Division == division;
        }
    }
}
