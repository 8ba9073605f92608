using System;
using UnityEngine;

namespace TelteZo.App.Game.Driving.Damage
{
    /// <summary>
    /// Put on Marvin of the driven rover; passes on the collisions the physics reports for him.
    /// </summary>
    public class HitReporter : MonoBehaviour
    {
        public event Action<Collision2D> Hit = delegate { };

        private void OnCollisionEnter2D(Collision2D collision)
        {
            Hit(collision);
        }
    }
}
