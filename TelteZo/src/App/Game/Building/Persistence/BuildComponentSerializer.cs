/*
 * Converts the repository's non-temporary parts to a JSON list of records and back. Each record
 * holds a kind string and a position. Bars and wheels also hold indices into the pivot list.
 * Deserialize rebuilds the pivots in a local list in the order it reads them, so a bar or wheel
 * can only refer to a pivot that comes before it in the text.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TelteZo.Domain.Game.Building.Components;
using TelteZo.Domain.Game.Building.Components.BaseTypes;
using TelteZo.Domain.Game.Building.Repositories;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.App.Game.Building.Persistence
{
    /// <summary>
    /// Writes the permanent parts of a build as text and puts them back in the same order; bars
    /// and wheels name their pivots by their index among the pivots.
    /// </summary>
    public class BuildComponentSerializer
    {
        public string Serialize(BuildComponentRepository repository)
        {
            var pivots = repository.Pivots.ToList();
            var parts = repository.Components.Where(c => !c.IsTemporary).Select(c =>
            {
                var bar = c as PivotConnection;
                var wheel = c as Wheel;
                return new Part
                {
                    Kind = c is Marvin ? "Marvin" : c is Pivot ? ((Pivot)c).IsFixed ? "FixedPivot" : "Pivot" : bar != null ? c is SpringBar ? "Spring" : "Steel" : "Wheel",
                    X = c.Position.X,
                    Y = c.Position.Y,
                    Start = bar != null ? pivots.IndexOf(bar.Start) : wheel != null ? pivots.IndexOf(wheel.Pivot) : -1,
                    End = bar != null ? pivots.IndexOf(bar.End) : -1
                };
            });
            return JsonConvert.SerializeObject(parts);
        }

        /// <summary>
        /// Replaces every part of the repository with the serialized ones.
        /// </summary>
        public void Deserialize(string serialization, BuildComponentRepository repository)
        {
            // The repository is cleared before the text is parsed, so a parse that throws leaves
            // the repository empty.
            repository.Clear();
            var pivots = new List<Pivot>();
            foreach (var part in JsonConvert.DeserializeObject<List<Part>>(serialization))
            {
                var position = new Vector(part.X, part.Y);
                // A kind matching no case is skipped.
                switch (part.Kind)
                {
                    case "Marvin":
                        repository.AddComponent(new Marvin(position));
                        break;
                    case "Pivot":
                    case "FixedPivot":
                        // The pivot joins the local list before the repository, so later bars and
                        // wheels can find it by its index.
                        pivots.Add(new Pivot(position, part.Kind == "FixedPivot"));
                        repository.AddComponent(pivots.Last());
                        break;
                    case "Steel":
                        // Start and End index the pivots read so far, and an index outside that
                        // list throws.
                        repository.AddComponent(new SteelBar(pivots[part.Start], pivots[part.End]));
                        break;
                    case "Spring":
                        repository.AddComponent(new SpringBar(pivots[part.Start], pivots[part.End]));
                        break;
                    case "Wheel":
                        repository.AddComponent(new Wheel(pivots[part.Start]));
                        break;
                }
            }
        }

        /// <summary>
        /// Public fields, so Json.NET writes and reads them by their names.
        /// </summary>
        private class Part
        {
            public string Kind;
            public double X;
            public double Y;
            public int Start;
            public int End;
        }
    }
}
