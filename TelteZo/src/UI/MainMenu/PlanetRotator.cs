/*
 * Spins its object every frame about the normalized (DirX, DirY, DirZ) axis at Speed degrees per
 * second; with all three at zero the normalized axis is zero and nothing turns.
 */
namespace TelteZo.UI.MainMenu
{
    using UnityEngine;

    public class PlanetRotator : MonoBehaviour
    {
        [Range(0, 400)]
        public float Speed;
        [Range(-1, 1)]
        public float DirX;
        [Range(-1, 1)]
        public float DirY;
        [Range(-1, 1)]
        public float DirZ;
        
        private void Update()
        {
            var rotationAxis = new Vector3(this.DirX, this.DirY, this.DirZ).normalized;
            var rotation = rotationAxis * this.Speed * Time.deltaTime;
            transform.Rotate(rotation);
        }
    }
}
