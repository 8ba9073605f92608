/*
 * Asynchronous game service client. Each Begin method returns nothing, so its outcome reaches
 * callers only through the matching event: startup data, division info, opponents, post-drive
 * data, division drop, drive saving, player creation or saving player properties. A handler must
 * be attached before its event fires to receive that result.
 */
using System;
using System.Collections.Generic;
using TelteZo.App.Shared.Startup;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Drives;
using TelteZo.CoreObjects.Players;

namespace TelteZo.App.Shared.ServiceAccess
{
	public interface ITaskedGameServiceClient
	{
		event EventHandler<StartupDataLoadedEventArgs> StartupDataLoaded;
		event EventHandler<DivisionInfoLoadedEventArgs> DivisionInfoLoaded;
		event EventHandler<OpponentsLoadingFinishedEventArgs> OpponentsLoadingFinished;
		event EventHandler<RemoteServiceOperationFinishedArgs> PostDriveDataCalculatingFinished;
		event EventHandler<RemoteServiceOperationFinishedArgs> DroppingPlayerToDivisionFinished;
		/// <summary>
		/// A plain EventHandler with no result data, unlike the other completion events.
		/// </summary>
		event EventHandler SavingDriveTransformFinished;
		event EventHandler<PlayerCreatedEventArgs> PlayerCreated;
		event EventHandler<RemoteServiceOperationFinishedArgs> SavingPrimitivePropertiesOfPlayerCompleted;
		
		void BeginCreatePlayer(string name);
		void BeginLoadStartupData(int playerId);
		void BeginLoadDivisionInfo(Player player, Division division);
		void BeginLoadOpponentsForPlayer(Player player, int opponentCount);
		void BeginCalculateAndSavePostDriveData(Division division, Player player, IList<Player> allParticipants);
		void BeginSaveTransformsDrive(Drive drive, Division division);
		void BeginDropPlayerToDivision(Player player, Division divisionToDrop);
		/// <summary>
		/// The only Begin method that also takes a callback, null by default, which receives a
		/// Player.
		/// </summary>
		void BeginSavePrimitivePropertiesOfPlayer(Player player, Action<Player> operationFailedAction = null);
	}
}
