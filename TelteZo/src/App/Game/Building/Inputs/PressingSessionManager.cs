/*
 * Keeps a list of open pressing sessions and drives them once per frame. Each session starts at
 * the build area position read when it is created. While the input is down, every session follows
 * the pointer. On the first frame the input is up, each session is released and dropped.
 * ReleaseAllPressingSessions releases and drops them all at once from outside the frame loop.
 */
using System.Collections.Generic;
using System.Linq;
using TelteZo.App.Shared.UnityInterfaces;
using TelteZo.Domain.Game.Building.Input;

namespace TelteZo.App.Game.Building.Inputs
{
    /// <summary>
    /// Feeds the open pressing sessions from the build area input each frame: they follow the
    /// input while it is down and are released when it goes up.
    /// </summary>
    public class PressingSessionManager : IPressingSessionManager, IUpdatable
    {
        private readonly IBuildAreaInputProvider _buildAreaInputProvider;
        private readonly List<PressingSession> _sessions = new List<PressingSession>();

        public PressingSessionManager(IBuildAreaInputProvider buildAreaInputProvider)
        {
            _buildAreaInputProvider = buildAreaInputProvider;
        }

        public IPressingSession CreateNewPressingSession()
        {
            var session = new PressingSession(_buildAreaInputProvider.GetBuildAreaRelativeInput());
            _sessions.Add(session);
            return session;
        }

        public void ReleaseAllPressingSessions()
        {
            // Iterates over a copy, so the list can change while sessions are released without
            // breaking the loop.
            _sessions.ToList().ForEach(s => s.Release());
            _sessions.Clear();
        }

        public void Update()
        {
            // With no open session the input is not read at all.
            if (_sessions.Count == 0) return;

            var isDown = _buildAreaInputProvider.IsInputDown();
            var position = _buildAreaInputProvider.GetBuildAreaRelativeInput();
            foreach (var session in _sessions.ToList())
            {
                if (isDown)
                {
                    session.MoveTo(position);
                }
                else
                {
                    session.Release();
                }
            }
            // Drops every session that reports itself released, including any released elsewhere
            // since the last frame.
            _sessions.RemoveAll(s => s.IsReleased);
        }
    }
}
