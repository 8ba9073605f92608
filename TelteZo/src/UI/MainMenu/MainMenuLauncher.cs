namespace TelteZo.UI.MainMenu
{
	using App.MainMenu.Startup;
	using App.MainMenu.UI;
	using StarShopping;
	using UnityEngine;

	/// <summary>
	/// Entry point of the main menu scene: builds the router from the components on this object and
	/// the inspector references, then forwards Unity's update to it.
	/// </summary>
	public class MainMenuLauncher : MonoBehaviour
	{
		public MainMenuUI MainMenuUI;
		public LoginUI LoginUI;
		public StarShopUI StarShopUI;

		private MainMenuRouter _mainMenuRouter;

		protected void Awake()
		{
			var uiSwitcher = GetComponent<IMainMenuUISwitcher>();
			var coroutiner = GetComponent<Common.Coroutiner>();

			var mainMenuCompositionRoot = new MainMenuCompositionRoot(MainMenuUI,
				LoginUI,
				StarShopUI,
				uiSwitcher,
				coroutiner);

			_mainMenuRouter = mainMenuCompositionRoot.ComposeMainMenuRouter();
		}

		protected void Start()
		{
			_mainMenuRouter.Start();
		}

		protected void Update()
		{
			_mainMenuRouter.Update();
		}
	}
}
