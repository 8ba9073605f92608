/*
 * Animates the main menu's planet carousel. A coroutine started in Start takes division indices
 * one at a time from IncomingPlanets, slides the previous planet out and destroys it, selects that
 * division, and slides in a new planet for it. _currentPlanets maps shown indices to planet
 * objects; _planetsToBeRemoved holds the index to send out next. Update enlarges a lone, full-size
 * planet while PressPlanet marks it pressed.
 */
namespace TelteZo.UI.MainMenu
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using TelteZo.UI.Common;
    using UnityEngine;

    public class PlanetHandler : MonoBehaviour
    {
        public MainMenuUI MainMenuUI;
        public Transform PlanetTransform;
        public AudioSource AudioSource;
        public AudioClip SwipePlanetSound;
        public SpriteRenderer Glow;
        /// <summary>
        /// Start replaces this with a new empty queue, so indices enqueued before Start are lost.
        /// </summary>
        public Queue<int> IncomingPlanets;
        private readonly Dictionary<int, GameObject> _currentPlanets = new Dictionary<int, GameObject>();
        private Queue<int> _planetsToBeRemoved;
        private bool _planetPressed;

        public void PressPlanet(bool pressed)
        {
            this._planetPressed = pressed;
        }

        private int GetDirection(int oldIndex, int newIndex)
        {
            return newIndex - oldIndex;
        }

        private int DirectionRange(int dir)
        {
            return Mathf.Clamp(dir, -1, 1);
        }
        
        private IEnumerator HandlePlanets()
        {
            yield return new WaitUntil(() => this.IncomingPlanets.Count > 0);
            var index = this.IncomingPlanets.Dequeue();
            // Offset from the selected division, e.g. selected 1 and requested 3 gives 2, which
            // DirectionRange clamps to 1.
            var dir = this.GetDirection(this.MainMenuUI.Divisions.IndexOf(this.MainMenuUI.SelectedDivision), index);

            // Empty on the first request. The outgoing move is started, not awaited, so it runs
            // alongside the incoming slide and heads the opposite way.
            if (this._planetsToBeRemoved.Count > 0 && this.PlanetTransform.childCount > 0)
            {
                var key = this._planetsToBeRemoved.Dequeue();
                for (int i = 0; i < this.PlanetTransform.childCount; i++)
                {
                    var planetToDestroy = this.PlanetTransform.GetChild(i).gameObject;
                    if (this._currentPlanets[key].Equals(planetToDestroy))
                    {
                        this._currentPlanets.Remove(key);
                        this.StartCoroutine(this.MovePlanet(planetToDestroy, this.DirectionRange(-dir), true, () => Destroy(planetToDestroy)));
                    }
                }
            }

            if (!this.MainMenuUI.SelectedDivision.Equals(this.MainMenuUI.Divisions[index]))
            {
                this.MainMenuUI.SelectedDivision = this.MainMenuUI.Divisions[index];
            }

            var modelName = "Planet_" + this.MainMenuUI.SelectedDivision.Id;
            // Needs a prefab named Planet_ plus the division Id under Resources/Prefabs/Planets.
            var planetGo = Instantiate(Resources.Load<GameObject>("Prefabs/Planets/" + modelName), this.PlanetTransform);
            this._currentPlanets.Add(index, planetGo);

            this.AudioSource.PlayOneShot(this.SwipePlanetSound);
            
            yield return this.MovePlanet(planetGo, this.DirectionRange(dir));

            if (!this._planetsToBeRemoved.Contains(index))
            {
                this._planetsToBeRemoved.Enqueue(index);
            }

            // Awaiting a fresh HandlePlanets waits for the next index, so requests are handled
            // strictly in order.
            yield return this.HandlePlanets();
        }

        private IEnumerator MovePlanet(GameObject planet, int dir, bool delete = false, Action action = null)
        {
            var origPos = planet.transform.position;
            // Point 4 units along x toward dir; with dir 0 the planet only scales in place.
            var target = origPos + 4 * Vector3.right * dir;

            yield return Utils.Anim(0.5f, ratio =>
            {
                // Appearing planets travel from the offset point to their spawn spot while growing
                // from 0; removed ones travel outward while shrinking to 0.
                planet.transform.position = Vector3.Lerp(delete ? origPos : target, delete ? target : origPos,
                    Utils.EaseInOut(ratio));

                planet.transform.localScale =
                    Vector3.one * Utils.EaseInOut(delete ? 1f - ratio : ratio);

                if (!delete && dir != 0)
                {
                    var col = this.Glow.color;
                    // Dips glow alpha to 0.3 at mid-move, e.g. ratio 0.5 gives 1 - 0.7, then
                    // returns it to 1.
                    col.a = 1f - Mathf.Sin(ratio * Mathf.PI) * 0.7f;
                    this.Glow.color = col;
                }
            });

            action?.Invoke();
        }

        private void Start()
        {
            this._planetsToBeRemoved = new Queue<int>();
            this.IncomingPlanets = new Queue<int>();
            this.StartCoroutine(this.HandlePlanets());
        }

        private void Update()
        {
            // Skipped during transitions, when two planets exist, and until the planet reaches
            // full size; then eases scale toward 1.15 while pressed, else toward 1.
            var planet = this.PlanetTransform.childCount == 1 ? this.PlanetTransform.GetChild(0) : null;
            if (planet != null)
            {
                if (planet.localScale.x >= 1f)
                {
                    planet.localScale = Vector3.Lerp(planet.localScale,
                        this._planetPressed ? 1.15f * Vector3.one : Vector3.one, 10f * Time.deltaTime);
                }
            }
        }
    }
}
