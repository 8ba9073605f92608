using TelteZo.CoreObjects.Divisioning;
using TelteZo.Domain.Game.Building.Repositories;
using UnityEngine;

namespace TelteZo.App.Game.Building.Persistence
{
    /// <summary>
    /// Keeps the build of each division on the device, so the rover of the division the scene
    /// plays in comes back at the next start.
    /// </summary>
    public class DivisionComponentsPersistentHandler
    {
        private readonly BuildComponentRepository _repository;
        private readonly BuildComponentSerializer _serializer;
        private readonly Division _division;

        public DivisionComponentsPersistentHandler(BuildComponentRepository repository, BuildComponentSerializer serializer, Division division)
        {
            _repository = repository;
            _serializer = serializer;
            _division = division;
        }

        private string Key
        {
            get { return $"SavedComponentsOfDivision{_division.Id}"; }
        }

        public string GetSerializationOfCurrentState()
        {
            return _serializer.Serialize(_repository);
        }

        /// <summary>
        /// Puts a saved rover (e.g. from the gallery) in place of the current one.
        /// </summary>
        public void LoadStateFromSerialization(string serialization)
        {
            _serializer.Deserialize(serialization, _repository);
        }

        public void SaveCurrentStateOfRepository()
        {
            PlayerPrefs.SetString(Key, GetSerializationOfCurrentState());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Returns false, leaving the repository as it is, when nothing was saved for the division.
        /// </summary>
        public bool LoadSavedStateToRepository()
        {
            if (!PlayerPrefs.HasKey(Key)) return false;

            LoadStateFromSerialization(PlayerPrefs.GetString(Key));
            return true;
        }
    }
}
