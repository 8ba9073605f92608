using TelteZo.App.Shared.UnityInterfaces;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.App.Game.Building.Inputs
{
    /// <summary>
    /// Passes the build area input through, but can hold it down from code: a press that began
    /// off the build area (the add-wheel button) lasts until the next real press is released.
    /// </summary>
    public class SimulatableInputProvider : IBuildAreaInputProvider, IUpdatable
    {
        private readonly IBuildAreaInputProvider _buildAreaInputProvider;
        private bool _isSimulatingDown;
        private bool _realPressSeen;

        public SimulatableInputProvider(IBuildAreaInputProvider buildAreaInputProvider)
        {
            _buildAreaInputProvider = buildAreaInputProvider;
        }

        public Vector GetBuildAreaRelativeInput()
        {
            return _buildAreaInputProvider.GetBuildAreaRelativeInput();
        }

        public bool IsInputDown()
        {
            return _isSimulatingDown || _buildAreaInputProvider.IsInputDown();
        }

        public void SimulateInputDown()
        {
            _isSimulatingDown = true;
            _realPressSeen = _buildAreaInputProvider.IsInputDown();
        }

        public void Update()
        {
            if (!_isSimulatingDown) return;

            if (_buildAreaInputProvider.IsInputDown())
            {
                _realPressSeen = true;
            }
            else if (_realPressSeen)
            {
                _isSimulatingDown = false;
            }
        }
    }
}
