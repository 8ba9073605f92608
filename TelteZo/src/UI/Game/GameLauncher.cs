/*
 * Bootstraps the game scene. Awake gathers configuration and service components from this
 * GameObject and passes them, with the inspector-assigned cameras and UI screens, into a
 * GameCompositionRoot. It keeps the GameRouter that root builds. Start then runs the router's
 * startup coroutine. Unity's per-frame, fixed-step and pause callbacks are forwarded to the
 * router, which Awake creates before any of them run.
 */
namespace TelteZo.UI.Game
{
	using System.Collections;
	using Building;
	using Common;
	using DivisionStatistics;
	using Driving;
	using StarShopping;
	using RoverShop;
	using App.Game.Building.Creating;
	using App.Game.Building.Tutorial;
	using App.Game.Common.Startup;
	using App.Game.Driving.Configuration;
	using Domain.Game.Audio;
	using RoverGallery;
	using App.Game.Upgrades.UIInterfaces;
	using UnityEngine;
	using UnityEngine.SceneManagement;

	public class GameLauncher : MonoBehaviour
	{
		public Camera BuildingCamera;
		public Camera DrivingCamera;
		public Camera RoverCaptureCamera;
		public RectTransform BuildAreaTransform;
		public StarShopUI StarShopUI;
		public BuildingUI BuildingUI;
		public DivisionInfoUI DivisionInfoUI;
		public RoverGalleryUI RoverGalleryUI;
		public GalleryObjectsInstantiater GalleryObjectsInstantiater;
		public BuildingMenuUI BuildingMenuUI;
		public DrivingUI DrivingUI;
		public RoverShopUI RoverShopUI;
		public ResultsUI ResultsUI;
		public MotorSoundHandler MotorSoundHandler;

		private GameRouter _gameRouter;

		protected void Awake()
		{
			// Each interface is resolved on this same GameObject, so the implementing components
			// have to be attached alongside the launcher.
			var uiSwitcher = GetComponent<App.Game.Common.UI.IGameUISwitcher>();
			var drivingConfiguration = GetComponent<IDrivingConfiguration>();
			var massConfiguration = GetComponent<IMassConfiguration>();
			var roverShopUiConfiguration = GetComponent<IRoverShopUIConfiguration>();
			var coroutiner = GetComponent<Common.Coroutiner>();
			var prefabContainer = GetComponent<IPrefabContainer>();
			var tutorialObjectContainer = GetComponent<ITutorialObjectContainer>();
			var parentObjectContainer = GetComponent<IParentObjectContainer>();
			var gameAudioPlayer = GetComponent<IGameAudioPlayer>();
			var gameSceneFader = GetComponent<GameSceneFader>();

			var gameCompositionRoot = new GameCompositionRoot(BuildAreaTransform,
				tutorialObjectContainer,
				prefabContainer,
				parentObjectContainer,
				BuildingCamera,
				DrivingCamera,
				RoverCaptureCamera,
				uiSwitcher,
				BuildingUI,
				DivisionInfoUI,
				RoverGalleryUI,
				GalleryObjectsInstantiater,
				BuildingMenuUI,
				DrivingUI,
				ResultsUI,
				RoverShopUI,
				StarShopUI,
				massConfiguration,
				roverShopUiConfiguration,
				drivingConfiguration,
				gameAudioPlayer,
				MotorSoundHandler,
				gameSceneFader,
				coroutiner);

			_gameRouter = gameCompositionRoot.ComposeGameRouter();
		}

		protected IEnumerator Start()
		{
			// BuildingUI is activated before the router starts. Because Start is an IEnumerator,
			// Unity runs it as a coroutine that finishes only when the router's startup does.
			BuildingUI.gameObject.SetActive(true);
			yield return _gameRouter.Start();
		}

		protected void Update()
		{
			// This can reach the router while its Start coroutine is still yielding.
			_gameRouter.Update();
		}

		protected void LateUpdate()
		{
			_gameRouter.LateUpdate();
		}

		protected void FixedUpdate()
		{
			_gameRouter.FixedUpdate();
		}

		protected void OnApplicationPause(bool pauseStatus)
		{
			// Only entering a pause is forwarded; resuming is ignored.
			if (pauseStatus)
			{
				_gameRouter.ApplicationPause();
			}
		}
	}
}
