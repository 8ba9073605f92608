/*
 * Each service call here opens its own WCF connection and closes it when the call ends. Every
 * public operation hands a lambda to ExecuteServerOperation, which builds a ChannelFactory,
 * creates a channel, runs the lambda against it and then closes the factory. No connection or
 * state is kept between calls, apart from the address constants. CreatePlayer and
 * CalculateAndSavePostDriveData also write the server's results back into the caller's local
 * objects. LoadStartupData and LoadOpponentsForPlayer are virtual, so a subclass can run its own
 * steps before the remote call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using TelteZo.Server.Interfaces;

namespace TelteZo.Infrastructure.ServiceAccess
{
    using CoreObjects;
    using CoreObjects.Divisioning;
    using CoreObjects.Drives;
    using CoreObjects.Players;

    public class GameServiceClient : IGameServiceClient
    {
        #region Service Addresses

        private const string ProductionServiceAddress = "http://game-service.example/GameService_1_3_0_0/GameService.svc";
        private const string RemoteDevServiceAddress = "http://game-service-dev.example/GameService_1_0_0_0/GameService.svc";
        private const string LocalDevServiceAddress = "http://localhost/TelteZo/GameService.svc";

        #endregion Service Addresses

        #region Constructor(s)

        public GameServiceClient()
        {
        }

        #endregion Constructor(s)

        #region IGameServiceClient Implementation

        // Create player in the database and return newly created player
        public Player CreatePlayer(string name)
        {
            // The server returns only the new id, so the Player below is built locally from that
            // id and the name that was passed in.
            var id = this.ExecuteServerOperation((service) =>
            {
                return service.CreatePlayerAndReturnId(name);
            });

            return new Player()
            {
                Id = id,
                Name = name
            };
        }

        public virtual StartupData LoadStartupData(int playerId)
        {
            return this.ExecuteServerOperation((service) =>
            {
                return service.GetStartupData(playerId);
            });
        }

        public DivisionInfo GetDivisionInfo(Player player, Division division)
        {
            return this.ExecuteServerOperation((service) =>
            {
                return service.GetDivisionInfo(player.Id, division.Id);
            });
        }

        public virtual IList<Player> LoadOpponentsForPlayer(Player player, int opponentCount)
        {
            return this.ExecuteServerOperation((service) =>
            {
                return service.GetOpponentsForPlayer(player.Id, player.Division.Id, opponentCount);
            });
        }

        public void CalculateAndSavePostDriveData(Division division, Player player, IList<Player> allParticipants)
        {
            // Only participant ids go to the server, and the list is built once before the call.
            // For example, participants with ids 4, 9 and 12 are sent as [4, 9, 12].
            var idsOfAllParticipants = allParticipants.Select(p => p.Id).ToList();
            var postDriveData = this.ExecuteServerOperation((service) =>
            {
                return service.CalculateAndSavePostBuildDataOfDrive(division, player, idsOfAllParticipants);
            });

            // The best drive id is copied only when both the local player and the returned player
            // have a best drive. Otherwise the local best drive is left unchanged.
            if (player.BestDrive != null && postDriveData.UpdatedPlayer.BestDrive != null)
            {
                player.BestDrive.Id = postDriveData.UpdatedPlayer.BestDrive.Id;
            }

            // Every local participant must appear exactly once in the response. Single throws if
            // an id is missing or appears twice. Rankings are copied into the caller's own
            // objects, so the caller sees the changes in place.
            foreach (var participant in allParticipants)
            {
                // Get corresponding data from the response
                var recalculatedParticipant = postDriveData.AllParticipantsWithRecalculatedRankings.Single(p => p.Id == participant.Id);

                // Save the recalculated rankings in the actual object
                participant.CopyRankings(recalculatedParticipant);
            }

            // The division's time limits are also updated in place from the server's recalculated
            // copy.
            division.CopyTimeLimits(postDriveData.DivisionWithRecalculatedTimeLimits);
        }

        public void SaveDriveTransforms(Drive drive)
        {
            this.ExecuteServerOperation((service) =>
            {
                service.InsertTransformSnapshotsToDrive(drive.Id, drive.Transforms);
            });
        }

        public void DropPlayerToLowerDivision(Player player, Division divisionToDrop)
        {
            this.ExecuteServerOperation((service) =>
            {
                service.DropToLowerDivision(player, divisionToDrop);
            });
        }

        public void SavePrimitivePropertiesOfPlayer(Player player)
        {
            this.ExecuteServerOperation((service) =>
            {
                service.SavePrimitivePropertiesOfPlayer(player);
            });
        }

        public bool Ping()
        {
            return this.ExecuteServerOperation((service) =>
            {
                return service.Ping();
            });
        }

        #endregion IGameServiceClient Implementation

        #region Private Helpers

        /// <summary>
        /// This overload serves operations that return nothing. The channel is created from a fresh
        /// factory, used once, and the factory is then closed.
        /// </summary>
        protected void ExecuteServerOperation(Action<IGameService> operation)
        {
            var channelFactory = this.CreateChannelFactory();
            var service = channelFactory.CreateChannel();
            operation.Invoke(service);
            CloseCommunicationObject(channelFactory);
        }

        /// <summary>
        /// This overload returns the lambda's result only after the factory has been closed.
        /// </summary>
        protected T ExecuteServerOperation<T>(Func<IGameService, T> operation)
        {
            var channelFactory = this.CreateChannelFactory();
            var service = channelFactory.CreateChannel();
            var result = operation.Invoke(service);
            CloseCommunicationObject(channelFactory);
            return result;
        }

        private ChannelFactory<IGameService> CreateChannelFactory()
        {
            // MaxReceivedMessageSize is raised to int.MaxValue so that large responses fit under
            // the binding's size limit. SendTimeout stops each call after 30 seconds.
            var binding = new BasicHttpBinding { SendTimeout = TimeSpan.FromSeconds(30), MaxReceivedMessageSize = int.MaxValue };
            var serverPath = this.GetServerAddress();

            return new ChannelFactory<IGameService>(binding, new EndpointAddress(serverPath));
        }

        /// <summary>
        /// Close can throw when the channel is faulted. The catch falls back to Abort, so closing
        /// problems never reach the caller after the result has been obtained.
        /// </summary>
        private void CloseCommunicationObject(ICommunicationObject communicationObject)
        {
            try
            {
                communicationObject.Close();
            }
            catch
            {
                communicationObject.Abort();
            }
        }

        #endregion Private Helpers

        #region Helper Methods for Specific Needs

        private string GetServerAddress()
        {
            // If the environment variable is not set (null), the production address is used.
            return Environment.GetEnvironmentVariable("TELTEZO_SERVICE_ADDRESS") ?? ProductionServiceAddress;
        }

        #endregion Helper Methods for Specific Needs
    }
}
